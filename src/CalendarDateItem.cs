/*
 * Calendar date cell that forwards its clicks to the shared CalendarController.
 */
using UnityEngine;
using UnityEngine.UI;

public class CalendarDateItem : MonoBehaviour {

    public Text LabelText;
    public Text ScoreText;
    public GameObject SuccessRoot;
    public GameObject BigSuccessRoot;

    public void OnDateItemClick()
    {
        // Sends the first Text found in this hierarchy, which may not be LabelText.
        CalendarController._calendarInstance.OnDateItemClick(gameObject.GetComponentInChildren<Text>().text);
    }
}
