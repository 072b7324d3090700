using System.Globalization;
using UnityEngine;

//Distance arithmetic of a run (each wave is WaveLength meters long, split evenly between its patterns) and display helpers
public static class PlanetTools
{
    private const int WaveLength = 7000;

    public static int GetPatternLength(int wave, int patternCount)
    {
        return WaveLength / patternCount;
    }

    public static int MeterfromPattern(int wave, int pattern, int patternCount)
    {
        return wave * WaveLength + pattern * WaveLength / patternCount;
    }

    public static int WaveFromMeter(int meter)
    {
        return meter / WaveLength;
    }

    //12345 -> "12 345"
    public static string GetReadableInt(int value)
    {
        NumberFormatInfo format = new NumberFormatInfo();
        format.NumberGroupSeparator = " ";
        return value.ToString("#,0", format);
    }

    //Tall screens (iPhone X and alike) get smaller panels and a wider camera
    public static bool IsIphoneX()
    {
        return (float)Screen.height / Screen.width >= 2f;
    }

    public static UpgradeButtonType PowerUpToUpgrade(PowerUpType type)
    {
        switch (type)
        {
            case PowerUpType.Destructor: return UpgradeButtonType.DESTRUCTOR;
            case PowerUpType.Eclator: return UpgradeButtonType.ECLATOR;
            case PowerUpType.esquivator: return UpgradeButtonType.ESQUIVATOR;
            case PowerUpType.invador: return UpgradeButtonType.INVADOR;
            case PowerUpType.Meteor: return UpgradeButtonType.METEOR;
            case PowerUpType.Propulsor: return UpgradeButtonType.PROPULSOR;
            default: return UpgradeButtonType.MAGNETOR;
        }
    }
}
