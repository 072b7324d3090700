/*
 * Lazily created singleton that lasts across scenes, picks which power-up to offer and records
 * collected ones. Build reloads the finished-pattern count from ObscuredPrefs and sorts the
 * thresholds by ascending level. GetPowerUpToSpawn calls Build, then returns the first threshold
 * the player has not unlocked whose level is below that count. OnPatternFinished increments and
 * saves the count, and OnCollectPowerUp unlocks the collected power-up and reports an achievement.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpManager : MonoBehaviour
{
      private static PowerUpManager m_instance;
      public static PowerUpManager instance
      {
            get
            {
                  if (m_instance == null)
                  {
                        // The first access instantiates the "PUP/PowerUpManager" prefab from
                        // Resources and keeps it across scene loads.
                        m_instance = Instantiate(Resources.Load<PowerUpManager>("PUP/PowerUpManager"));
                        DontDestroyOnLoad(m_instance.gameObject);
                  }
                  return m_instance;
            }
      }

      public List<PowerupThreshold> Thresolds;

      int m_patternFinished;

      public void Awake()
      {
      }


      public void Build()
      {
            m_patternFinished = ObscuredPrefs.GetInt("PatternFinished", 0);

            Comparison<PowerupThreshold> comparison = (PowerupThreshold c1, PowerupThreshold c2) =>
            {
                  return c1.level - c2.level;
            };
            Thresolds.Sort(comparison);
      }


      public PowerUpType GetPowerUpToSpawn(Player player)
      {
            // Re-reads the saved count and re-sorts on every call.
            Build();
            for (int i = 0; i < Thresolds.Count; i++)
            {
                  PowerupThreshold thresold = Thresolds[i];

                  // Power-ups whose upgrade level is already above zero are never offered again.
                  if( player.Charac.GetUpgradeLevel( PlanetTools.PowerUpToUpgrade( thresold.type ) ) > 0 )
                        continue;
              
                  // The comparison is strict. For thresholds at levels 0, 2 and 5 with 3 patterns
                  // finished and level 0 already unlocked, level 0 is skipped and level 2 is
                  // returned.
                  if (thresold.level < m_patternFinished)
                  {
                        return Thresolds[i].type;
                  }
            }

            return PowerUpType.None;
      }

      public void OnCollectPowerUp(PowerUpType type, Player player)
      {
            for (int i = 0; i < Thresolds.Count; i++)
            {
                  // Every entry with this type runs the body, so duplicate entries repeat the
                  // level set and the achievement report.
                  if(type == Thresolds[i].type)
                  {
                        var pupType = PlanetTools.PowerUpToUpgrade(type);
                        var level = player.Charac.GetUpgradeLevel(pupType);

                        // Raises level 0 to 1 and leaves higher levels, for example 3, unchanged.
                        player.Charac.SetLevel( pupType, Mathf.Max( level, 1 ) );

                        // Types not listed here report no achievement.
                        switch ( type )
                        {
                            case PowerUpType.Magnetor :
                                SocialManager.Instance.ReportAchievement( "ACHIEVEMENT_ID_MAGNETOR", 100 );
                                break;

                            case PowerUpType.Destructor :
                                SocialManager.Instance.ReportAchievement( "ACHIEVEMENT_ID_DESTRUCTOR", 100 );
                                break;

                            case PowerUpType.Meteor :
                                SocialManager.Instance.ReportAchievement( "ACHIEVEMENT_ID_METEOR", 100 );
                                break;

                            case PowerUpType.Propulsor :
                                SocialManager.Instance.ReportAchievement( "ACHIEVEMENT_ID_PROPULSOR", 100 );
                                break;

                            case PowerUpType.esquivator :
                                SocialManager.Instance.ReportAchievement( "ACHIEVEMENT_ID_ESQUIVATOR", 100 );
                                break;
                        }
                  }
            }
      }

      public void OnPatternFinished()
      {
            m_patternFinished++;
            // Saved at once, so the count persists and the next Build reads it.
            ObscuredPrefs.SetInt("PatternFinished", m_patternFinished);
      }
}
