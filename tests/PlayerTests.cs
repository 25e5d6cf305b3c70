/*
 * Tests for the player: movement and aiming, sword throws, jump teleports, the health bar, potions
 * and chests. Most tests drive the game through Program.Step lines such as "25 Horizontal=1
 * mouse=-3,0", which give a count, axis values, pressed buttons and a mouse position. Target
 * records damage sent to a plain object so that a test can prove none arrived.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// TakeDamage is private but is still reached by name through SendMessage. It adds up every
    /// amount received.
    /// </summary>
    class Target : MonoBehaviour
    {
        public float taken;

        void TakeDamage(float damage) => taken += damage;
    }

    static readonly Vector3 right = new(1, 0, 0);

    [Fact]
    public void AxesMoveThePlayerAndTheMouseAims()
    {
        Play.Start();
        Program.Step("25 Horizontal=1 mouse=-3,0");
        var controller = Play.player.GetComponent<PlayerController>();

        // Moving 2.4 over 25 frames is 0.096 per frame. With the mouse at (-3, 0), the weapon
        // point's first child must sit at x 0.9 and the graphic must face -x.
        Assert.Equal(2.4f, Play.player.transform.position.x, 2);
        Assert.True(Play.player.GetComponent<Animator>().GetBool("isWalking"));
        Assert.Equal(0.9f, controller.rotationPoint.GetChild(0).position.x, 2);
        Assert.Equal(-1, (controller.playerGFX.rotation * right).x, 3);
    }

    [Fact]
    public void Fire1SendsASwordThatHurtsWhatItHits()
    {
        Play.Start();
        var mage = Play.Spawn(Play.mage, 3.5f, 0).GetComponent<Stats>();
        // The second Fire1 comes while the first sword is still out, and the test expects it to
        // add no second sword.
        Program.Step("1 Fire1 mouse=3.5,0");
        Program.Step("1 Fire1");
        Assert.Single(Play.All("Sword"));
        Play.Seconds(0.3f);

        Assert.Equal(mage.GetMaxHP() - 20, mage.GetHP(), 3);
        Assert.Empty(Play.All("Sword"));
        Assert.NotEmpty(Play.All("Hit effect"));
    }

    [Fact]
    public void SwordsDoNotHurtWalls()
    {
        Play.Start();
        // A tagged Wall with a box and a Target in the sword's path. taken staying 0 shows that no
        // TakeDamage reached it, while the sword still disappears.
        var wall = new GameObject("Wall") { tag = "Wall" };
        wall.transform.position = new Vector3(3, 0, 0);
        wall.AddComponent<BoxCollider2D>();
        var target = wall.AddComponent<Target>();
        Program.Step("1 Fire1 mouse=3,0");
        Play.Seconds(0.5f);

        Assert.Equal(0, target.taken);
        Assert.Empty(Play.All("Sword"));
    }

    [Fact]
    public void JumpTeleportsOverTheFloorOnceTheAnimationAllows()
    {
        Play.Start();
        Program.Step("1 Jump mouse=3,2");
        Assert.Equal(new Vector3(3, 2, 0), Play.player.transform.position);
        // A second jump at once is refused. After 0.5 s, (-4, 2) is still refused while (-3, 2) is
        // taken, so the target point must also be acceptable, not only the wait over.
        Program.Step("1 Jump mouse=-3,2");
        Assert.Equal(3, Play.player.transform.position.x);

        Play.Seconds(0.5f);
        Program.Step("1 Jump mouse=-4,2");
        Assert.Equal(3, Play.player.transform.position.x);
        Program.Step("1 Jump mouse=-3,2");
        Assert.Equal(-3, Play.player.transform.position.x);
    }

    [Fact]
    public void DamageShowsTheHealthBarAndRegenerates()
    {
        Play.Start();
        var bar = Play.player.GetComponentInChildren<Slider>();
        Assert.False(bar.gameObject.activeSelf);
        // 40 damage leaves 60 out of 100. One second later the text reads 63, so 3 points come
        // back in that second.
        Play.player.SendMessage("TakeDamage", 40f);
        Program.Step("1");
        var text = bar.GetComponentInChildren<TextMeshProUGUI>();

        Assert.True(bar.gameObject.activeSelf);
        Assert.Equal(100, bar.maxValue);
        Assert.Equal("60", text.text);
        Play.Seconds(1);
        Assert.Equal("63", text.text);
    }

    [Fact]
    public void EachPotionRaisesItsStat()
    {
        Play.Start();
        var stats = Play.player.GetComponent<Stats>();
        var text = Play.Get<TextMeshProUGUI>("StatText");
        string[] names = { "Atk", "Spd", "Mov", "Hp" };
        for (int i = 0; i < 4; i++)
        {
            // The int sent selects the stat: 0 Atk, 1 Spd, 2 Mov, 3 Hp. Each call must update the
            // text at once, before any frame runs.
            Play.player.SendMessage("IncreaseStats", i);
            Assert.Equal(names[i] + " increased by 10%", text.text);
        }
        Program.Step("1");

        Assert.Equal(new[] { 1.2f, 0.9f, 1.15f, 1.25f }, new[] { stats.bonusAtk, stats.bonusSpd, stats.bonusMov, stats.bonusHp });
        // A 100 point base times bonusHp 1.25 gives the 125 maximum.
        Assert.Equal(125, stats.GetMaxHP());
    }

    [Fact]
    public void ChestSellsAPotionForMoreGoldThanItsCost()
    {
        Play.Start();
        var chest = Play.Named("Chest").GetComponent<ChestController>();
        // 101 gold buys the 100 gp potion and leaves 1. The potion and the stat text must show at
        // once and be gone 1.6 s later.
        Play.game.IncreaseGold(101);
        Play.MoveTo(6, -3.2f);
        Program.Step("1");
        Assert.True(chest.costText.gameObject.activeSelf);
        Assert.Equal("100 gp", chest.costText.text);
        Program.Step("1 Submit");

        Assert.Equal(1, Play.game.GetGold());
        Assert.True(chest.potion.gameObject.activeSelf);
        Assert.True(Play.Get<TextMeshProUGUI>("StatText").enabled);
        Play.Seconds(1.6f);
        Assert.False(chest.potion.gameObject.activeSelf);
        Assert.False(Play.Get<TextMeshProUGUI>("StatText").enabled);
    }

    [Fact]
    public void ChestRefusesGoldEqualToItsCost()
    {
        Play.Start();
        // Gold exactly equal to the cost is refused: the gold stays 100 and no Potion appears.
        Play.game.IncreaseGold(100);
        Play.MoveTo(6, -3.2f);
        Program.Step("1");
        Program.Step("1 Submit");

        Assert.Equal(100, Play.game.GetGold());
        Assert.Empty(Play.All("Potion"));
    }

    [Fact]
    public void AboutHalfTheChestsVanish()
    {
        Play.Start();
        var chests = Enumerable.Range(0, 100).Select(i => Play.Spawn(Play.Named("Chest"), 6, -4)).ToList();
        Program.Step("1");

        // If each chest vanishes with even odds, 100 chests have a standard deviation of 5. So 30
        // to 70 is four deviations either side of 50, which keeps a chance failure rare.
        Assert.InRange(chests.Count(c => c != null), 30, 70);
    }
}
