/*
 * Rolls and shows one lootbox's contents across the child cards under CardRoot. Initialise gathers
 * the cards in hierarchy order. Reveal notifies the player's challenge manager and, once per
 * opening, starts a coroutine that shuffles card slots and picks a weighted-random content per
 * card from LootboxManager's current box. It then reveals each card and collects the content for
 * cards that count. IsOpen reports when the sequence has finished; OnClose and Reset clear the
 * flags so the panel can run it again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LootboxUI : MonoBehaviour
{
    // ------------------------------------------------------------------------
    // Public / Protected members
    // ------------------------------------------------------------------------
    public GameObject CardRoot;
    private List<LootboxCard> m_cards;

    /// <summary>
    /// m_opened blocks a second roll until Reset; m_openningFinished turns true one realtime second
    /// after the last card.
    /// </summary>
    private bool m_opened;
    private bool m_openningFinished;

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void Initialise()
    {
        m_openningFinished = false;
        m_cards = CardRoot.GetComponentsInChildren<LootboxCard>().ToList();
        for (int i = 0; i < m_cards.Count; i++)
        {
            LootboxCard card = m_cards[i];
            // The index is passed so cards 0 to 3 drop their lock unconditionally.
            card.Initialise(i);
        }
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void Reveal(Player player)
    {
        // The challenge manager is notified on every call, including calls ignored below.
        player.ChallengeManager.OnOpenLootBox();

        if (!m_opened)
        {
            m_opened = true;
            StartCoroutine(RevealCoroutine(player));
        }
    }

    // ------------------------------------------------------------------------
    // Private methods
    // ------------------------------------------------------------------------
    private IEnumerator RevealCoroutine(Player player)
    {
        LootboxLevel box = LootboxManager.instance.Content;
        List<Lootbox_lootType> forbiddenTypes = new List<Lootbox_lootType>();

        // Four cards are collected, or six with turbo loot.
        int cardToReveal = 4 + (PurchaseSaver.HasTurboLoot() ? 2 : 0);
        List<int> cardRandomID = new List<int>();
        for (int icr = 0; icr < cardToReveal; icr++)
        {
            // Each slot index goes to the front or back with equal chance. For example, front,
            // back, front, back for 0 to 3 gives [2,0,1,3].
            if (Random.value > 0.5f)
            {
                cardRandomID.Insert(0, icr);
            }
            else
            {
                cardRandomID.Add(icr);
            }
        }
        if (!PurchaseSaver.HasTurboLoot())
        {
            // Without turbo loot, slots 4 and 5 are appended last, so they always hold the
            // uncollected cards. Either way cardRandomID has six entries, so m_cards can hold at
            // most six cards.
            cardRandomID.Add(4);
            cardRandomID.Add(5);
        }

        for (int i = 0; i < m_cards.Count; i++)
        {
            List<Lootbox_lootType> availlable = new List<Lootbox_lootType>();

            // Position decides the pool: the first ForcedItemCount cards draw consumables, the
            // next RandomITemCount draw anything, and the rest draw gold only. For example, forced
            // 2 and random 2 give consumables on cards 0 and 1, anything on 2 and 3, and gold on 4
            // and 5.
            if (i < box.ForcedItemCount)
            {
                availlable.Add(Lootbox_lootType.CASH_MACHINE);
                availlable.Add(Lootbox_lootType.DRINK);
                availlable.Add(Lootbox_lootType.FUEL);
                availlable.Add(Lootbox_lootType.SHIELD);
            }

            if ((i < (box.RandomITemCount + box.ForcedItemCount)) && (i >= (box.ForcedItemCount)))
            {
                availlable.Add(Lootbox_lootType.CASH_MACHINE);
                availlable.Add(Lootbox_lootType.DRINK);
                availlable.Add(Lootbox_lootType.FUEL);
                availlable.Add(Lootbox_lootType.SHIELD);
                availlable.Add(Lootbox_lootType.GOLD);
                availlable.Add(Lootbox_lootType.SKIN);
                availlable.Add(Lootbox_lootType.EYE);
            }

            if (i >= box.RandomITemCount + box.ForcedItemCount)
            {
                availlable.Add(Lootbox_lootType.GOLD);
            }

            List<Lootbox_lootType> replacedContent = new List<Lootbox_lootType>();
            // A consumable the player already holds more than 3 of is swapped for the box's
            // default content if rolled.
            if (player.Charac.CurrentCashMachin > 3)
            {
                replacedContent.Add(Lootbox_lootType.CASH_MACHINE);
            }
            if (player.Charac.CurrentEnergyDrink > 3)
            {
                replacedContent.Add(Lootbox_lootType.DRINK);
            }
            if (player.Charac.CurrentFuelBonus > 3)
            {
                replacedContent.Add(Lootbox_lootType.FUEL);
            }
            if (player.Charac.CurrenShield > 3)
            {
                replacedContent.Add(Lootbox_lootType.SHIELD);
            }

            // Types drawn earlier in this box are excluded. If that empties the pool, GOLD is used
            // even if it was already drawn.
            foreach (Lootbox_lootType type in forbiddenTypes)
            {
                availlable.Remove(type);
            }
            if (availlable.Count == 0)
            {
                availlable.Add(Lootbox_lootType.GOLD);
            }

            LootboxCard card = m_cards[cardRandomID[i]];
            LootboxContent content = this.GetContent(box, availlable, replacedContent);

            // NONE is not recorded, so it can come up again.
            if (content.Type != Lootbox_lootType.NONE)
            {
                forbiddenTypes.Add(content.Type);
            }

            // Only the first cardToReveal iterations flip face up and are collected; the rest
            // scale in face down.
            card.Reveal(content, box, i < cardToReveal);

            if (i < cardToReveal)
            {
                box.CollectContent(player, content);
            }

            // A 0.1 s realtime stagger separates the cards.
            yield return new WaitForSecondsRealtime(0.1f);
        }
        yield return new WaitForSecondsRealtime(1.0f);
        m_openningFinished = true;
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public LootboxContent GetContent(LootboxLevel box, List<Lootbox_lootType> availlableTypesContents, List<Lootbox_lootType> replacedContent)
    {
        // Weighted pick: the weights of the allowed entries are summed and rand is drawn in [0,
        // total]. The entries are walked, subtracting each weight, until rand is below one. For
        // example, weights 5, 3, 2 give a total of 10; a rand of 6.5 drops to 1.5 after the first
        // entry, then 1.5 < 3 picks the second.
        float total = 0.0f;
        List<LootboxContent> contents = new List<LootboxContent>();
        foreach (LootboxContent content in box.Content)
        {
            if (availlableTypesContents.Contains(content.Type))
            {
                contents.Add(content);
                total += content.Weight;
            }
        }

        float rand = Random.value * total;
        // Sorts heaviest first. The comparer truncates the weight difference to int, so weights
        // that differ by less than 1 compare equal.
        System.Comparison<LootboxContent> comparison = (c1, c2) => -(int)(c1.Weight - c2.Weight);
        contents.Sort(comparison);

        foreach (LootboxContent content in contents)
        {
            if (rand < content.Weight)
            {
                if (replacedContent.Contains(content.Type))
                {
                    // A rolled consumable the player is over-stocked on becomes GetDefaultContent.
                    return box.GetDefaultContent();
                }
                else
                {
                    // A skin or eye whose ObscuredPrefs flag (LootSkin or Eyes_ plus Data padded
                    // to three digits) is already true becomes GetRareDefaultContent.
                    if (content.Type == Lootbox_lootType.SKIN && CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(string.Format("LootSkin{0:D3}", (int)content.Data)))
                    {
                        return box.GetRareDefaultContent();
                    }
                    if (content.Type == Lootbox_lootType.EYE && CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(string.Format("Eyes_{0:D3}", (int)content.Data)))
                    {
                        return box.GetRareDefaultContent();
                    }
                    return content;
                }
            }
            rand -= content.Weight;
        }
        // Reached when nothing matched, for example when no allowed entry exists or Random.value
        // returns exactly 1 so rand equals total; the first box entry is returned.
        Debug.LogError("CAN'T FIND LOOT ITEM");
        return box.Content[0];
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public bool IsOpen()
    {
        return m_openningFinished;
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void OnClose()
    {
        // Only the finished flag is cleared; m_opened stays true until Reset.
        m_openningFinished = false;
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void Reset()
    {
        // Both flags are cleared and every card scales back down for the next box.
        m_openningFinished = false;
        m_opened = false;
        foreach (LootboxCard card in m_cards)
        {
            card.Reset();
        }
    }
}
