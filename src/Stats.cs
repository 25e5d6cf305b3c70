/*
 * Holds hit points and stat multipliers for the player, enemies and bosses, choosing behaviour by
 * the object's tag. Start derives maximum hit points and the gold reward from game time and
 * cleared levels. Update regenerates, refreshes the health bar and, once hit points reach zero,
 * reports the death to GameController by SendMessage and despawns. Other components read baseAtk,
 * baseSpd and the bonus multipliers, and IncreaseStats raises the bonuses while flashing the
 * shared stat text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Stats : MonoBehaviour
{
    public float baseAtk = 10;
    public float baseSpd = 0.4f;
    public float baseMov = 80;
    public float baseHp = 100;

    public float bonusAtk = 1;
    public float bonusSpd = 1;
    public float bonusMov = 1;
    public float bonusHp = 1;

    // Used to increments stats as time goes on
    public float scaleFactor = 1f;

    /// <summary>
    /// Each regeneration tick multiplies hit points by this, so 1 means no regeneration.
    /// </summary>
    [Range(1, 2)]
    public float healthReg = 1;
    public ParticleSystem deathParticles;
    public GameObject goldAwardCoin;
    public int goldAward = 100;

    float currentHitpoints;
    float maxHitpoints;
    float regenerationTimer = 1;

    GameController gameController;
    Slider healthBar;
    TextMeshProUGUI statUpgradeText;
    Timer timer;

    void Start()
    {
        statUpgradeText =
            GameObject.FindWithTag("StatText")
            .GetComponent<TextMeshProUGUI>();
        healthBar = GetComponentInChildren<Slider>();
        gameController = GameObject.FindGameObjectWithTag("GameController")
            .GetComponent<GameController>();
        timer = gameController.GetComponent<Timer>();
        if (gameObject.CompareTag("Enemy"))
        {
            // e.g. baseHp 100, scaleFactor 1, 60 seconds in and 2 levels cleared: 100 + 60 + 2 =
            // 162.
            maxHitpoints = baseHp + (timer.GetTime() * scaleFactor)
                + (gameController.GetLevelsCleared() * scaleFactor);
        }
        else if (gameObject.CompareTag("Player"))
        {
            maxHitpoints = baseHp * bonusHp;
        }
        else if (gameObject.CompareTag("Boss"))
        {
            // The same inputs give a boss (100 + 60) × 3 + 2 = 482.
            maxHitpoints = ((baseHp + timer.GetTime() * scaleFactor) * 3)
                + (gameController.GetLevelsCleared() * scaleFactor);
        }
        // Overwrites the Inspector value once: 100 + 60 × 1 / 3 = 120 gold.
        goldAward = Mathf.RoundToInt(goldAward
            + (timer.GetTime() * scaleFactor / 3));
        // An object with none of the three tags keeps maxHitpoints at 0 and so takes the death
        // branch on its first Update.
        currentHitpoints = maxHitpoints;
    }

    void Update()
    {
        // The player's maximum is recomputed every frame, so a potion's bonusHp counts at once;
        // enemies and bosses keep the time-scaled maximum set in Start.
        if (gameObject.CompareTag("Player"))
            maxHitpoints = baseHp * bonusHp;
        healthBar.maxValue = maxHitpoints;
        // TakeDamage only subtracts, so death is noticed here on the next frame.
        if (currentHitpoints <= 0)
        {
            if (gameObject.CompareTag("Player"))
                gameController.SendMessage("GameOver");
            else
            {
                // Both enemies and bosses pay out gold and count as kills.
                SpawnGoldAward();
                gameController.SendMessage("IncreaseGold", goldAward);
                gameController.SendMessage("IncreaseKillCount");
            }
            if (gameObject.CompareTag("Boss"))
            {
                // A boss also moves the run to a fresh World1 and counts a cleared level.
                gameController.SendMessage("ReloadWorld");
                gameController.IncreaseLevelsCleared();
            }
            Despawn();
        }

        regenerationTimer -= Time.deltaTime;
        if (regenerationTimer <= 0)
        {
            // Regeneration is multiplicative, so it scales with remaining hit points: with
            // healthReg 1.1, 50 becomes 55 after a second, clamped at the maximum.
            currentHitpoints *= healthReg;
            regenerationTimer = 1;
            if (currentHitpoints >= maxHitpoints)
            {
                currentHitpoints = maxHitpoints;
            }
        }
        // The bar shows only while damaged.
        healthBar.gameObject.SetActive(!(currentHitpoints >= maxHitpoints));
        healthBar.value = currentHitpoints;
    }

    public void Despawn()
    {
        // Only a spawned enemy reports to the spawner, whose count holds the enemies it spawned.
        if (gameObject.CompareTag("Enemy"))
            GameObject.FindGameObjectWithTag("EnemySpawner")
                .SendMessage("ReduceEnemiesAlive");
        Instantiate(deathParticles, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    public void SpawnGoldAward()
    {
        GameObject goldAwardText = Instantiate(
            goldAwardCoin,
            transform.position,
            Quaternion.identity
        );
        goldAwardText.GetComponentInChildren<TextMeshProUGUI>()
            .text = string.Format("+{0}", goldAward);
    }

    public void IncreaseStats(int statType)
    {
        // Re-enabling the Animator and restarting the clip from time 0 makes repeated pickups
        // replay it; SelfDestroy.DisableText turns it back off.
        statUpgradeText.GetComponent<Animator>().enabled = true;
        statUpgradeText.GetComponent<Animator>().Play("stat_animation", 0, 0);
        statUpgradeText.enabled = true;
        // The stat name is prefixed below, e.g. "Atk increased by 10%"; a statType outside 0–3
        // shows only this suffix and changes no bonus.
        statUpgradeText.text = " increased by 10%";
        statUpgradeText.GetComponent<AudioSource>().Play();
        switch (statType)
        {
            case (0):
                bonusAtk += 0.2f;
                statUpgradeText.text = "Atk" + statUpgradeText.text;
                break;
            case (1):
                // Lowering bonusSpd shortens the player's attack cooldown.
                bonusSpd -= 0.1f;
                statUpgradeText.text = "Spd" + statUpgradeText.text;
                break;
            case (2):
                bonusMov += 0.15f;
                statUpgradeText.text = "Mov" + statUpgradeText.text;
                break;
            case (3):
                bonusHp += 0.25f;
                statUpgradeText.text = "Hp" + statUpgradeText.text;
                break;
        }
    }

    public void TakeDamage(float damage)
    {
        // Hit points are not clamped here and may go below zero.
        currentHitpoints -= damage;
    }

    public float GetHP()
    {
        return currentHitpoints;
    }

    public float GetMaxHP()
    {
        return maxHitpoints;
    }
}
