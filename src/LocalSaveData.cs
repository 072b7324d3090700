using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

//Data of the current session: mode of the last level built, hyperjump asteroid counts, promo popup,
//and the local records kept between launches: where the bot died, which won skins are still unseen
public class LocalSaveData
{
    private const int MaxDeaths = 10;
    private static LocalSaveData s_instance;

    public LevelState GameMode = LevelState.Normal;
    public bool NeedPromoPopup = true;

    public int AsteroidLineCollide = -1;
    public int AsteroidDestroyCount;
    public int AsteroidRemainingCount;

    private List<int> m_deaths = new List<int>();

    public static LocalSaveData instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new LocalSaveData();
            }
            return s_instance;
        }
    }

    //Called once the level is built: takes its mode and the deaths saved so far
    public void Build()
    {
        GameMode = UnityEngine.Object.FindObjectOfType<LevelControler>().State;
        m_deaths = new List<int>();
        foreach (string meter in Split("Deaths"))
        {
            m_deaths.Add(int.Parse(meter));
        }
    }

    public void AddDeath(int meter)
    {
        m_deaths.Add(meter);
        if (m_deaths.Count > MaxDeaths)
        {
            m_deaths.RemoveAt(0);
        }
        SaveManager.SetString("Deaths", string.Join(";", m_deaths.ConvertAll(m => m.ToString()).ToArray()));
    }

    public List<int> GetDeathPositionBetween(int beginMeter, int endMeter)
    {
        return m_deaths.FindAll(m => m >= beginMeter && m < endMeter);
    }

    public void AddNewSkin(string productName)
    {
        List<string> skins = Split("NewSkins");
        if (!skins.Contains(productName))
        {
            skins.Add(productName);
            SaveManager.SetString("NewSkins", string.Join(";", skins.ToArray()));
        }
    }

    public bool HasNewSkin()
    {
        return Split("NewSkins").Count > 0;
    }

    public bool IsNewSkin(string productName)
    {
        return Split("NewSkins").Contains(productName);
    }

    public void OnSkinView(string productName)
    {
        List<string> skins = Split("NewSkins");
        if (skins.Remove(productName))
        {
            SaveManager.SetString("NewSkins", string.Join(";", skins.ToArray()));
        }
    }

    private static List<string> Split(string key)
    {
        return new List<string>(ObscuredPrefs.GetString(key, "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
    }
}
