/*
 * Moves a projectile along its negative local up axis and, on any collision, damages non-wall
 * objects by message, spawns a hit effect and destroys itself.
 */
using UnityEngine;

public class BulletController : MonoBehaviour
{
    private float damage = 10;
    public float thrust = 7;
    private Rigidbody2D rb;
    public ParticleSystem hitParticle;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    public void SetDamage(float damage) {
        this.damage = damage;
    }

	private void OnCollisionEnter2D(Collision2D other)
	{
		
		if (!other.gameObject.CompareTag("Wall"))
		{
			other.gameObject.SendMessage("TakeDamage", damage);
		}
		Instantiate(hitParticle, transform.position, Quaternion.identity);
		Destroy(rb.gameObject);
	}

	void FixedUpdate() {
	    // Velocity is reset each physics step, so collisions and forces cannot bend its course.
	    rb.velocity = transform.up * -thrust;
	}
}
