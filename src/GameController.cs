/*
 * Tracks the run's gold, kills, cleared levels and sword upgrade level, draws the live time and
 * gold labels, and sells upgrades on Submit2. On start it loads the World1 scene additively, and
 * later swaps it out through UnloadWorld and LoadWorld, which also reset the player. Stats reports
 * deaths to it by SendMessage into GameOver, IncreaseGold, IncreaseKillCount and ReloadWorld, and
 * GameOver freezes the results onto the end screen.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    // Text in game
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI goldText;
    public TextMeshProUGUI upgradeText;

    // Game over screen
    public GameObject gameOverScreen;
    public TextMeshProUGUI endTimeText;
    public TextMeshProUGUI endGoldText;
    public TextMeshProUGUI endKillCount;
    public TextMeshProUGUI endLevelsClearedText;

    /// <summary>
    /// upgradeCosts[i] is the price of going from upgrade i to i+1; once currentUpgrade reaches its
    /// length, no more upgrades are offered.
    /// </summary>
    public int[] upgradeCosts;
    public int currentUpgrade;

    int gold;
    int maxGold;
    int killCount;
    int levelsCleared;

    float finalTime;

    Transform player;
    Timer timer;

    bool isGameOver = false;

    void Start()
    {
        player = GameObject.FindWithTag("Player")
            .GetComponent<Transform>();
        timer = GetComponent<Timer>();
        StartCoroutine(LoadWorld());
    }

    void Update()
    {
        if (isGameOver)
            return;
        // e.g. 125 seconds formats as "02:05".
        timeText.SetText($"{System.TimeSpan.FromSeconds(timer.GetTime()):mm':'ss}");
        goldText.SetText($"{gold} gp");

        // Hidden every frame and shown below only while the next upgrade is affordable, so the
        // prompt disappears on the frame gold drops below the cost.
        upgradeText.gameObject.SetActive(false);
        if (currentUpgrade < upgradeCosts.Length)
        {
            upgradeText.SetText(string.Format(
                "Upgrade sword\nCost: {0} gp",
                upgradeCosts[currentUpgrade]
            ));
            // e.g. costs {100, 250}, currentUpgrade 0, gold 120: the prompt shows, Submit2 leaves
            // gold 20 and currentUpgrade 1, and the 250 prompt then stays hidden.
            if (gold >= upgradeCosts[currentUpgrade])
            {
                upgradeText.gameObject.SetActive(true);
                if (Input.GetButtonDown("Submit2"))
                {
                    gold -= upgradeCosts[currentUpgrade];
                    currentUpgrade++;
                }
            }
        }
    }

    public void GameOver()
    {
        Debug.Log("Game over!");
        isGameOver = true;
        // Read before StopTimer so the end screen shows the same time the timer freezes at.
        finalTime = timer.GetTime();
        timer.StopTimer();
        // Each end label appends its value to the text already set in the scene, so that text acts
        // as the prefix.
        endGoldText.SetText(endGoldText.text + gold + " gp");
        endKillCount.SetText(endKillCount.text + killCount);
        endTimeText.SetText(
            endTimeText.text + $"{System.TimeSpan.FromSeconds(finalTime):mm':'ss}"
        );
        endLevelsClearedText.SetText(endLevelsClearedText.text + levelsCleared);
        StartCoroutine(UnloadWorld());
        gameOverScreen.SetActive(true);
    }

    public void ReloadWorld()
    {
        StartCoroutine(UnloadWorld(true));
    }

    private IEnumerator UnloadWorld(bool shouldLoad = false)
    {
        Debug.Log("Unloading world...");
        AsyncOperation asyncLoad = SceneManager.UnloadSceneAsync(
            SceneManager.GetActiveScene()
        );
        while (!asyncLoad.isDone)
        {
            // With shouldLoad, each pass of the wait yields on a started LoadWorld coroutine
            // rather than a single frame.
            yield return shouldLoad ? StartCoroutine(LoadWorld()) : null;
        }
    }

    private IEnumerator LoadWorld()
    {
        Debug.Log("Loading world...");
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(
            "World1",
            LoadSceneMode.Additive
        );

        while (!asyncLoad.isDone)
        {
            yield return null;
        }

        // Making World1 active lets a later UnloadWorld find it through GetActiveScene.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("World1"));

        player.transform.position = Vector3.zero;
        // PlayerController answers GetNewFloor by looking up the Floor tilemap of the freshly
        // loaded scene.
        player.SendMessage("GetNewFloor");
    }

    public void RestartGame()
    {
        // A non-additive load replaces every open scene, this controller included, so all counters
        // start over.
        SceneManager.LoadScene("MainScene");
    }

    public void IncreaseLevelsCleared()
    {
        levelsCleared++;
    }

    public void IncreaseKillCount()
    {
        killCount++;
    }

    public void IncreaseGold(int amount)
    {
        gold += amount;
        maxGold += amount;
    }

    public void DecreaseGold(int amount)
    {
        gold -= amount;
    }

    public int GetGold()
    {
        return gold;
    }

    public int GetLevelsCleared()
    {
        return levelsCleared;
    }
}
