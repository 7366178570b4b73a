/*
 * A humanoid enemy whose attack takes a pooled arrow and launches it horizontally in the direction
 * its sprite faces, with damage scaled through the level values; each death is counted by the
 * stats manager.
 */
using UnityEngine;

public class RetardArcher : HumanoidEnemy
{
    [Header("Arrow Prefab")]
    public float shootFrame;
    
    public float arrowSpeed;

    #region Attack

    private void SpawnArrow()
    {
        GameObject arrow;

        Vector3 direction;
        Quaternion rot;
        if (GetComponent<SpriteRenderer>().flipX == true)
        {
            direction = new Vector3(-1, 0, 0);
            rot = Quaternion.Euler(0, 0, 180);
        }
        else
        {
            direction = new Vector3(1, 0, 0);
            rot = Quaternion.Euler(0, 0, 0);
        }

        // The offset is set for a left-facing archer; facing right mirrors it, so x -0.38144
        // becomes 0.38144.
        Vector3 spawnPoint = new Vector3(-0.38144f, -0.172f, 0f);

        if (direction.x == 1)
        {
            spawnPoint.x = -spawnPoint.x;
        }
        arrow = SemiSingleton<ObjectPoolManager>.Instance.ActivateArrow(0);
        // An x scale of -1 flips the arrow sprite for left shots.
        arrow.transform.localScale = new Vector3(direction.x, 1, 1);
        arrow.GetComponent<FireProjectile>().Init(direction, arrowSpeed, levelValues.CalculateDamage(data.attackDamage), transform.position + spawnPoint);
    }
    #endregion Attack

    #region Override 

    protected override void Attack()
    {
        SpawnArrow();
    }

    protected override void OnDie()
    {
        SemiSingleton<StatsManager>.Instance.AddArcherKilled();
    }

    #endregion Override
}
