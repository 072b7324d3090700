/*
 * Indexes the Patterns list when play starts and hands out random patterns by difficulty. Awake
 * groups bonus-free patterns per PowerUpType, and patterns with a bonus per non-NONE BonusType,
 * each by difficulty from 0 to 100, keeping a full list and a drained copy for every group. Each
 * getter steps the requested difficulty down to the nearest filled level, takes a random pattern
 * from the drained copy and removes it, refilling from the full list once it is empty, so a
 * level's patterns are all used before any repeats. The GetSpecificPattern overloads use the
 * caller's System.Random and the PowerUpType.None pool; GetRandomPattern uses UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class PatternManager : MonoBehaviour
{
    [Header("Patterns")]
    public bool RebuildPatternList = false;
    public string PatternFolder;

    public List<PatternInfo> Patterns;

    [Header("Patterns Special")]
    public PatternInfo ShipPattern;
    public PatternInfo PowerUpPattern;
    public PatternInfo MeteorPattern;
    public PatternInfo CreditPattern;

    [Header("Gamebricks")]
    public List<Planet> PlanetList;
    public List<BaseEnemy> EnemyList;

    public List<GameObject> CollectibleList;
    public Ship Ship;

    /// <summary>
    /// Every bonus-free pattern, keyed by power-up type and then by difficulty. After Awake it is
    /// only read, to find levels and to refill.
    /// </summary>
    private Dictionary<PowerUpType, Dictionary<int, List<PatternInfo>>> m_allPatternDictionnary;
    /// <summary>
    /// Same shape as the full set, drained one pick at a time by the getters.
    /// </summary>
    private Dictionary<PowerUpType, Dictionary<int, List<PatternInfo>>> m_EligiblePatternDictionnary;

    /// <summary>
    /// Patterns that carry a bonus, keyed by bonus type and then by difficulty. The next field is
    /// its drained copy.
    /// </summary>
    private Dictionary<BonusType, Dictionary<int, List<PatternInfo>>> m_conditionnalPatternDictionnary;
    private Dictionary<BonusType, Dictionary<int, List<PatternInfo>>> m_eligibleConditionnalPatternDictionnary;

    public void Awake()
    {
        // Under ExecuteInEditMode, Awake also runs in the editor, where it returns here and leaves
        // every dictionary null. The getters expect play mode.
        if (!Application.isPlaying)
        {
            return;
        }

        this.m_allPatternDictionnary = new Dictionary<PowerUpType, Dictionary<int, List<PatternInfo>>>();
        this.m_EligiblePatternDictionnary = new Dictionary<PowerUpType, Dictionary<int, List<PatternInfo>>>();
        foreach (PowerUpType type in Enum.GetValues(typeof(PowerUpType)))
        {
            var difficulties = 0;
            m_allPatternDictionnary.Add(type, new Dictionary<int, List<PatternInfo>>());
            m_EligiblePatternDictionnary.Add(type, new Dictionary<int, List<PatternInfo>>());
            // Only difficulties 0 to 100 are scanned, so a pattern whose Difficulty falls outside
            // that range is never handed out.
            while (difficulties < 101)
            {
                // Patterns carrying any bonus are left out here and go to the conditional
                // dictionaries below. A level gets a key only if it has at least one pattern,
                // which the step-down in the getters relies on.
                var ls = Patterns.Where(p => p.Difficulty == difficulties && p.PowerType == type && p.Bonus == BonusType.NONE).ToList();
                if (ls.Count > 0)
                {
                    m_allPatternDictionnary[type].Add(difficulties, ls);
                    // ConvertAll with the identity PointFToPoint builds a separate list, so
                    // removing from the eligible copy leaves the full list intact.
                    m_EligiblePatternDictionnary[type].Add(difficulties, ls.ConvertAll(PointFToPoint));
                }
                difficulties++;
            }
        }

        this.m_conditionnalPatternDictionnary = new Dictionary<BonusType, Dictionary<int, List<PatternInfo>>>();
        this.m_eligibleConditionnalPatternDictionnary = new Dictionary<BonusType, Dictionary<int, List<PatternInfo>>>();
        foreach (BonusType type in Enum.GetValues(typeof(BonusType)))
        {
            // NONE gets no conditional entry; the bonus getters send NONE to the bonus-free
            // overloads instead.
            if (type == BonusType.NONE)
            {
                continue;
            }

            var difficulties = 0;
            this.m_conditionnalPatternDictionnary.Add(type, new Dictionary<int, List<PatternInfo>>());
            this.m_eligibleConditionnalPatternDictionnary.Add(type, new Dictionary<int, List<PatternInfo>>());
            while (difficulties < 101)
            {
                var ls = Patterns.Where(p => p.Difficulty == difficulties && p.Bonus == type).ToList();
                if (ls.Count > 0)
                {
                    m_conditionnalPatternDictionnary[type].Add(difficulties, ls);
                    m_eligibleConditionnalPatternDictionnary[type].Add(difficulties, ls.ConvertAll(PointFToPoint));
                }
                difficulties++;
            }
        }
    }

    public PatternInfo GetSpecificPattern(int difficulty, System.Random random)
    {
        // Steps down to the nearest difficulty that has patterns: a request for 7 with levels 0, 5
        // and 10 gives 5. The walk stops at 0, so when nothing exists at or below the request
        // (negative requests included), an error is logged and null is returned.
        while (!m_allPatternDictionnary[PowerUpType.None].ContainsKey(difficulty) && difficulty > 0)
        {
            --difficulty;
        }

        var dictionary = m_allPatternDictionnary[PowerUpType.None];
        if (!dictionary.ContainsKey(difficulty))
        {
            Debug.LogError("No pattern for this diffculty = " + difficulty);
            return null;
        }

        //if the no left
        if (this.m_EligiblePatternDictionnary[PowerUpType.None][difficulty].Count == 0)
        {
            // This level's eligible list is used up, so it is refilled with a fresh copy of every
            // pattern at the level.
            m_EligiblePatternDictionnary[PowerUpType.None][difficulty] = new List<PatternInfo>(m_allPatternDictionnary[PowerUpType.None][difficulty]).ConvertAll(PointFToPoint);
        }

        var list = m_EligiblePatternDictionnary[PowerUpType.None][difficulty];
        // Next(Count) returns 0 to Count - 1. The chosen pattern is removed so it cannot come back
        // until the level is refilled.
        var id = random.Next(list.Count);
        var pattern = list[id];
        m_EligiblePatternDictionnary[PowerUpType.None][difficulty].RemoveAt(id);
        return pattern;
    }

    public PatternInfo GetSpecificPattern(int difficulty, System.Random random, BonusType bonus)
    {
        // Bonus-free requests share the PowerUpType.None pool with the other overload.
        if (bonus == BonusType.NONE)
        {
            return GetSpecificPattern(difficulty, random);
        }

        int refDifficulty = difficulty;
        // Same step-down as above, but within this bonus's patterns. A level can be missing here
        // even where plain patterns exist.
        while (!this.m_conditionnalPatternDictionnary[bonus].ContainsKey(difficulty) && difficulty > 0)
        {
            --difficulty;
        }

        if (!this.m_conditionnalPatternDictionnary[bonus].ContainsKey(difficulty))
        {
            // The log shows the requested difficulty, not the one reached by stepping down.
            Debug.Log("NO Pattern for: " + refDifficulty + " : " + bonus.ToString());
            return null;
        }
        //if the no left
        if (this.m_eligibleConditionnalPatternDictionnary[bonus][difficulty].Count == 0)
        {
            this.m_eligibleConditionnalPatternDictionnary[bonus][difficulty] = new List<PatternInfo>(this.m_conditionnalPatternDictionnary[bonus][difficulty]).ConvertAll(PointFToPoint);
        }

        var list = m_eligibleConditionnalPatternDictionnary[bonus][difficulty];
        var id = random.Next(list.Count);
        var pattern = list[id];
        this.m_eligibleConditionnalPatternDictionnary[bonus][difficulty].RemoveAt(id);
        return pattern;
    }

    public PatternInfo GetRandomPattern(int difficulty)
    {
        return this.GetRandomPattern(difficulty, PowerUpType.None);
    }

    public PatternInfo GetRandomPattern(int difficulty, PowerUpType power)
    {
        int refDifficulty = difficulty;
        // Here the power-up type selects the pool, and the draw uses UnityEngine.Random, so no
        // caller seed affects it.
        while (!m_allPatternDictionnary[power].ContainsKey(difficulty) && difficulty > 0)
        {
            --difficulty;
        }

        if (!this.m_allPatternDictionnary[power].ContainsKey(difficulty))
        {
            Debug.Log("NO Pattern for: " + refDifficulty + " : " + power.ToString());
            return null;
        }

        //if the no left
        if (this.m_EligiblePatternDictionnary[power][difficulty].Count == 0)
        {
            this.m_EligiblePatternDictionnary[power][difficulty] = new List<PatternInfo>(this.m_allPatternDictionnary[power][difficulty]).ConvertAll(PointFToPoint);
        }

        var list = m_EligiblePatternDictionnary[power][difficulty];
        // The integer Random.Range excludes its max, so id is always a valid index.
        var id = UnityEngine.Random.Range(0, list.Count);
        var pattern = list[id];
        m_EligiblePatternDictionnary[power][difficulty].RemoveAt(id);
        return pattern;
    }

    /// <summary>
    /// Identity converter passed to ConvertAll so that lists are copied rather than shared.
    /// </summary>
    public static PatternInfo PointFToPoint(PatternInfo pf)
    {
        return pf;
    }

    public PatternInfo GetRandomPattern(int difficulty, BonusType bonus)
    {
        if (bonus == BonusType.NONE)
        {
            // NONE falls back to the PowerUpType.None pool.
            return GetRandomPattern(difficulty);
        }

        int refDifficulty = difficulty;
        while (!this.m_conditionnalPatternDictionnary[bonus].ContainsKey(difficulty) && difficulty > 0)
        {
            --difficulty;
        }

        if (!this.m_conditionnalPatternDictionnary[bonus].ContainsKey(difficulty))
        {
            Debug.Log("NO Pattern for: " + refDifficulty + " : " + bonus.ToString());
            return null;
        }
        //if the no left
        if (this.m_eligibleConditionnalPatternDictionnary[bonus][difficulty].Count == 0)
        {
            this.m_eligibleConditionnalPatternDictionnary[bonus][difficulty] = new List<PatternInfo>(this.m_conditionnalPatternDictionnary[bonus][difficulty]).ConvertAll(PointFToPoint);
        }

        var list = this.m_eligibleConditionnalPatternDictionnary[bonus][difficulty];
        var id = UnityEngine.Random.Range(0, list.Count);
        var pattern = list[id];
        this.m_eligibleConditionnalPatternDictionnary[bonus][difficulty].RemoveAt(id);
        return pattern;
    }

    public void Update()
    {

    }
}
