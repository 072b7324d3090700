using UnityEngine;

public class JumperShield : MonoBehaviour
{
    [HideInInspector]
    public float BurstRadius;

    // Seconds per unit of distance before a monster caught in an Eclator burst is hit.
    public float ChainDelay = 0.05f;

    public void LoadCharac(Player player, LevelState state)
    {
        BurstRadius = player.Charac.GetCurrentShieldLevel();
        gameObject.SetActive(false);
    }

    public void FirstJump(Player player)
    {
        if (player.Charac.CurrenShield <= 0)
        {
            return;
        }

        player.Charac.AddShield(-1);
        gameObject.SetActive(true);
    }

    public bool OnConsume(Player player)
    {
        if (!gameObject.activeSelf)
        {
            return false;
        }

        gameObject.SetActive(false);
        return true;
    }

    // Monsters around the exploded one blow up too; under the Eclator they chain through the player.
    public void OnMonsterExplode(Player player, BaseEnemy monster, float radius)
    {
        foreach (BaseEnemy enemy in FindObjectsOfType<BaseEnemy>())
        {
            float distance = (enemy.transform.position - monster.transform.position).magnitude;
            if (enemy == monster || distance > radius)
            {
                continue;
            }

            if (player.GetPowerType() == PowerUpType.Eclator)
            {
                enemy.OnCollid(player, distance * ChainDelay);
            }
            else
            {
                enemy.Explode();
            }
        }
    }
}
