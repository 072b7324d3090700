/*
 * Tutorial trigger: on collision it shows a tip on the tagged tutorial canvas and changes the
 * player according to ID. IDs 0 and 1 snap the player to this trigger's pose and stop its
 * rotation, 2 freezes it with oxygen use off, and 3 empties its bottle and stops time before
 * showing the death tip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutoCollider : MonoBehaviour, IJumperCollider
{
    public int ID = 0;
    private TutoCanvas m_tutoCanvas;

    public void Awake()
    {
        // Needs an object tagged TutoCanvas that carries a TutoCanvas component, or this line
        // throws.
        m_tutoCanvas = GameObject.FindGameObjectWithTag("TutoCanvas").GetComponent<TutoCanvas>();
        m_tutoCanvas.Group.alpha = 0;
    }

    public void OnCollid(Player player)
    {
        // IDs other than 0 to 3 do nothing.
        switch (ID)
        {
            case 0:
               OnJumpTuto(player);
                break;

            case 1:
                FuelTuto(player);
                break;

            case 2:
                ReactorTuto(player);
                break;
            
            case 3:
                DeathTuto(player);
                break;
        }
    }

    private void OnJumpTuto(Player player)
    {
        player.transform.position = this.transform.position;
        player.transform.rotation = this.transform.rotation;
        m_tutoCanvas.Tips.text = "TUTO_JMP";
        m_tutoCanvas.Appears(true, true);
        OnStopRotation(player);
    }

    private void FuelTuto(Player player)
    {
        player.transform.position = this.transform.position;
        player.transform.rotation = this.transform.rotation;
        m_tutoCanvas.Tips.text = "TUTO_PILE";
        m_tutoCanvas.Appears(true, true);
        OnStopRotation(player);
    }

    private void OnStopRotation(Player player)
    {
        player.StopRotation();
    }

    private void ReactorTuto(Player player)
    {
        player.Bottle.ConsumeOxygen = false;
        // Only rotation is copied here; the player keeps the position where it hit.
        player.transform.rotation = this.transform.rotation;
        m_tutoCanvas.Tips.text = "TUTO_REACTOR";
        m_tutoCanvas.Appears(false, false);
        player.Freeze();
    }
    private void DeathTuto(Player player)
    {
        player.Bottle.Empty();
        StartCoroutine(DeathRoutine(player));
        TimeManager.instance.SetTimeScale(0, float.MaxValue);
    }
    IEnumerator DeathRoutine(Player player)
    {
        // Waits in real time so the tip still appears while the time scale is 0.
        yield return new WaitForSecondsRealtime(0.5f);
        m_tutoCanvas.Tips.text = "TUTO_DEATH";
        m_tutoCanvas.Appears(false, true);
    }
}
