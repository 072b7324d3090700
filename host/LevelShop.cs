// The shop and skin panels of "LevelComponent": tabs, pages of upgrade buttons, the purchase side, skin and eye lists.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Cosmobot.Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Adds a Button to c's object whose click calls the named method on target through a
        /// persistent listener. An Image is added first only when the object has none, so the
        /// button has a graphic to take the click. A null argument picks the overload with no
        /// argument; any other value is passed on, so a boxed false still goes through the argument
        /// overload. The Button is returned so callers can rename its object or add more listeners.
        /// </summary>
        static Button ClickOn(Component c, Object target, string method, object argument = null)
        {
            if (c.GetComponent<Image>() == null) c.gameObject.AddComponent<Image>();
            var b = c.gameObject.AddComponent<Button>();
            if (argument == null) b.onClick.AddPersistentListener(target, method);
            else b.onClick.AddPersistentListener(target, method, argument);
            return b;
        }

        /// <summary>
        /// Creates a child rect under parent that holds a page component of type T and a
        /// CanvasGroup, and stamps it with the given page type.
        /// </summary>
        static T Page<T>(string name, Transform parent, ShopPageType type) where T : ShopPanel
        {
            var page = Rect(name, parent).gameObject.AddComponent<T>();
            page.gameObject.AddComponent<CanvasGroup>();
            page.PageType = type;
            return page;
        }

        /// <summary>
        /// Adds a tab under the tab root that activates page, with an upper-case title and its own
        /// Image as the visual, and wires it to call OnClic on itself. For example, "Store" gives
        /// an object "TabStore" titled "STORE". The Button is returned so SkinUI can add further
        /// listeners to the same click.
        /// </summary>
        static Button Tab(ShopTabRoot tabs, ShopPanel page, string name)
        {
            var tab = Rect("Tab" + name, tabs.transform).gameObject.AddComponent<ShopTabButton>();
            tab.PanelToActivate = page;
            tab.Title = name.ToUpper();
            tab.Visual = tab.gameObject.AddComponent<Image>();
            return ClickOn(tab, tab, "OnClic");
        }

        /// A lootbox card that turns and scales in 0.2 s.
        static LootboxCard Card(string name, Transform parent)
        {
            var card = Rect(name, parent).gameObject.AddComponent<LootboxCard>();
            // The chained assignment gives both fields the same AnimationCurve instance, so
            // editing one curve at runtime changes the other as well.
            card.revealRotationCurve = card.revealScaleCurve = AnimationCurve.Linear(0, 0, 1, 1);
            card.revealRotationDuration = card.revealScaleDuration = card.closeScaleDuration = 0.2f;
            return card;
        }

        /// <summary>
        /// Builds the shop under cam.ShopRoot in this order: fader, panel, tab row, page root,
        /// purchase area with its buy button, gold view and close button, then three upgrade pages
        /// and a store page, each with a tab. It finishes with the loot-count panel on the splash
        /// screen. The filler runs only after the whole hierarchy exists.
        /// </summary>
        static void ShopUI(CameraRoot cam, Build.Filler filler)
        {
            var shop = cam.ShopRoot;
            shop.CanvaFader = shop.GetComponent<CanvasGroup>();
            shop.Fader = Build.Add<Image>("ShopFader", shop.transform);
            shop.Root = Build.Add<Image>("ShopPanel", shop.transform).gameObject;
            shop.Root.AddComponent<ShopRootVisual>();
            var r = shop.Root.transform;
            shop.TabRoot = Rect("ShopTabs", r).gameObject.AddComponent<ShopTabRoot>();
            shop.PanelRoot = Rect("ShopPages", r).gameObject.AddComponent<ShopPanelRoot>();
            shop.PurchaseRoot = Rect("Purchase", r).gameObject.AddComponent<PurchaseRoot>();
            // The page root gets a reference to the purchase root, which is created just above.
            shop.PanelRoot.PurchaseRoot = shop.PurchaseRoot;
            var buy = Build.Add<Image>("Buy", shop.PurchaseRoot.transform).gameObject.AddComponent<BuyButton>();
            buy.Visual = buy.GetComponent<Image>();
            buy.Button = ClickOn(buy, buy, "OnClic");
            buy.PriceLabel = Build.Text("Price", buy.transform);
            // One BuyButton instance is shared by the shop and the purchase root.
            shop.BuyButton = shop.PurchaseRoot.BuyButton = buy;
            shop.GoldView = Build.Add<Image>("ShopGold", r).gameObject.AddComponent<GoldUIView>();
            shop.GoldView.CoinLabel = Build.Text("ShopGoldLabel", shop.GoldView.transform);
            // The buy button keeps the gold view's GameObject, not the GoldUIView component.
            buy.GoldView = shop.GoldView.gameObject;
            // The close button calls OnPlayClic on the shop.
            shop.CloseBtn = Build.Button("ShopClose", r, shop, "OnPlayClic").gameObject;
            // The order of this array sets the order of the tabs. It also sets the loot counters
            // further down, which read pages[2] (the Bonus page). There are eight Atelier items,
            // five PowerUps items and five Bonus items.
            var pages = new[]
            {
                new { Name = "Atelier", Type = ShopPageType.ATELIER, Items = new[] { UpgradeButtonType.REACTOR, UpgradeButtonType.BOTTLE, UpgradeButtonType.STARTJUMP,
                    UpgradeButtonType.FUEL_TANKER, UpgradeButtonType.FUEL_START, UpgradeButtonType.FUEL_AMPLI, UpgradeButtonType.REACTOR_AMPLI, UpgradeButtonType.PUNCHING_LEVEL } },
                new { Name = "PowerUps", Type = ShopPageType.POWERUP, Items = new[] { UpgradeButtonType.MAGNETOR, UpgradeButtonType.DESTRUCTOR, UpgradeButtonType.PROPULSOR,
                    UpgradeButtonType.METEOR, UpgradeButtonType.ESQUIVATOR } },
                new { Name = "Bonus", Type = ShopPageType.MYSTERYBOX, Items = new[] { UpgradeButtonType.BONUS_CASH, UpgradeButtonType.BONUS_DRINK, UpgradeButtonType.BONUS_SHIELD,
                    UpgradeButtonType.BONUS_FUEL, UpgradeButtonType.BONUS_REVIVE } },
            };
            // For each page, the page is built, one upgrade button is added per item, and only
            // then is its tab added. The tab row therefore follows the array order.
            foreach (var p in pages)
            {
                var page = Page<ShopPanel>("Page" + p.Name, shop.PanelRoot.transform, p.Type);
                foreach (var type in p.Items)
                {
                    // The object name comes from the enum's ToString, for example
                    // "Upgrade_REACTOR".
                    var b = Rect("Upgrade_" + type, page.transform).gameObject.AddComponent<ShopUpgradeButton>();
                    b.Type = type;
                    ClickOn(b, b, "OnClic");
                }
                Tab(shop.TabRoot, page, p.Name);
            }
            // The store page is created after the three upgrade pages, so its tab, added below,
            // comes last in the row.
            var store = Page<ShopPanel>("PageStore", shop.PanelRoot.transform, ShopPageType.MYSTERYBOX);
            // Each offer pairs a real-currency button type with a store product id. Two of the ids
            // are read from fields on Purchaser.
            var offers = new[]
            {
                new { Type = UpgradeButtonRealCurrencyType.GOLD_MULTIPLIER, Id = "com.pelnerix.cosmobot.goldmultiplier" },
                new { Type = UpgradeButtonRealCurrencyType.MEGA_LOOTBOX, Id = "com.pelnerix.cosmobot.turbolootbox" },
                new { Type = UpgradeButtonRealCurrencyType.STARTER_PACK, Id = Purchaser.s_starterPack },
                new { Type = UpgradeButtonRealCurrencyType.AD, Id = Purchaser.s_adCleaner },
            };
            foreach (var o in offers)
            {
                // The name "Offer_" plus the enum name is what the Find call below depends on.
                var b = Rect("Offer_" + o.Type, store.transform).gameObject.AddComponent<ShopUpgradeButtonReal>();
                b.RealType = o.Type;
                b.ItemPackage = o.Id;
                ClickOn(b, b, "OnClic");
            }
            var starter = Rect("StarterPack", store.transform).gameObject.AddComponent<ShopUpgradeStarterPack>();
            // Finds the starter-pack offer by the name given above ("Offer_STARTER_PACK"). If the
            // enum value or the naming pattern changes, Find returns null and the GetComponent
            // call throws.
            starter.StarterPackItem = store.transform.Find("Offer_STARTER_PACK").GetComponent<ShopUpgradeButtonReal>();
            Tab(shop.TabRoot, store, "Store");
            // The bonus items owned, on the splash screen; the shop fades it in while open.
            var gift = cam.Splash.GiftPanel = Rect("LootGift", cam.Splash.transform).gameObject.AddComponent<LootGiftPanel>();
            // The gift panel's CanvasGroup is stored as shop.LootCount, which is what the shop
            // fades.
            shop.LootCount = gift.gameObject.AddComponent<CanvasGroup>();
            // pages[2] is the Bonus page, so each of its five bonus items gets a counter.
            // Reordering the pages array changes which items are counted.
            foreach (var type in pages[2].Items)
            {
                // Each counter is named "Count_" plus the type and gets a label named "LootCount_"
                // plus the same type.
                var count = Rect("Count_" + type, gift.transform).gameObject.AddComponent<GetLootCount>();
                count.UpgradeType = type;
                count.CountLabel = Build.Text("LootCount_" + type, count.transform);
            }
            // The filler runs last so that every child built above already exists when it fills
            // the shop.
            filler.Fill(shop);
        }

        /// <summary>
        /// Caches the lootbox prefab so it is built only once.
        /// </summary>
        static GameObject s_lootbox;

        // The lootbox that a LOOTBOX pattern holds (CollectibleList[5]).
        static GameObject LootboxPrefab()
        {
            // The first call builds the lootbox collectible, with radius 1, through
            // UnityStub.Engine.Asset; later calls return the cached object.
            return s_lootbox != null ? s_lootbox : (s_lootbox = UnityStub.Engine.Asset(() => Collectible<LootboxCollectible>("Lootbox", 1f)));
        }

        /// <summary>
        /// Caches the lootbox window. BuildAssets sets this back to null so the window is rebuilt.
        /// </summary>
        static LootboxPanel s_lootPanel;

        // The lootbox window: its clips make the box clickable, reveal the cards, and close it.
        static LootboxPanel LootPanelPrefab()
        {
            // Returns the cached panel when there is one, so the Asset lambda below runs only on
            // the first call after a reset.
            if (s_lootPanel != null) return s_lootPanel;
            return s_lootPanel = UnityStub.Engine.Asset(() =>
            {
                var canvas = Build.Add<Canvas>("LootboxPanel");
                var panel = canvas.gameObject.AddComponent<LootboxPanel>();
                canvas.gameObject.AddComponent<CanvasGroup>();
                var animator = canvas.gameObject.AddComponent<Animator>();
                animator.AddEvent("Open", 0.5f, "SetClicable");
                animator.AddEvent("Reveal", 0.5f, "RevealEnd");
                animator.AddEvent("Close", 0.3f, "OnClose");
                panel.bg = Build.Add<Image>("LootboxBG", canvas.transform);
                // The background's click calls OnClic on the panel. Setting name on the returned
                // Button renames the shared GameObject, so the object made as "LootboxBG" ends up
                // named "Lootbox".
                ClickOn(panel.bg, panel, "OnClic").name = "Lootbox";
                panel.Lootbox = Rect("LootboxUI", canvas.transform).gameObject.AddComponent<LootboxUI>();
                panel.Lootbox.CardRoot = Rect("Cards", panel.Lootbox.transform).gameObject;
                // Six cards are built, named LootCard0 to LootCard5, each with a title and a value
                // label.
                for (int i = 0; i < 6; i++)
                {
                    var card = Card("LootCard" + i, panel.Lootbox.CardRoot.transform);
                    card.Title = Build.Text("LootTitle" + i, card.transform);
                    card.Desc = Build.Text("LootValue" + i, card.transform);
                    // Each card is filled with a fresh Filler right after its labels are attached.
                    new Build.Filler().Fill(card);
                }
                // The panel takes the popup prefab from PopupPrefab before the panel itself is
                // filled.
                panel.popupPrefab = PopupPrefab();
                new Build.Filler().Fill(panel);
                return panel;
            });
        }

        /// <summary>
        /// Builds the skins window under cam.Skins: fader, panel, close button, recap view with buy
        /// button, and two pages (skins and eyes), each with a scroll list and an item prefab. Then
        /// it adds the two tabs, and the open button on the splash screen. It reads s_skins, so
        /// BuildAssets must have run first.
        /// </summary>
        static void SkinUI(CameraRoot cam, Build.Filler filler)
        {
            var skins = cam.Skins;
            skins.m_canvasFader = skins.GetComponent<CanvasGroup>();
            skins.Fader = Build.Add<CanvasGroup>("SkinsFader", skins.transform);
            skins.Panel = Build.Add<Image>("SkinsPanel", skins.Fader.transform).gameObject;
            var r = skins.Panel.transform;
            // The splash screen object is given as the window's start canvas.
            skins.StartCanvas = cam.Splash.gameObject;
            Build.Button("SkinsClose", r, skins, "Close");
            var recap = skins.RecapView = Rect("Recap", r).gameObject.AddComponent<SkinRecapView>();
            recap.BuyButton = Build.Button("SkinBuy", recap.transform, recap, "OnBuy");
            skins.TabRoot = Rect("SkinTabs", r).gameObject.AddComponent<ShopTabRoot>();
            skins.PanelRoot = Rect("SkinPages", r).gameObject.AddComponent<ShopPanelRoot>();
            var skinPage = skins.SkinPanelView = Page<SkinPanelView>("SkinList", skins.PanelRoot.transform, ShopPageType.SKIN);
            // Copies s_skins into a new list. If s_skins is still null, the List constructor
            // throws ArgumentNullException.
            skinPage.Skins = new List<Skin>(s_skins);
            skinPage.SkinVisuals = new List<Sprite>();
            // Takes the first idle sprite of each skin in the same order as Skins, so index i of
            // both lists refers to the same skin.
            foreach (var s in s_skins) skinPage.SkinVisuals.Add(s.IdlePSprite[0]);
            var content = Rect("SkinContent", skinPage.transform);
            content.gameObject.AddComponent<ContentSizeFitter>();
            // The ScrollRect scrolls the content rect, and the ContentSizeFitter added to it lets
            // the content resize to its items.
            skinPage.gameObject.AddComponent<ScrollRect>().content = content;
            // The item prefab is created as a child of the scroll content itself.
            skinPage.ViewPrefab = Rect("SkinItem", content).gameObject.AddComponent<SkinUIView>();
            // Passing false uses the argument overload, so OnClic on the item receives a bool.
            ClickOn(skinPage.ViewPrefab, skinPage.ViewPrefab, "OnClic", false);
            // A "NEW" text object serves as the item's pastille.
            skinPage.ViewPrefab.Pastille = Build.Text("NewSkin", skinPage.ViewPrefab.transform, "NEW").gameObject;
            var eyePage = skins.EyePanelView = Page<ExpressionPanelView>("EyeList", skins.PanelRoot.transform, ShopPageType.EXPRESSION);
            var eyes = Rect("EyeContent", eyePage.transform);
            eyes.gameObject.AddComponent<ContentSizeFitter>();
            eyePage.gameObject.AddComponent<ScrollRect>().content = eyes;
            eyePage.ViewPrefab = Rect("EyeItem", eyes).gameObject.AddComponent<EyeUIView>();
            ClickOn(eyePage.ViewPrefab, eyePage.ViewPrefab, "OnClic", false);
            // The skins tab calls both its own OnClic and the recap's OnSkinSelected on the same
            // click.
            Tab(skins.TabRoot, skinPage, "Skins").onClick.AddPersistentListener(recap, "OnSkinSelected");
            // The eyes tab likewise also calls the recap's OnEyeSelect.
            Tab(skins.TabRoot, eyePage, "Eyes").onClick.AddPersistentListener(recap, "OnEyeSelect");
            // The open button sits on the splash screen, not inside the skins window, and points
            // back at the window through Panel.
            var open = Rect("SkinsOpenRoot", cam.Splash.transform).gameObject.AddComponent<SkinOpenButton>();
            open.Panel = skins;
            open.Pastille = Build.Text("NewSkins", open.transform, "NEW").gameObject;
            // Renames the button's object from "SkinsOpenRoot" to "SkinsOpen" through the returned
            // Button.
            ClickOn(open, open, "OnClic").name = "SkinsOpen";
            // The window and the open button are filled separately, because the open button lives
            // outside the window's hierarchy.
            filler.Fill(skins);
            filler.Fill(open);
        }
    }
}
