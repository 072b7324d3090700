/*
 * Keeps three active slots, each pointing at an index shared by the key, goal and reward tables.
 * Initialise reads each slot's index and progress from ObscuredPrefs. The On… event methods then
 * add to any unfinished slot with that key, and CollectRewards swaps finished slots for the next
 * free key. Challenges is only created by Initialise, so Initialise must run before the other
 * calls.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

// The player's current challenges: counts what the runs do, saved between runs.
[Serializable]
public class ChallengeManager
{
    private const int SlotCount = 3;

    private static readonly string[] s_keys =
    {
        "CHALLENGE_COIN", "CHALLENGE_LAND", "CHALLENGE_PERFECT", "CHALLENGE_LOOTBOX", "CHALLENGE_REACTOR",
        "CHALLENGE_POWERUP", "CHALLENGE_TAKEOFF", "CHALLENGE_MINE", "CHALLENGE_MAGNETOR", "CHALLENGE_BOT",
        "CHALLENGE_PLANET", "CHALLENGE_ASTEROID", "CHALLENGE_JUMP_START"
    };
    /// <summary>
    /// These arrays line up with s_keys by index. For example, index 2 is CHALLENGE_PERFECT with
    /// goal 3 and reward 150.
    /// </summary>
    private static readonly int[] s_goals = { 500, 50, 3, 2, 20, 5, 5, 5, 2, 10, 5, 10, 5 };
    private static readonly int[] s_rewards = { 150, 100, 150, 100, 100, 100, 50, 150, 100, 100, 150, 150, 50 };

    [NonSerialized]
    public List<Challenge> Challenges;

    private int m_next;

    public void Initialise()
    {
        // Defaults to SlotCount, so on a fresh save the first replacement starts after the three
        // default slots 0, 1 and 2.
        m_next = ObscuredPrefs.GetInt("ChallengeNext", SlotCount);
        Challenges = new List<Challenge>();
        for (int i = 0; i < SlotCount; i++)
        {
            // With nothing saved, slot i holds table index i with no progress.
            Challenges.Add(Create(ObscuredPrefs.GetInt("ChallengeID" + i, i), ObscuredPrefs.GetInt("ChallengeProgress" + i, 0)));
        }
    }

    public void OnCoinCollected(int value) { Count("CHALLENGE_COIN", value); }
    public void OnLand() { Count("CHALLENGE_LAND", 1); }
    public void OnPerfectStart() { Count("CHALLENGE_PERFECT", 1); }
    public void OnOpenLootBox() { Count("CHALLENGE_LOOTBOX", 1); }
    public void OnReactorConsume() { Count("CHALLENGE_REACTOR", 1); }
    public void OnPowerupCollected() { Count("CHALLENGE_POWERUP", 1); }
    public void OnTakeOff() { Count("CHALLENGE_TAKEOFF", 1); }
    public void OnMineDestroy() { Count("CHALLENGE_MINE", 1); }
    public void OnMagnetorCollected() { Count("CHALLENGE_MAGNETOR", 1); }
    public void OnBotKilled() { Count("CHALLENGE_BOT", 1); }
    public void OnPlanetDestroyed() { Count("CHALLENGE_PLANET", 1); }
    public void OnAsteroidDestroy() { Count("CHALLENGE_ASTEROID", 1); }
    public void OnJumpStart() { Count("CHALLENGE_JUMP_START", 1); }

    // Replaces each finished challenge by the next one and returns the gold they give.
    public int CollectRewards()
    {
        int gold = 0;
        for (int i = 0; i < Challenges.Count; i++)
        {
            if (!Challenges[i].IsDone)
            {
                continue;
            }
            gold += Challenges[i].Reward;
            // Skips keys held by any slot, including the finished one still sitting in slot i, so
            // a challenge never replaces itself. The modulo wraps m_next around the thirteen keys.
            // Thirteen keys and three slots always leave a free key, so the loop ends.
            while (IsActive(s_keys[m_next % s_keys.Length]))
            {
                m_next++;
            }
            // Example: slots {0,1,2} and m_next 3. Slot 0 finishing gets index 3
            // (CHALLENGE_LOOTBOX), and m_next becomes 4.
            int id = m_next % s_keys.Length;
            Challenges[i] = Create(id, 0);
            m_next++;
            // The pointer, the slot's index and its reset progress are all written for each
            // replaced slot.
            SaveManager.SetInt("ChallengeNext", m_next);
            SaveManager.SetInt("ChallengeID" + i, id);
            SaveManager.SetInt("ChallengeProgress" + i, 0);
        }
        return gold;
    }

    private Challenge Create(int id, int progress)
    {
        Challenge challenge = new Challenge();
        challenge.Key = s_keys[id];
        challenge.Goal = s_goals[id];
        challenge.Reward = s_rewards[id];
        challenge.Progress = progress;
        challenge.RunStartProgress = progress;
        return challenge;
    }

    private bool IsActive(string key)
    {
        return Challenges.Exists(c => c.Key == key);
    }

    private void Count(string key, int amount)
    {
        for (int i = 0; i < Challenges.Count; i++)
        {
            Challenge challenge = Challenges[i];
            // Done challenges take no more counts until CollectRewards replaces them.
            if (challenge.Key == key && !challenge.IsDone)
            {
                // Clamped to Goal, so an overshoot is dropped. Example: goal 500, progress 480 and
                // a 50-coin pickup store 500.
                challenge.Progress = Math.Min(challenge.Goal, challenge.Progress + amount);
                // Kept in the prefs; written to disk with the next save (every coin would be too many writes).
                ObscuredPrefs.SetInt("ChallengeProgress" + i, challenge.Progress);
            }
        }
    }
}
