/*
 * Drives the shop, real-money store offers, skin and eye selection, lootboxes and the promotion
 * popup through xUnit facts. Each fact seeds a save with ObscuredPrefs, relaunches and boots a
 * GameRun through Launch, clicks named buttons, and then checks screen text, character state and
 * saved prefs. Paid makes the store answer one action's purchases as paid, then trims what the
 * store recorded, so only the saved purchases outlast it. OpenBox is shared by the lootbox facts:
 * it opens a box and checks the granted cards against the gold and bonus counters taken just
 * before.
 */
using System;
using System.IO;
using System.Linq;
using Billing;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Cosmobot.Tests
{
    // The shop, real-money offers, skins, lootboxes and the promotion popup, from the host's scenes.
    public class ShopTests
    {
        /// A save with these bots and gold (and what `more` writes), launched up to the level.
        static GameRun Launch(int bots, int gold, Action more = null, int seed = 0)
        {
            // The prefs are written before Relaunch so the relaunched game reads them. The seed is
            // applied after Relaunch and before Boot so the level's random draws during boot
            // follow it. A seed of 0 leaves the generator as it is.
            var run = new GameRun();
            ObscuredPrefs.SetInt("BotCount", bots);
            ObscuredPrefs.SetInt("Gold", gold);
            ObscuredPrefs.SetInt("StoryProgression", 1);
            if (more != null) more();
            run.Relaunch();
            if (seed != 0) UnityEngine.Random.InitState(seed);
            run.Boot();
            return run;
        }

        static void Click(GameRun run, params string[] names)
        {
            foreach (var n in names)
            {
                // A missing or unclickable button fails the fact and names the button. The 0.3 s
                // wait lets the UI settle before the next click.
                Assert.True(run.Game.Click(n), "no button " + n);
                run.Game.Wait(0.3f);
            }
        }

        /// <summary>
        /// When several Text objects share the name, the last one returned is used. No match
        /// throws.
        /// </summary>
        static string Text(string name) { return Object.FindObjectsOfType<Text>().Last(t => t.name == name).text; }

        /// A purchase that the store answers paid; the store's record of it does not outlive the test.
        static void Paid(Action buy)
        {
            // Reads the store's private static list of recorded purchases. Its count is taken
            // before the action so that only the entries added during it are removed.
            var paid = (System.Collections.Generic.List<string>)typeof(StoreStandIn).GetField("s_paid", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            int count = paid.Count;
            StoreStandIn.Paying = true;
            // The finally resets Paying and trims the list even when an assertion inside the
            // action fails.
            try { buy(); } finally { StoreStandIn.Paying = false; paid.RemoveRange(count, paid.Count - count); }
        }

        /// Opens the lootbox window's box (after `confirm` on its popup, if it asks) and checks that the four open cards were granted.
        static void OpenBox(GameRun run, string confirm)
        {
            var panel = Object.FindObjectOfType<LootboxPanel>();
            // Waits up to 5 s for the panel's private m_clicable flag, so the Lootbox click is not
            // made while the panel would ignore it.
            Assert.True(run.WaitFor(() => (bool)typeof(LootboxPanel).GetField("m_clicable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel), 5));
            Click(run, "Lootbox");
            var c = run.Player.Charac;
            // Snapshot before opening: gold, plus the four bonus counters summed into one number.
            int gold = c.CurrentGold, bonus = c.CurrenShield + c.CurrentFuelBonus + c.CurrentEnergyDrink + c.CurrentCashMachin;
            var log = new System.Text.StringBuilder();
            var sink = Debug.Sink;
            // Log lines written while the box opens are captured, then the previous sink is put
            // back in the finally.
            Debug.Sink = line => log.AppendLine(line);
            try
            {
                if (confirm != null) Click(run, confirm);
                Assert.True(run.WaitFor(() => Object.FindObjectOfType<LootboxUI>().IsOpen(), 5));
            }
            finally { Debug.Sink = sink; }
            // Once gold is drawn, the gold-only cards still find gold.
            Assert.DoesNotContain("CAN'T FIND LOOT ITEM", log.ToString());
            var cards = Enumerable.Range(0, 4).Select(i => new { Type = Text("LootTitle" + i), Value = Text("LootValue" + i) }).ToList();
            // Every gold card adds its value to the gold taken before. For example, 10 gold with
            // gold cards of 50 and 20 must end at 80.
            Assert.Equal(gold + cards.Where(k => k.Type == "LOOTBOX_GOLD").Sum(k => int.Parse(k.Value)), c.CurrentGold);
            var items = new[] { "LOOTBOX_SHIELD", "LOOTBOX_FUEL", "LOOTBOX_DRINK", "LOOTBOX_CASH_MACHINE" };
            // Each shield, fuel, drink or cash-machine card adds exactly one to the summed
            // counters, whatever its value text says.
            Assert.Equal(bonus + cards.Count(k => items.Contains(k.Type)), c.CurrenShield + c.CurrentFuelBonus + c.CurrentEnergyDrink + c.CurrentCashMachin);
            // Clicks Lootbox again so the window is left closed for the caller.
            Click(run, "Lootbox");
        }

        [Fact]
        public void UpgradeBoughtWithGoldRaisesItsLevelAndTakesTheGoldTooLittleGoldIsRefused()
        {
            // 150 gold covers the first tanker at 100, leaving 50. The next tanker costs 400, so
            // it is refused and the level and gold stay unchanged.
            var run = Launch(1, 150);
            // The shop button's marker is shown before the purchase and must be hidden after it.
            var marker = Object.FindObjectOfType<ToShopButton>().Pastille;
            Assert.True(marker.activeSelf);
            Click(run, "Shop");
            Assert.Contains("Price: 100", run.Screen());
            Click(run, "Buy");
            Assert.False(marker.activeSelf);
            Assert.Equal(1, run.Player.Charac.GetUpgradeLevel(UpgradeButtonType.FUEL_TANKER));
            Assert.Equal(50, run.Player.Charac.CurrentGold);
            Assert.Equal(1, ObscuredPrefs.GetInt("TankerLevel"));
            Assert.Contains("ShopGoldLabel: 50", run.Screen());
            Click(run, "Upgrade_FUEL_TANKER", "Buy");
            Assert.Equal("400", Text("Price"));
            Assert.Equal(1, run.Player.Charac.GetUpgradeLevel(UpgradeButtonType.FUEL_TANKER));
            Assert.Equal(50, run.Player.Charac.CurrentGold);
        }

        [Fact]
        public void FirstShopOffersOnlyTheTankerAndLockedUpgradesAreRefusedWhateverTheGold()
        {
            var run = Launch(1, 2000);
            Click(run, "Shop");
            // In the first shop, the close button and the power-ups tab cannot be clicked until
            // the tanker is bought.
            Assert.False(run.Game.Click("ShopClose"));
            Assert.False(run.Game.Click("TabPowerUps"));
            Click(run, "Buy");
            Click(run, "TabPowerUps", "Upgrade_MAGNETOR", "Buy");
            Assert.Equal("LOCKED", Text("Price"));
            Click(run, "TabAtelier", "Upgrade_STARTJUMP", "Buy");
            Assert.Equal("LOCKED", Text("Price"));
            Assert.Equal(0, run.Player.Charac.GetUpgradeLevel(UpgradeButtonType.MAGNETOR) + run.Player.Charac.GetUpgradeLevel(UpgradeButtonType.STARTJUMP));
            // 2000 minus the tanker's 100 gives 1900, so the locked upgrades took no gold.
            Assert.Equal(1900, run.Player.Charac.CurrentGold);
            Click(run, "ShopClose");
            // Gives the shop time to close before its root is checked.
            run.Game.Wait(0.5f);
            Assert.False(Object.FindObjectOfType<ShopRoot>().Root.activeSelf);
        }

        [Fact]
        public void RealMoneyOfferUnpaidGrantsNothingAndPaidGrantsTheItem()
        {
            var run = Launch(1, 150);
            Click(run, "Shop", "Buy", "TabStore", "Offer_GOLD_MULTIPLIER");
            Assert.Equal("$2.99", Text("Price"));
            // An unpaid click grants nothing and leaves the price shown.
            Click(run, "Buy");
            Assert.False(PurchaseSaver.HasGoldBoot());
            Assert.Equal("$2.99", Text("Price"));
            Paid(() => Click(run, "Buy"));
            Assert.True(PurchaseSaver.HasGoldBoot());
            Assert.Equal("Owned", Text("Price"));
            // Only the bought offer is granted, not the other store items.
            Assert.False(PurchaseSaver.HasTurboLoot() || PurchaseSaver.HasAdCleaner());
        }

        static void ClickSkin(GameRun run, int id)
        {
            // Finds the view by skin ID and invokes its button directly. First throws if no view
            // has that ID.
            Object.FindObjectsOfType<SkinUIView>().First(v => v.Skin.ID == id).GetComponent<Button>().onClick.Invoke();
            run.Game.Wait(0.2f);
        }

        [Fact]
        public void SkinsBrowseEquipNewMarkerAndLockedSkinsStayLocked()
        {
            // Two bots and no gold. Skin LootSkin006 is owned and flagged new, and eye Eyes_001 is
            // owned.
            var run = Launch(2, 0, () => { ObscuredPrefs.SetBool("LootSkin006", true); ObscuredPrefs.SetString("NewSkins", "LootSkin006"); ObscuredPrefs.SetBool("Eyes_001", true); });
            Assert.Contains("NewSkins: NEW", run.Screen());
            Click(run, "SkinsOpen");
            run.Game.Wait(0.2f);
            Assert.Contains("NewSkin: NEW", run.Screen());
            // Selecting the new skin clears its NEW marker.
            ClickSkin(run, 6);
            Assert.DoesNotContain("NewSkin: NEW", run.Screen());
            Assert.Equal("SKIN006", Text("BotName"));
            Click(run, "SkinBuy");
            Assert.Equal(6, ObscuredPrefs.GetInt("SkinID"));
            ClickSkin(run, 1);
            Assert.Equal("$1.99", Text("PriceLabel"));
            // Without Paid the real-money skin stays unowned.
            Click(run, "SkinBuy");
            Assert.False(PurchaseSaver.HasSkin(Purchaser.s_skinAstrobot));
            ClickSkin(run, 7);
            Assert.Equal("In lootboxes", Text("PriceLabel"));
            // A lootbox-only skin offers no buy button, so the equipped skin stays 6.
            Assert.False(run.Game.Click("SkinBuy"));
            Assert.Equal(6, ObscuredPrefs.GetInt("SkinID"));
            // The eyes tab turns the recap to eyes: the owned eye is equipped, the skin stays.
            Click(run, "TabEyes");
            Assert.True(run.Game.Click("EyeItem(Clone)", 2));
            Click(run, "SkinBuy");
            Assert.Equal(1, ObscuredPrefs.GetInt("EyeID"));
            Assert.Equal(6, ObscuredPrefs.GetInt("SkinID"));
            Click(run, "SkinsClose");
            // Closing applies the equipped skin to the player's Skin component. The NEW badge on
            // the opener is gone too.
            Assert.Equal(6, run.Player.GetComponentInChildren<Skin>().ID);
            Assert.DoesNotContain("NewSkins: NEW", run.Screen());
        }

        [Fact]
        public void LootboxCollectedInARunIsOpenedAtGameOverAndItsCardsGranted()
        {
            var run = Launch(1, 10, null, 1);
            // Relaunches up to 12 times until the first wave's next pattern bonus at 1 or 2 is a
            // lootbox. The loop does not assert that one was found.
            for (int i = 0; i < 12; i++)
            {
                var wave = Object.FindObjectOfType<LevelControler>().Waves[0];
                if (wave.GetNextPatternBonus(1) == BonusType.LOOTBOX || wave.GetNextPatternBonus(2) == BonusType.LOOTBOX) break;
                run.Relaunch();
                run.Boot();
            }
            Assert.True(run.TakeOff());
            // Jumps across at most 6 planets, stopping as soon as the run holds a lootbox.
            for (int i = 0; i < 6 && run.Player.RunInformation.HasLootbox() == 0; i++) Assert.True(run.JumpToNextPlanet());
            Assert.True(Object.FindObjectOfType<PlayerUIRoot>().Lootbox.gameObject.activeInHierarchy);
            // Waits until the player faces nearly right (dot above 0.98, about 11 degrees or less)
            // before tapping. After the tap it waits up to 15 s for the lootbox panel.
            Assert.True(run.WaitFor(() => Vector3.Dot(run.Player.transform.up, Vector3.right) > 0.98f, 6));
            run.Game.Tap();
            Assert.True(run.WaitFor(() => Object.FindObjectOfType<LootboxPanel>() != null, 15));
            // Collecting the box resets the stored spawn percent to 0.
            Assert.Equal(0f, ObscuredPrefs.GetFloat("LootboxSpawnPercent"));
            OpenBox(run, "PopupAdValidate");
        }

        [Fact]
        public void DailyLootboxIsBehindTheTimeCheckThenWaitsThirtyMinutes()
        {
            var run = Launch(1, 0);
            // The time source file reads three hours behind UTC now. The variable is cleared in
            // the finally, so only this click sees it.
            var source = Path.Combine(run.DataPath, "time.txt");
            File.WriteAllText(source, DateTime.UtcNow.AddHours(-3).ToString("o"));
            Environment.SetEnvironmentVariable("COSMOBOT_TIME_SOURCE", source);
            try { Click(run, "DailyBoxOpen"); }
            finally { Environment.SetEnvironmentVariable("COSMOBOT_TIME_SOURCE", null); }
            Assert.Contains("PopupMessage: Free lootbox unavailable", run.Screen());
            Assert.Null(Object.FindObjectOfType<LootboxPanel>());
            // The table's rare skin drawn for sure: its card names the skin that the box unlocks.
            LootboxManager.instance.Content.Content.Find(c => c.Type == Lootbox_lootType.SKIN).Weight = 1000;
            // Dismisses the unavailable popup and opens the daily box again with no time override.
            Click(run, "PopupValidate", "DailyBoxOpen");
            OpenBox(run, "PopupAdValidate");
            Assert.True(PurchaseSaver.HasSkin("LootSkin006"));
            int card = Enumerable.Range(0, 4).Single(i => Text("LootTitle" + i) == "LOOTBOX_SKIN");
            Assert.Equal(TranslationBase.Instance.GetTranslationFor("SKIN006"), Text("LootValue" + card));
            // Two more boxes open from the same panel without a confirm popup.
            OpenBox(run, null);
            OpenBox(run, null);
            Assert.True(run.WaitFor(() => Object.FindObjectOfType<SplashCanvas>() != null, 3));
            run.Game.Wait(0.5f);
            var next = DateTime.Parse(ObscuredPrefs.GetString("lootDaily"));
            // The next daily box is stored 29 to 30 minutes ahead, and the countdown shows it.
            Assert.InRange((next - DateTime.Now).TotalMinutes, 29, 30);
            Assert.StartsWith("29:", Text("Chrono"));
            // The shield count label matches the character's counter after the boxes.
            Assert.Equal(run.Player.Charac.CurrenShield.ToString(), Text("LootCount_BONUS_SHIELD"));
            // Opening again before the wait is over brings up no panel.
            Click(run, "DailyBoxOpen");
            run.Game.Wait(1);
            Assert.Null(Object.FindObjectOfType<LootboxPanel>());
        }

        [Fact]
        public void PromoPopupOffersGoThroughBillingAndRotateAfterTheStarterPack()
        {
            var run = Launch(2, 0);
            run.Game.Wait(1);
            Click(run, "PromoOpen");
            var popup = Object.FindObjectOfType<CosmoPromoPopup>();
            // The first promotion is the starter pack at $3.99. An unpaid click grants nothing.
            Assert.Equal("Starter pack", popup.Title.text);
            Assert.Equal("$3.99", Text("NewPrice"));
            Click(run, "PromoBuy");
            Assert.False(PurchaseSaver.HasStarterPack());
            Paid(() => Click(run, "PromoBuy"));
            // The paid starter pack grants itself, the ad remover and the Licornobot skin, and
            // flags Astrobot as new. The promo button is then gone.
            Assert.True(PurchaseSaver.HasStarterPack() && PurchaseSaver.HasAdCleaner() && PurchaseSaver.HasSkin(Purchaser.s_skinLicornobot));
            Assert.True(LocalSaveData.instance.IsNewSkin(Purchaser.s_skinAstrobot));
            Assert.False(run.Game.Click("PromoOpen"));

            // Backdates the first-launch date by three days and the next promotion by an hour in
            // plain PlayerPrefs. After the relaunch the popup rotates to Gold x2, down from $2.99
            // to $1.99.
            PlayerPrefs.SetString("firstTimeDate", DateTime.Now.AddDays(-3).ToString());
            PlayerPrefs.SetString("NextPromotionDate", DateTime.Now.AddHours(-1).ToString());
            run.Relaunch();
            run.Boot();
            run.Game.Wait(1);
            Click(run, "PromoOpen");
            Assert.Equal("Gold x2", Object.FindObjectOfType<CosmoPromoPopup>().Title.text);
            Assert.Equal("$2.99", Text("OldPrice"));
            Assert.Equal("$1.99", Text("NewPrice"));
            Paid(() => Click(run, "PromoBuy"));
            Assert.True(PurchaseSaver.HasGoldBoot());
        }
    }
}
