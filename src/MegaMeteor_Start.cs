/*
 * Collision trigger for the mega meteor. With Start set, it stops oxygen use, changes the trail
 * and enters the encounter. Otherwise it brings the player near with the meteor's camera offset
 * and initializes the meteor.
 */
using FMODUnity;
using UnityEngine;

public class MegaMeteor_Start : MonoBehaviour, IJumperCollider
{
    public MegaMeteor Meteor;
    public bool Start = true;

    public void OnCollid(Player player)
    {
        if(Start)
        {
            player.Bottle.ConsumeOxygen = false;
            player.PlayerTrail.ChangeTrailStat(3);

            player.EnterMegaMeteor(Meteor);
        }
        else
        {
            player.NearMegaMeteor(Meteor, Meteor.CameraOffset);

            Meteor.Initialize(player);
        }
    }
}
