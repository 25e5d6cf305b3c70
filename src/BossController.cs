/*
 * Runs a boss that aims its gun pivot at the angle EnemyAI computes and attacks on a timer. Each
 * cycle sets the attack1 animator flag and halts the AI, and a coroutine clears both after
 * attackDuration. Projectiles come from LaunchFireBall, which AnimationTriggerReciever can reach
 * by message. Below half health the boss enrages once, speeding its animation, showing particles
 * and doubling attack length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossController : MonoBehaviour
{
    public GameObject projectile;
    public Transform rotationPoint;
    public Transform gunPoint;
    public GameObject particles;

    private Animator animator;
    private Stats stats;
    private float damage;
    private EnemyAI ai;

    private float attackCycleTime = 2;
    public float attackDuration = 4;
    private bool animationDone = true;
    private bool enraged;

    private Timer timer;

    // Start is called before the first frame update
    void Start()
    {
        timer = GameObject.FindWithTag("GameController").GetComponent<Timer>();
        stats = GetComponent<Stats>();
        // Damage is fixed at spawn and grows one point per unit of timer time, e.g. baseAtk 10 at
        // time 30 gives 40.
        damage = stats.baseAtk + timer.GetTime() * 1;
        ai = GetComponent<EnemyAI>();
        animator = GetComponentInChildren<Animator>();
        // The first attack waits baseSpd past the spawn time.
        attackCycleTime = timer.GetTime() + stats.baseSpd;
    }

    // Update is called once per frame
    void Update()
    {
        rotationPoint.rotation = Quaternion.Euler(0, 0, ai.GetRotZ());
        // The enraged flag keeps this from repeating, so attackDuration doubles only once.
        if (!enraged && stats.GetHP() < stats.GetMaxHP()/2)
        {
            enraged = true;
            animator.speed = 1.5f;
            particles.SetActive(true);
            stats.healthReg = 1.1f;
            attackDuration *= 2;
        }
        // animationDone blocks a new cycle until the previous attack's coroutine has finished.
        if (timer.GetTime() > attackCycleTime && animationDone)
        {
            attackCycleTime = timer.GetTime() + stats.baseSpd;
            animator.SetBool("attack1", true);
            animationDone = false;
            ai.stop = true;
            StartCoroutine(LoopAnimation(attackDuration));
        }
    }

    public IEnumerator LoopAnimation(float animationTime)
    {
        yield return new WaitForSeconds(animationTime);
        animator.SetBool("attack1", false);
        animationDone = true;
        ai.stop = false;
    }

    public void LaunchFireBall()
    {
        var bullet = Instantiate(projectile, gunPoint.position, gunPoint.rotation);
        // Damage is handed over by message, so the projectile needs a SetDamage receiver such as
        // BulletController's.
        bullet.SendMessage("SetDamage", damage);
    }
}
