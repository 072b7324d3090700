using UnityEngine;
using UnityEngine.UI;

//The banner shown when the player lands in a new world
public class WorldEnterRoot : MonoBehaviour
{
    public Canvas canvas;
    public Text Title;
    public GameObject DestroyTarget;
    public float Duration = 2.5f;

    public void Initialise(int wave)
    {
        canvas.worldCamera = FindObjectOfType<CameraRoot>().uiCamera;
        Title.text = TranslationBase.Instance.GetTranslationFor(string.Format("WORLD{0:D2}", wave + 1));
        Destroy(DestroyTarget, Duration);
    }
}
