using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

//Calendar of the daily challenge: the skin won by the daily challenge of a given date
public class CalendarController : MonoBehaviour
{
    public static CalendarController _calendarInstance;

    [Header("Skins by date (yyyy-MM-dd)")]
    public List<string> SkinDates;
    public List<Skin> Skins;
    public Image SkinPreview;

    public void Awake()
    {
        _calendarInstance = this;
    }

    //Skin given by today's daily challenge, null if none or already owned
    public Skin GetUnlockedSkin()
    {
        Skin skin = GetSkinOn(DailyChallengeManager.GetUTC7Date());
        if (skin == null || PurchaseSaver.HasSkin(skin.ProductName))
        {
            return null;
        }
        return skin;
    }

    //Shows the skin given on the clicked day of the current month
    public void OnDateItemClick(string day)
    {
        DateTime today = DailyChallengeManager.GetUTC7Date();
        Skin skin = GetSkinOn(new DateTime(today.Year, today.Month, int.Parse(day)));
        SkinPreview.gameObject.SetActive(skin != null);
        if (skin != null)
        {
            SkinPreview.sprite = skin.IdlePSprite[0];
        }
    }

    private Skin GetSkinOn(DateTime date)
    {
        int index = SkinDates.IndexOf(date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        return index < 0 ? null : Skins[index];
    }
}
