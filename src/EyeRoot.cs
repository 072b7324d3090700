using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

//The bot's eyes; the last one of the list stands for a random owned eye
public class EyeRoot : MonoBehaviour
{
    public List<Sprite> Eyes;
    public SpriteRenderer Renderer;

    public void SetEye(int eyeID, bool random)
    {
        if (random)
        {
            List<int> owned = new List<int>();
            // Stops before the last sprite, the random slot, so it is never picked.
            for (int i = 0; i < Eyes.Count - 1; i++)
            {
                // Eye 0 always counts as owned, so with two or more eyes the list is never empty.
                // Eye 7 reads the key Eyes_007.
                if (i == 0 || ObscuredPrefs.GetBool("Eyes_" + string.Format("{0:D3}", i)))
                {
                    owned.Add(i);
                }
            }
            eyeID = owned[Random.Range(0, owned.Count)];
        }

        Renderer.sprite = Eyes[eyeID];
    }
}
