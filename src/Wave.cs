/*
 * Describes one wave and decides which bonus each pattern carries. Initialise fills a per-pattern
 * list with a random count of POWERUP slots (none in a daily challenge, and possibly a LOOTBOX
 * first), a random count of FUEL slots and NONE elsewhere, shuffled by random insertion, with the
 * first and last slots forced to NONE. GetNextPatternBonus(int) reads that list. The parameterless
 * overload instead draws each bonus on the fly from running probabilities. Outside daily
 * challenges, Initialise also raises the lootbox spawn percent to at least 0.75.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A Wave (Une vague)
/// C'est un objet qui contrôle le level design de la WAVE
/// Fuel/PoewrUp Frequency along a wave
/// </summary>
[Serializable()]
public class Wave
{
    [Header("Patterns")]
    public List<int> Difficulties; //Contient les informations de difficulté de chaque pattern

    [Header("Reward")]
    public int CoinValue = 1;

    [Header("Fuel")]
    public int minFuel = 2;
    public int maxFuel = 8;

    [Header("P UP")]
    public int minPup = 1;
    public int maxPup = 2;

    [Header("HyperJump")]
    public float FuelRemovedPerAsteroid = 1.0f;
    public int BeltCount = 10;
    public int GoldPerLine = 2;
    public int MeteorPerLine = 12;
    [HideInInspector]
    public bool DailyChallenge = false;
    private List<BonusType> m_bonusByPatternID;

    private float m_fuelCurrentPercent = 0f;
    private float m_fuelSpawned = 0f;

    private float m_pUpCurrentPercent = 0f;
    private float m_pupSpawned = 0f;

    public void Initialise(int unlockedPUpCount)
    {
        // The first and last entries of Difficulties get no bonus, so 12 difficulties leave 10
        // slots.
        var patternRange = Difficulties.Count - 2;

        this.m_bonusByPatternID = new List<BonusType>();

        if (!DailyChallenge)
        {
            LootboxManager.instance.LootboxSpawnPercent = Mathf.Max(LootboxManager.instance.LootboxSpawnPercent, 0.75f);
        }

        // The +1 lets the truncated result reach the maximum: with 2 and 8, the fuel count on the
        // next line runs from 2 to 8.
        var pUpCount = DailyChallenge ? 0 : (int)(minPup + (UnityEngine.Random.value * (maxPup - minPup + 1)));
        var gemCount = (int)(minFuel + UnityEngine.Random.value * (maxFuel - minFuel + 1));
        // If power-ups plus fuel exceed the slot count, emptyCount is negative, this loop is
        // skipped, and the list grows longer than the slot count.
        var emptyCount = patternRange - pUpCount - gemCount;
        for (int i = 0; i < emptyCount; i++)
        {
            BonusType type = BonusType.NONE;
            // Inserting at a random index shuffles the list as it is built.
            this.m_bonusByPatternID.Insert((int)(UnityEngine.Random.value * m_bonusByPatternID.Count), type);
        }

        for (int i = 0; i < gemCount; i++)
        {
            BonusType type = BonusType.FUEL;
            m_bonusByPatternID.Insert((int)(UnityEngine.Random.value * this.m_bonusByPatternID.Count), type);
        }

        for (int i = 0; i < pUpCount; i++)
        {
            var bonus = BonusType.POWERUP;
            // Only the first power-up can become a lootbox, and only if LootboxManager reports
            // that one is needed at this point.
            if (LootboxManager.instance.NeedLootbox() && (i == 0))
            {
                bonus = BonusType.LOOTBOX;
            }

            this.m_bonusByPatternID.Insert((int)(UnityEngine.Random.value * this.m_bonusByPatternID.Count), bonus);
        }

        // Slot 0 is forced to NONE. The loop below runs Count - (Count - 2) - 1 = 1 time, adding a
        // single trailing NONE.
        this.m_bonusByPatternID.Insert(0, BonusType.NONE);
        for (int i = 0; i < Difficulties.Count - patternRange - 1; i++)
        {
            this.m_bonusByPatternID.Add(BonusType.NONE);
        }
    }

    public BonusType GetNextPatternBonus(int patternID)
    {
        if (patternID >= m_bonusByPatternID.Count)
        {
            // Past the end of the list, no bonus is given.
            return BonusType.NONE;
        }

        // A lootbox slot turns into a power-up if a lootbox is no longer needed by the time its
        // pattern comes up.
        if (!LootboxManager.instance.NeedLootbox() && (this.m_bonusByPatternID[patternID] == BonusType.LOOTBOX))
        {
            return BonusType.POWERUP;
        }

        return m_bonusByPatternID[patternID];
    }

    public BonusType GetNextPatternBonus()
    {
        var patternRange = Difficulties.Count - 2;
        // Adds the average power-up count per slot: with 1 and 2 over 10 slots, that is 0.15 per
        // call.
        this.m_pUpCurrentPercent += ((minPup + maxPup) / 2f) / patternRange;
        var probPupSpawn = this.m_pUpCurrentPercent + UnityEngine.Random.value;
        if (probPupSpawn >= 1.0f && (this.m_pupSpawned < maxPup))
        {
            // Power-up takes priority. The fuel accumulator still grows but is not rolled, so one
            // call never yields both bonuses.
            this.m_pupSpawned += 1;
            this.m_pUpCurrentPercent = 0f;
            this.m_fuelCurrentPercent += ((minFuel + maxFuel) / 2f) / patternRange;
            return BonusType.POWERUP;
        }
        else
        {
            // With 2 and 8 over 10 slots this adds 0.5, so unless maxFuel has been reached, fuel
            // is certain by the second roll after a reset.
            this.m_fuelCurrentPercent += ((minFuel + maxFuel) / 2f) / patternRange;
            var probFuelSpawn = this.m_fuelCurrentPercent + UnityEngine.Random.value;
            if (probFuelSpawn >= 1.0f && (this.m_fuelSpawned < maxFuel))
            {
                this.m_fuelCurrentPercent = 0f;
                this.m_fuelSpawned += 1;
                return BonusType.FUEL;
            }
        }
        return BonusType.NONE;
    }
}
