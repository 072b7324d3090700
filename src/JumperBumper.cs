using UnityEngine;

//A planet the player lands on and waits, then gets bumped away by a tap with its own jump force
public class JumperBumper : Planet
{
    [Header("Bumper")]
    public float JumpForce = 40f;
    public Animator BumpAnimator;

    public override void OnCollid(Player player)
    {
        base.OnCollid(player);
        player.WaitBumper();
    }

    public void Bump(Player player)
    {
        BumpAnimator.SetTrigger("Bump");
    }
}
