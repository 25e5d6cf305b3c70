/*
 * Lets the player summon a boss here: entering the trigger shows a prompt, pressing Submit while
 * inside spawns the boss, and leaving hides the prompt.
 */
using TMPro;
using UnityEngine;

public class BossSummoner : MonoBehaviour
{
    public GameObject boss;
    public TextMeshProUGUI summonText;
    private ParticleSystem particles;

    // Start is called before the first frame update
    void Start()
    {
        particles = GetComponentInChildren<ParticleSystem>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            summonText.gameObject.SetActive(true);
        }
    }

	private void OnTriggerStay2D(Collider2D other)
	{
		if (Input.GetButtonDown("Submit") && other.CompareTag("Player"))
        {
            Instantiate(boss, transform.position, Quaternion.identity);
            summonText.gameObject.SetActive(false);
            // With the collider off, trigger callbacks stop, so the boss can be summoned only
            // once.
            GetComponent<Collider2D>().enabled = false;
            particles.gameObject.SetActive(false);
        }
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (other.CompareTag("Player"))
		{
			summonText.gameObject.SetActive(false);
		}
	}
}
