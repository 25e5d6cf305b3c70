/*
 * An enemy that damages the player on contact, spawning hit particles and despawning itself
 * through Stats, so each runner hits only once.
 */
using UnityEngine;

public class RunnerController : MonoBehaviour
{
    public ParticleSystem hitParticle;

    Stats stats;
    float damage;

    Timer timer;

    void Start()
    {
        timer = GameObject.FindWithTag("GameController")
            .GetComponent<Timer>();
        stats = GetComponent<Stats>();
        // Uses the same time-scaled damage as the mage, fixed at spawn.
        damage = stats.baseAtk + (timer.GetTime() * 0.3f);
    }
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            Instantiate(hitParticle, transform.position, Quaternion.identity);
            other.gameObject.SendMessage("TakeDamage", damage);
            gameObject.SendMessage("Despawn");
        }
    }
}
