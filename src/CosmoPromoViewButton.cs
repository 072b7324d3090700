/*
 * A launcher button that shows the current promotion's art and a live countdown to its end date,
 * and opens the popup when clicked. PromoManager supplies the promotion and end date through
 * FillInformation. Once the end date has passed, Update destroys the button and its countdown
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CosmoPromoViewButton : MonoBehaviour
{
    public CosmoPromoPopup popup;
    public Text promoChrono;
    public Image ItemVisual;

    DateTime m_endDate;

    void Start()
    {
    }

    public void FillInformation(Promotion promo, DateTime endDate)
    {
        Debug.Log(promo.Visual.name);

        ItemVisual.sprite = promo.Visual;
        m_endDate = endDate;

        
        
    }

    public void SetEnable(bool active)
    {
        gameObject.SetActive(active);
        promoChrono.gameObject.SetActive(active);
    }

    public void OnClic()
    {
        popup.Open();
    }
    
    public void Update()
    {
        TimeSpan dateValue = m_endDate - DateTime.Now;
        // Whole days are folded into the hours, so 1 day 2 h 5 min 9 s reads "26:05" with the
        // seconds in a smaller rich-text size.
        promoChrono.text = string.Format("{0:D2}:{1:D2} <size=40>{2:D2}</size>", dateValue.Hours + dateValue.Days * 24, dateValue.Minutes, dateValue.Seconds);
        if (dateValue < TimeSpan.Zero)
        {
            Destroy(gameObject);
            Destroy(promoChrono.gameObject);
        }
    }

}
