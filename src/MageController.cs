/*
 * Turns an enemy's pivot to the angle EnemyAI gives and fires an attack animation on a cooldown,
 * while LaunchFireBall spawns the projectile at gunPoint and hands it the damage.
 */
using UnityEngine;

public class MageController : MonoBehaviour
{
    public GameObject projectile;
    public Transform rotationPoint;
    public Transform gunPoint;

    Animator animator;
    Stats stats;

    float nextFire = 1;
    float damage;
    float fireRate;

    EnemyAI ai;
    Timer timer;

    void Start()
    {
        timer = GameObject.FindWithTag("GameController")
            .GetComponent<Timer>();
        stats = GetComponent<Stats>();
        // Damage is fixed at spawn and grows with game time: baseAtk 10 at 100 seconds gives 10 +
        // 30 = 40.
        damage = stats.baseAtk + (timer.GetTime() * 0.3f);
        animator = GetComponentInChildren<Animator>();
        ai = GetComponent<EnemyAI>();
    }

    void Update()
    {
        rotationPoint.rotation = Quaternion.Euler(
            0f,
            0f,
            ai.GetRotZ()
        );

        // nextFire is compared with the shared game timer, so a mage spawned after the first
        // second can attack on its first frame and afterwards waits baseSpd seconds.
        if (timer.GetTime() > nextFire)
        {
            nextFire = timer.GetTime() + stats.baseSpd;
            animator.SetTrigger("attack");
        }
    }

    public void LaunchFireBall()
    {
        GameObject fbGO = Instantiate(
            projectile,
            gunPoint.position,
            gunPoint.rotation
        );
        fbGO.SendMessage("SetDamage", damage);
    }
}
