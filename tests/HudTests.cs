using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HudTests
{
    static TextMeshProUGUI Text() => new GameObject("Text").AddComponent<TextMeshProUGUI>();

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
}
