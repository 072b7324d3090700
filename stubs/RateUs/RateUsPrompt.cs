// Stand-in for the store's rate-us prompt of the "RateUS" scene (outside code): any answer is remembered
// ("HasRated", that GameOverView waits for), a yes opens the store page; the prompt then goes away.
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace RateUs
{
    public class RateUsPrompt : MonoBehaviour
    {
        public const string StoreUrl = "market://details?id=com.pelnerix.cosmobot";

        public void Rate()
        {
            Application.OpenURL(StoreUrl);
            Answer();
        }

        public void Later() { Answer(); }

        void Answer()
        {
            ObscuredPrefs.SetBool("HasRated", true);
            PlayerPrefs.Save();
            Destroy(gameObject);
        }
    }
}
