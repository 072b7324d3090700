using UnityEngine;

//One loading screen tip: its text and illustration
[System.Serializable]
public class LoadingData
{
    public string Description;
    public Sprite Illu;
}
