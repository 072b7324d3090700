/*
 * Runs the registered callback on the first player collision, then clears it, so later collisions
 * do nothing until a new callback is assigned.
 */
using UnityEngine;
using System;

public class EndPatterTrigger : MonoBehaviour, IJumperCollider
{
    [Header("Callback")]
    public Action OnCollidCallback;

    public void OnCollid(Player player)
    {
        if (this.OnCollidCallback != null)
        {
            this.OnCollidCallback();
            this.OnCollidCallback = null;
        }
    }
}
