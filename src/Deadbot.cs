using UnityEngine;

//A previous death of the player shown in the patterns (Resources "LocalData/Deadbot")
public class Deadbot : MonoBehaviour
{
    public SpriteRenderer Visual;
}
