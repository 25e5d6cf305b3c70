/*
 * Helpers that start the whole game for a test and find the objects a player would see, most by
 * tag or name among active objects. Properties such as player, game and spawner look their object
 * up again on every read, so they keep working after a restart or a new world replaces the
 * objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// Starts the example's game as the start does, and finds what a player would look at.
static class Play
{
    /// <summary>
    /// LoadScene only queues the load; it runs when SceneManager.Flush drains the queue. Some
    /// frames must therefore run before any scene object exists.
    /// </summary>
    public static void Start()
    {
        Engine.Reset();
        Program.Register();
        SceneManager.LoadScene("MainScene");
        Engine.Run(3);
    }

    /// <summary>
    /// Rounds to the nearest whole frame. For example, with a deltaTime of 0.02, 0.3 s becomes 15
    /// frames, and anything under half a frame runs no frame at all.
    /// </summary>
    public static void Seconds(float seconds) => Engine.Run(Mathf.RoundToInt(seconds / Time.deltaTime));
    public static T Get<T>(string tag) => GameObject.FindWithTag(tag).GetComponent<T>();
    public static List<GameObject> All(string name) => Engine.objects.FindAll(o => o.name == name && o.activeInHierarchy);
    /// <summary>
    /// Gives the first active object with that name, or null when there is none.
    /// </summary>
    public static GameObject Named(string name) => All(name).Find(o => true);
    public static List<GameObject> Tagged(string tag) => Engine.objects.FindAll(o => o.tag == tag && o.activeInHierarchy);
    public static GameObject player => GameObject.FindWithTag("Player");
    public static GameController game => Get<GameController>("GameController");
    public static EnemySpawner spawner => Get<EnemySpawner>("EnemySpawner");
    /// <summary>
    /// Both depend on the order of the spawner's enemies array. After a test replaces it with a
    /// one-element array, runner returns that element and mage indexes out of range.
    /// </summary>
    public static GameObject runner => spawner.enemies[0];
    public static GameObject mage => spawner.enemies[1];
    public static GameObject boss => Named("Boss summoner").GetComponent<BossSummoner>().boss;

    /// <summary>
    /// Places the copy at z = 0 with no rotation, on the plane the tests move the player in.
    /// </summary>
    public static GameObject Spawn(GameObject prefab, float x, float y) =>
        Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);

    public static void MoveTo(float x, float y) => player.transform.position = new Vector3(x, y, 0);

    // No waves, so that only the enemies a test spawns are about.
    public static void Calm() => spawner.enabled = false;
}
