/*
 * Holds per-run state: gold as a float read back as an int, a lootbox count, a continue flag, run
 * time, and a coin-chain tracker that detects perfect pattern collection. OnGoldChange, OnPerfect
 * and OnCollectLootbox notify listeners. OnLand resets the chain, after which AttractGold expects
 * a pattern's coins in consecutive IDs from 0. OnStartRun, AdvanceLocalPlayTime and OnStopRun
 * measure the run length passed to AdManager. GetKillReason returns a randomly chosen translated
 * death message.
 */
using System;
using UnityEngine;

public class RunInformation
{
      private float m_gold;
      public bool CanContinue = true;
      private int m_patternID;
      public string DeathrReason;
      private int m_lootboxCount;
      private float m_runTime;

      public Action OnGoldChange;
      public Action OnPerfect;
      public Action OnCollectLootbox;

      public int GetRunGold()
      {
            // The cast truncates toward zero, so 12.9 becomes 12.
            return (int)m_gold;
      }

      public void ModifyGold(float variation, bool isPerfect = false)
      {
            m_gold += variation;
            if (OnGoldChange != null)
            {
                  OnGoldChange();
            }

            if(isPerfect)
            {
            }
      }

      private int m_previouseCoinId;

      public void AttractGold(Coin coin, int coinID = -1, int patternID = -1, bool isEndOfPattern = false)
      {
            // Coins without a pattern ID leave the tracker untouched.
            if (patternID == -1)
                  return;

            // A stored ID of -1, set by OnLand, accepts any pattern as the start of a chain.
            if (m_patternID == patternID || m_patternID == -1)
            {
                  // After OnLand, coins 0, 1 and 2 extend the chain, and if 2 ends the pattern it
                  // is marked perfect and OnPerfect fires. Jumping from 1 to 3 resets the chain to
                  // -1, so only a coin with ID 0 can restart it.
                  if (coinID == m_previouseCoinId + 1)
                  {
                        m_previouseCoinId = coinID;
                        if (isEndOfPattern)
                        {
                              coin.IsPerfect = true;
                              if (OnPerfect != null)
                              {
                                    OnPerfect();
                              }
                        }
                  }
                  else
                  {
                        m_previouseCoinId = -1;
                  }
            }
            else
            {
                  m_previouseCoinId = -1;
            }
            // Stored after the checks, so the next coin is compared against this coin's pattern.
            m_patternID = patternID;
      }

      public void OnLand()
      {
            m_previouseCoinId = -1;
            m_patternID = -1;
      }

      public int HasLootbox()
      {
            return m_lootboxCount;
      }

      public void CollectLootbox()
      {
            // Sets the count to 1 instead of adding, then notifies the local callback and
            // LootboxManager.
            m_lootboxCount = 1;
            OnCollectLootbox();
            LootboxManager.instance.OnCollectLootbox();
      }

      public void AddLootBox()
      {
            m_lootboxCount++;
      }

      public void OnContinue()
      {
            CanContinue = false;
            // Clears gold and lootboxes without raising OnGoldChange, and blocks further
            // continues.
            m_lootboxCount = 0;
            m_gold = 0;
      }
      public string GetKillReason(KillReason killReason)
      {
            string reason = string.Empty;
            // Multiplies the random value by 4 and truncates it; D3 pads to three digits, so an
            // index of 2 with LASER gives "GO_LASER_002".
            int index = (int)(UnityEngine.Random.value * 4);
            
            switch (killReason)
            {
                  case KillReason.ASTEROID:
                        reason = "GO_ASTEROID_" + string.Format("{0:D3}", index);
                        break;
                  case KillReason.BIGMOB:
                        reason = "GO_BIGMOB_" + string.Format("{0:D3}", index);
                        break;
                  case KillReason.LASER:
                        reason = "GO_LASER_" + string.Format("{0:D3}", index);
                        break;
                  case KillReason.MOB:
                        reason = "GO_MOB_" + string.Format("{0:D3}", index);
                        break;
                  case KillReason.MOBMOVE:
                        reason = "GO_MOBMOVE_" + string.Format("{0:D3}", index);
                        break;
                  case KillReason.SPACE:
                        reason = "GO_SPACE_" + string.Format("{0:D3}", index);
                        break;
            }

            reason = TranslationBase.Instance.GetTranslationFor(reason);

            return reason;
      }

      public static string GetDailyFinished()
      {
            return TranslationBase.Instance.GetTranslationFor("GO_DAILY_OVER");
      }

      public void OnStartRun()
      {
            m_runTime = 0;
      }

      public void OnStopRun()
      {
            Debug.Log("Run time: " + m_runTime);

            // The run time is reported only when an AdManager exists.
            if(AdManager.Instance != null)
            {
                  AdManager.Instance.OnRunFinished(m_runTime);
            }
      }

      public void AdvanceLocalPlayTime(float dt)
      {
            // Callers supply the elapsed time for each step.
            m_runTime += dt;
      }


}
