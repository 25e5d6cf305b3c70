/*
 * Game-level tests: the HUD clock and gold, sword upgrades, a boss kill loading a new world, game
 * over and restart, and the background scene loaded beside the main one. Parallel test runs are
 * switched off for the assembly because Engine.objects, the SceneManager lists and
 * Physics2D.contacts are static and shared by every test.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// A bare text component on its own object, enough for the controller to write into.
    /// </summary>
    static TextMeshProUGUI Text() => new GameObject("Text").AddComponent<TextMeshProUGUI>();

    /// <summary>
    /// Builds a minimal game by hand instead of through Play.Start: a World1 builder that makes
    /// only a tagged Floor, a tagged Player, and a GameController with a Timer and three texts.
    /// After 110 frames the test expects the clock and gold on the HUD, and World1 as the active
    /// scene, loaded by the controller itself.
    /// </summary>
    [Fact]
    public void ClockAndGoldShowOnTheHud()
    {
        Engine.Reset();
        SceneManager.builders["World1"] = () => new GameObject("Floor") { tag = "Floor" }.AddComponent<Tilemap>();
        new GameObject("Player") { tag = "Player" };
        var controller = new GameObject("GameController") { tag = "GameController" };
        controller.AddComponent<Timer>();
        var game = controller.AddComponent<GameController>();
        (game.timeText, game.goldText, game.upgradeText) = (Text(), Text(), Text());
        game.upgradeCosts = new[] { 100 };

        Engine.Run(110);

        Assert.Equal("00:02", game.timeText.text);
        Assert.Equal("0 gp", game.goldText.text);
        Assert.Equal("World1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Submit2BuysTheSwordUpgradeWhileThePromptShows()
    {
        Play.Start();
        // 150 gold is exactly what the first sword upgrade costs in the prompt. After buying, gold
        // should be 0, the prompt hidden, and a thrown Sword should carry the upgraded sprite and
        // a 1.3 tall box.
        Play.game.IncreaseGold(150);
        Program.Step("1");
        Assert.True(Play.game.upgradeText.gameObject.activeSelf);
        Assert.Equal("Upgrade sword\nCost: 150 gp", Play.game.upgradeText.text);

        Program.Step("1 Submit2");
        Program.Step("1 Fire1 mouse=3,0");

        Assert.Equal(1, Play.game.currentUpgrade);
        Assert.Equal(0, Play.game.GetGold());
        Assert.False(Play.game.upgradeText.gameObject.activeSelf);
        var sword = Play.Named("Sword");
        Assert.Equal("sword 1", sword.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(1.3f, sword.GetComponent<BoxCollider2D>().size.y);
    }

    [Fact]
    public void UpgradePromptHidesWhileGoldIsShortAndAfterTheLastUpgrade()
    {
        Play.Start();
        // 149 is one short of the 150 cost, so both the prompt and Submit2 must do nothing.
        Play.game.IncreaseGold(149);
        Program.Step("1 Submit2");
        Assert.False(Play.game.upgradeText.gameObject.activeSelf);
        Assert.Equal(0, Play.game.currentUpgrade);

        Play.game.IncreaseGold(10000);
        // Setting currentUpgrade to 3 by hand puts the game past its last upgrade. Even with ample
        // gold, the prompt stays hidden and the value stays 3.
        Play.game.currentUpgrade = 3;
        Program.Step("1 Submit2");
        Assert.False(Play.game.upgradeText.gameObject.activeSelf);
        Assert.Equal(3, Play.game.currentUpgrade);
    }

    [Fact]
    public void BossDeathPaysAndLoadsANewWorld()
    {
        Play.Start();
        Play.Calm();
        // The old Floor is kept so the test can show it was destroyed while a new one exists. That
        // is how it tells that World1 was reloaded, not just left in place.
        var floor = GameObject.FindWithTag("Floor");
        var boss = Play.Spawn(Play.boss, 5, 0);
        Play.MoveTo(3, 3);
        Program.Step("1");
        boss.SendMessage("TakeDamage", 10000f);
        Program.Step("3");

        Assert.Equal(100, Play.game.GetGold());
        Assert.Equal(1, Play.game.GetLevelsCleared());
        Assert.True(floor == null);
        Assert.NotNull(GameObject.FindWithTag("Floor"));
        Assert.Equal("World1", SceneManager.GetActiveScene().name);
        Assert.Equal(Vector3.zero, Play.player.transform.position);
    }

    [Fact]
    public void PlayersDeathEndsTheRun()
    {
        Play.Start();
        Play.Calm();
        Play.Seconds(2);
        // A mage is killed first so the end screen has a kill to report. Once the player dies,
        // World1 must be unloaded, which GetSceneByName shows as null. The timer must stop: its
        // value is read and then compared again a second later.
        var mage = Play.Spawn(Play.mage, 5, 0);
        Program.Step("1");
        mage.SendMessage("TakeDamage", 1000f);
        Program.Step("1");
        Play.player.SendMessage("TakeDamage", 1000f);
        Play.Seconds(1);

        Assert.True(Play.game.gameOverScreen.activeSelf);
        Assert.Equal("Time 00:02", Play.game.endTimeText.text);
        Assert.Equal("Gold 101 gp", Play.game.endGoldText.text);
        Assert.Equal("Kills 1", Play.game.endKillCount.text);
        Assert.Equal("Levels cleared 0", Play.game.endLevelsClearedText.text);
        Assert.Null(SceneManager.GetSceneByName("World1"));
        var time = Play.Get<Timer>("GameController").GetTime();
        Play.Seconds(1);
        Assert.Equal(time, Play.Get<Timer>("GameController").GetTime());
    }

    [Fact]
    public void Submit2OnTheGameOverScreenStartsAFreshRun()
    {
        Play.Start();
        Play.Calm();
        // The 50 gold makes the reset visible. After Submit2 on the end screen, the gold must read
        // 0 again, the clock 00:00, and World1 must be loaded again.
        Play.game.IncreaseGold(50);
        Play.player.SendMessage("TakeDamage", 1000f);
        Play.Seconds(1);
        Program.Step("1 Submit2");
        Play.Seconds(0.1f);

        Assert.False(Play.game.gameOverScreen.activeSelf);
        Assert.Equal("0 gp", Play.game.goldText.text);
        Assert.Equal("00:00", Play.game.timeText.text);
        Assert.NotNull(Play.player);
        Assert.NotNull(SceneManager.GetSceneByName("World1"));
    }

    [Fact]
    public void BackgroundSceneLoadsBesideTheMainScene()
    {
        Play.Start();
        Assert.NotNull(SceneManager.GetSceneByName("MainScene"));
        Assert.NotNull(SceneManager.GetSceneByName("BackgroundScene"));
        Assert.NotNull(Play.Named("Backdrop"));
    }
}
