/*
 * The spawn chance rises by 0.25 after each run with no collected lootbox, capped at 1, and drops
 * to 0 after a run that collected one. A random draw made once per run is compared with it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

//Decides whether a run spawns a lootbox (one at most) and holds the lootbox table
public class LootboxManager : MonoBehaviour
{
    private const float PercentPerRunWithoutLootbox = 0.25f;

    public static LootboxManager instance;

    public LootboxLevel Content;
    public float LootboxSpawnPercent;

    private int m_runLootboxCount;
    private float m_runDraw;

    public void Awake()
    {
        instance = this;
        // The saved chance overrides the inspector value; the inspector value is only the default.
        LootboxSpawnPercent = ObscuredPrefs.GetFloat("LootboxSpawnPercent", LootboxSpawnPercent);
        m_runDraw = Random.value;
    }

    public bool NeedLootbox()
    {
        // Example: with a chance of 0.5 and a draw of 0.3 this is true until a lootbox is
        // collected, then false for the rest of the run.
        return m_runLootboxCount == 0 && m_runDraw < LootboxSpawnPercent;
    }

    public void OnCollectLootbox()
    {
        m_runLootboxCount++;
    }

    public void OnRunEnded()
    {
        // Example: runs with no lootbox take 0.5 to 0.75, then to 1, where it stays.
        LootboxSpawnPercent = m_runLootboxCount > 0 ? 0 : Mathf.Min(1, LootboxSpawnPercent + PercentPerRunWithoutLootbox);
        SaveManager.SetFloat("LootboxSpawnPercent", LootboxSpawnPercent);
        m_runLootboxCount = 0;
        // A new draw is made for the next run.
        m_runDraw = Random.value;
    }
}
