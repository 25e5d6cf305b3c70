/*
 * Tests for enemy waves, pathing, ranged and melee attacks, kill rewards, the boss summoner and
 * the boss. Each test starts the full game through Play.Start and advances it by seconds or by
 * Program.Step input lines. Most tests call Play.Calm so that only the enemies they spawn
 * themselves are about.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    static readonly Vector3 right = new(1, 0, 0);

    /// <summary>
    /// Timeline this test expects. There are no enemies at 4.9 s, and a wave of two within 5 units
    /// of the origin at 5.1 s. At 8.1 s a second wave makes four. By 9.2 s the first wave, about 4
    /// s old, has despawned and two remain.
    /// </summary>
    [Fact]
    public void WavesComeOnTheFloorNearThePlayerAndDespawn()
    {
        Play.Start();
        Play.spawner.enemies = new[] { Play.mage };
        Play.spawner.despawnTime = 4;
        Play.Seconds(4.9f);
        Assert.Empty(Play.Tagged("Enemy"));

        Play.Seconds(0.2f);
        var wave = Play.Tagged("Enemy");
        Assert.Equal(2, wave.Count);
        Assert.All(wave, e => Assert.InRange(e.transform.position.magnitude, 0, 5));
        Play.Seconds(3);
        Assert.Equal(4, Play.Tagged("Enemy").Count);
        Play.Seconds(1.1f);
        Assert.Equal(2, Play.Tagged("Enemy").Count);
    }

    /// <summary>
    /// A cap of 3 with waves of two still reaches four, because the cap is checked before a wave
    /// and not per enemy. The count then holds at four. After two kills, two remain below the cap,
    /// so the next wave brings it back to four within 0.1 s.
    /// </summary>
    [Fact]
    public void SpawnerChecksItsCapOncePerWaveAndKillsFreePlaces()
    {
        Play.Start();
        Play.spawner.enemies = new[] { Play.mage };
        (Play.spawner.maxAmount, Play.spawner.spawnRate) = (3, 1);
        Play.Seconds(6.1f);
        Assert.Equal(4, Play.Tagged("Enemy").Count);
        Play.Seconds(1);
        Assert.Equal(4, Play.Tagged("Enemy").Count);

        Play.Tagged("Enemy")[0].SendMessage("TakeDamage", 1000f);
        Play.Tagged("Enemy")[1].SendMessage("TakeDamage", 1000f);
        Play.Seconds(0.1f);
        Assert.Equal(4, Play.Tagged("Enemy").Count);
    }

    [Fact]
    public void DespawnOfAnEnemyAlreadyGoneDoesNothing()
    {
        // Console.Error is swapped for a StringWriter so that anything the game writes there while
        // despawning can be checked. It is put back before the assert.
        var errors = new System.IO.StringWriter();
        var stderr = System.Console.Error;
        System.Console.SetError(errors);
        Play.Start();
        Play.spawner.enemies = new[] { Play.mage };
        Play.spawner.despawnTime = 1;
        // With despawnTime 1, the wave that comes at about 5 s is killed at once. The despawn
        // timers then run out during the next second on enemies that are already gone.
        Play.Seconds(5.1f);
        Play.Tagged("Enemy").ForEach(e => e.SendMessage("TakeDamage", 1000f));
        Play.Seconds(1);
        System.Console.SetError(stderr);

        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void EnemiesChaseAlongPathsRoundWalls()
    {
        Play.Start();
        Play.Calm();
        Play.MoveTo(-6, 0);
        var runner = Play.Spawn(Play.runner, -2, 0);
        var heights = new List<float>();
        // Records the runner's height every frame until it is gone, with 10 s as a bound so the
        // loop always ends. The player and the runner both start at y = 0, so a straight run would
        // keep y near 0. A height beyond 2.5 means it went round something.
        while (runner != null && Time.time < 10)
        {
            heights.Add(runner.transform.position.y);
            Engine.Run(1);
        }

        Assert.True(runner == null);
        Assert.Contains(heights, y => System.MathF.Abs(y) > 2.5f);
    }

    [Fact]
    public void EnemiesKeepTheirDistanceFaceThePlayerAndIgnoreItOutOfRange()
    {
        Play.Start();
        Play.Calm();
        var near = Play.Spawn(Play.mage, 6, 0);
        var far = Play.Spawn(Play.mage, -9, 6);
        Play.Seconds(4);

        // The near mage ends between x = 2.9 and 3 instead of running on, and its graphic faces
        // -x. The far mage at (-9, 6) has not moved at all.
        Assert.InRange(near.transform.position.x, 2.9f, 3);
        Assert.Equal(-1, (near.GetComponent<EnemyAI>().enemyGFX.rotation * right).x, 3);
        Assert.Equal(new Vector3(-9, 6, 0), far.transform.position);
    }

    /// <summary>
    /// The runner first heads for the player at (8, 0). The player then moves to (11.3, 0), and the
    /// test expects the runner to keep moving on its old path, past x = 6.5, rather than stall.
    /// </summary>
    [Fact]
    public void FailedPathLeavesThePreviousPathInUse()
    {
        Play.Start();
        Play.Calm();
        Play.MoveTo(8, 0);
        var runner = Play.Spawn(Play.runner, 4, 0);
        Play.Seconds(1.1f);
        Play.MoveTo(11.3f, 0);
        Play.Seconds(1.5f);

        Assert.True(runner.transform.position.x > 6.5f);
    }

    [Fact]
    public void MagesFireFromTheAttackAnimationEveryBaseSpd()
    {
        Play.Start();
        Play.Calm();
        var player = Play.player.GetComponent<Stats>();
        player.healthReg = 1;
        Play.Seconds(10);
        // Expected damage per shot is computed from the timer as the test runs. For example, a
        // timer reading of 10 gives 10 + 3 = 13, so HP should be 87 after the first shot and 74
        // after the second.
        float damage = 10 + Play.Get<Timer>("GameController").GetTime() * 0.3f;
        Play.Spawn(Play.mage, 4, 0);
        Play.Seconds(1);
        Assert.Equal(100 - damage, player.GetHP(), 1);
        Play.Seconds(2);
        Assert.Equal(100 - 2 * damage, player.GetHP(), 1);
    }

    [Fact]
    public void RunnerHitsThePlayerAndDespawns()
    {
        Play.Start();
        Play.Calm();
        var player = Play.player.GetComponent<Stats>();
        player.healthReg = 1;
        // The runner starts 2.5 units out. The test expects exactly one 10 point hit, no leftover
        // runner, and no gold, since it left by hitting rather than being killed.
        var runner = Play.Spawn(Play.runner, 2.5f, 0);
        Play.Seconds(2.5f);

        Assert.True(runner == null);
        Assert.Equal(90, player.GetHP(), 0);
        Assert.Equal(0, Play.game.GetGold());
    }

    [Fact]
    public void KilledEnemyPaysGoldWithACoinAndLeavesADeathEffect()
    {
        Play.Start();
        var mage = Play.Spawn(Play.mage, 4, 0);
        // Single frames around the kill let the gold text and the "+100" award be read right after
        // the kill. The later second shows the coin is gone from the active objects.
        Program.Step("1");
        mage.SendMessage("TakeDamage", 1000f);
        Program.Step("2");

        Assert.Equal("100 gp", Play.game.goldText.text);
        Assert.Equal("+100", Play.Named("Gold award").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.NotEmpty(Play.All("Death effect"));
        Play.Seconds(1);
        Assert.Empty(Play.All("Gold coin"));
    }

    [Fact]
    public void EnemyKeepsItsTimeScaledMaximumHealth()
    {
        Play.Start();
        Play.Calm();
        // The mage is spawned only after 2 s and is then left alone for 3 s. Its maximum, 42 to
        // the nearest whole point, must not keep growing with time, and it must still be at full
        // health.
        Play.Seconds(2);
        var mage = Play.Spawn(Play.mage, -8, -5).GetComponent<Stats>();
        Play.Seconds(3);

        Assert.Equal(42, mage.GetMaxHP(), 0);
        Assert.Equal(mage.GetMaxHP(), mage.GetHP());
    }

    [Fact]
    public void SummonerPromptsAndSummonsTheBossOnce()
    {
        Play.Start();
        var summoner = Play.Named("Boss summoner").GetComponent<BossSummoner>();
        // (-7, 4) is where the prompt appears. Going back to the origin hides it again, and two
        // Submits in a row must still yield exactly one Boss.
        Play.MoveTo(-7, 4);
        Program.Step("1");
        Assert.True(summoner.summonText.gameObject.activeSelf);
        Play.MoveTo(0, 0);
        Program.Step("1");
        Assert.False(summoner.summonText.gameObject.activeSelf);

        Play.MoveTo(-7, 4);
        Program.Step("1");
        Program.Step("1 Submit");
        Program.Step("1 Submit");
        Assert.Single(Play.Tagged("Boss"));
        Assert.False(summoner.summonText.gameObject.activeSelf);
        Assert.Empty(Play.All("Summon glow"));
    }

    [Fact]
    public void BossAttacksStandingStillAndEnragesOnceBelowHalfHealth()
    {
        Play.Start();
        Play.Calm();
        var boss = Play.Spawn(Play.boss, 7.5f, 0);
        var controller = boss.GetComponent<BossController>();
        var stats = boss.GetComponent<Stats>();
        // After 3.2 s the boss is expected to be in attack1 with its EnemyAI stopped. Its x must
        // then stay fixed for 0.5 s while the player loses health.
        Play.Seconds(3.2f);
        Assert.True(boss.GetComponentInChildren<Animator>().GetBool("attack1"));
        Assert.True(boss.GetComponent<EnemyAI>().stop);
        float x = boss.transform.position.x;
        Play.Seconds(0.5f);
        Assert.Equal(x, boss.transform.position.x);
        Assert.True(Play.player.GetComponent<Stats>().GetHP() < 100);

        // 60 percent of the maximum puts the boss below half health. The enrage shows as
        // particles, an animator speed of 1.5 and an attackDuration of 8. The extra 1 point of
        // damage afterwards checks that attackDuration is not changed a second time.
        boss.SendMessage("TakeDamage", stats.GetMaxHP() * 0.6f);
        Program.Step("1");
        Assert.True(controller.particles.activeSelf);
        Assert.Equal(1.5f, boss.GetComponentInChildren<Animator>().speed);
        Assert.Equal(8, controller.attackDuration);
        boss.SendMessage("TakeDamage", 1f);
        Program.Step("1");
        Assert.Equal(8, controller.attackDuration);
    }
}
