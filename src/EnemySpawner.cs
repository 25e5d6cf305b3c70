/*
 * Follows the player and, every spawnRate seconds while fewer than maxAmount enemies are counted
 * alive, spawns spawnAmount random enemies on Floor colliders within spawnRadius. Each spawned
 * enemy gets a Despawn message after despawnTime seconds if it still exists. The alive count drops
 * only when ReduceEnemiesAlive is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public GameObject[] enemies;
    public float spawnRadius = 5;
    public float spawnRate = 3;
    private float spawnTimeLeft = 5;
    public int spawnAmount = 2;
    public int maxAmount = 10;
    public int despawnTime = 120;
    private Transform player;
    private int enemiesAlive;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindWithTag("Player").GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.position = player.transform.position;
        spawnTimeLeft -= Time.deltaTime;
        // The cap is checked once per wave, so a wave can pass it, e.g. 9 alive plus 2 gives 11.
        if (spawnTimeLeft <= 0 && (enemiesAlive < maxAmount))
        {
            for(int i = 0; i < spawnAmount; i++)
            {
                SpawnEnemy();
            }
            spawnTimeLeft = spawnRate;
        }
    }

    void SpawnEnemy()
    {
        Vector2 randomPosition = Random.insideUnitCircle * spawnRadius + (Vector2)transform.position;
        // A zero-length raycast returns the collider under the point.
        RaycastHit2D hit = Physics2D.Raycast(randomPosition, Vector2.zero); 
        if (hit.collider != null && hit.collider.CompareTag("Floor"))
        {
            int enemyIndex = Random.Range(0, enemies.Length);
            GameObject go = Instantiate(enemies[enemyIndex], hit.point, Quaternion.identity);
            enemiesAlive++;
            StartCoroutine(Kill(go, despawnTime));
        }
        else
        {
            // Tries again with a new random point until one lands on Floor.
            SpawnEnemy();
        }
    }

    IEnumerator Kill(GameObject ob, float waitTime) {
        yield return new WaitForSeconds(waitTime);
        // Destroyed objects compare equal to null, so enemies already gone are skipped.
        if (ob != null)
        {
            ob.SendMessage("Despawn");
        }
    }

    public void ReduceEnemiesAlive()
    {
        enemiesAlive--;
    }
}
