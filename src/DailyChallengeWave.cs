/*
 * Builds a fixed list of patterns for a daily challenge wave. Initialise spreads a random number
 * of FUEL slots among the inner patterns and keeps the first and last slots empty. It then asks
 * PatternManager for a pattern at a random difficulty within each slot's range, and
 * GetNextPatternID reads that list by index. GetNextPatternBonus is a separate running-probability
 * draw for fuel that does not look at that list. All of these draws come from the System.Random
 * the caller passes in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable()]
public class DailyChallengeDifficultyRange
{
    public int MinDifficulty;
    public int MaxDifficulty;
}
/// <summary>
/// A Wave (Une vague)
/// C'est un objet qui contrôle le level design de la WAVE
/// Fuel/PoewrUp Frequency along a wave
/// </summary>
[Serializable()]
public class DailyChallengeWave
{
    [Header("Patterns")]
    public List<DailyChallengeDifficultyRange> Difficulties; //Contient les informations de difficulté de chaque pattern


    [HideInInspector]
    public int CoinValue = 1;
    [HideInInspector]
    public int CollectibleCount;

    [Header("Fuel")]
    public int minCollectible = 2;
    public int maxCollectible = 8;
    private List<PatternInfo> m_bonusByPatternID;

    private float m_fuelCurrentPercent = 0f;
    private float m_fuelSpawned = 0f;

    public void Initialise(System.Random r, PatternManager manager)
    {
        if (this.Difficulties.Count == 0)
        {
            return;
        }

        // The first and last entries of Difficulties are kept out of bonus placement, so 10 ranges
        // leave 8 slots that can hold fuel.
        var patternRange = Difficulties.Count - 2;

        var tmp_bonusByPatternID = new List<BonusType>();

        // NextDouble is below 1 and the cast truncates, so the count runs from minCollectible to
        // maxCollectible - 1 and is capped at the number of slots. With 2 and 8, it is 2 to 7.
        var collectibleCount = Mathf.Min(patternRange, (int)(minCollectible + (r.NextDouble() * (maxCollectible - minCollectible))));
        var emptyCount = patternRange - collectibleCount;

        for (int i = 0; i < emptyCount; i++)
        {
            BonusType type = BonusType.NONE;
            // Inserting at a random index of the current list shuffles the list as it is built.
            // The first insert into an empty list lands at index 0.
            tmp_bonusByPatternID.Insert((int)(r.NextDouble() * tmp_bonusByPatternID.Count), type);
        }

        for (int i = 0; i < collectibleCount; i++)
        {

            BonusType type = BonusType.FUEL;
            int pos = (int)(r.NextDouble() * tmp_bonusByPatternID.Count);



            // Each fuel pattern adds 3, so 4 fuel slots give 12. Nothing here resets the counter,
            // so it keeps adding across calls to Initialise.
            this.CollectibleCount += 3;
            tmp_bonusByPatternID.Insert(pos, type);
        }

        // Slot 0 is always NONE. The loop below runs Count - (Count - 2) - 1 = 1 time, adding a
        // single NONE at the end, so the list length equals Difficulties.Count.
        tmp_bonusByPatternID.Insert(0, BonusType.NONE);
        for (int i = 0; i < Difficulties.Count - patternRange - 1; i++)
        {
            tmp_bonusByPatternID.Add(BonusType.NONE);
        }

        //Convert all Bonus ID to Pattern Info
        this.m_bonusByPatternID = new List<PatternInfo>();
        for (int i = 0; i < tmp_bonusByPatternID.Count; i++)
        {
            // Next excludes its upper bound, so the +1 makes MaxDifficulty reachable. A range of
            // 3..5 yields 3, 4 or 5.
            var diff = r.Next(Difficulties[i].MinDifficulty, Difficulties[i].MaxDifficulty + 1);
            // When no pattern exists at or below that difficulty, GetSpecificPattern returns null,
            // and that null is stored as the slot's pattern.
            m_bonusByPatternID.Add(manager.GetSpecificPattern(diff, r, tmp_bonusByPatternID[i]));
        }
    }

    public PatternInfo GetNextPatternID(int patternID)
    {
        // Any index past the end reuses the last pattern.
        if (patternID >= m_bonusByPatternID.Count)
        {
            return m_bonusByPatternID[m_bonusByPatternID.Count - 1];
        }
        return m_bonusByPatternID[patternID];
    }

    public BonusType GetNextPatternBonus(System.Random r)
    {
        var patternRange = Difficulties.Count - 2;
        // Each call adds the average collectible count divided by the slot count. With 2 and 8
        // over 8 slots that is 0.625, so by the second call without fuel the sum reaches 1
        // whatever the random value.
        this.m_fuelCurrentPercent += ((minCollectible + maxCollectible) / 2f) / patternRange;
        var probFuelSpawn = (float)(this.m_fuelCurrentPercent + r.NextDouble());
        // Fuel stops once m_fuelSpawned reaches maxCollectible. A spawn resets the accumulator to
        // 0.
        if (probFuelSpawn >= 1.0f && (this.m_fuelSpawned < maxCollectible))
        {
            this.m_fuelCurrentPercent = 0f;
            this.m_fuelSpawned += 1;
            return BonusType.FUEL;
        }
        return BonusType.NONE;
    }
}
