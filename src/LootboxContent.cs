using UnityEngine;

//One entry of a lootbox table: what it gives (Data: amount, or skin/eye ID) and how often (Weight)
[System.Serializable]
public class LootboxContent
{
    public Lootbox_lootType Type;
    public float Data;
    public float Weight;
    public Sprite Visual;
    public bool RareItem;
}
