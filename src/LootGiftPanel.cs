using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LootGiftPanel : MonoBehaviour
{
    public LootGiftPanel()
    {

    }

    private void Start()
    {
		// Remove that panel till the progress is done.
		// It'll simplify our task
		if (ObscuredPrefs.GetInt("StoryProgression", 0) < 1)
			this.gameObject.SetActive (false);
    }

    public void RefreshLootCount(Player player)
    {
        // Inactive children are not returned here, so their counts are not refreshed.
        var childs = GetComponentsInChildren<GetLootCount>();
        foreach (var child in childs)
        {
            child.LoadInfo(player);
        }
    }
}
