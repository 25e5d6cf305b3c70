// The start, doing the host's part of Unity: it builds the three scenes that the scripts load by
// name (the smallest layout that lets every job run, art as blank placeholders), loads "MainScene",
// then plays each line of standard input as a step and prints what a player would see.
// A step: FRAMES [BUTTON]... [AXIS=VALUE]... [mouse=X,Y]
using System;
using System.Globalization;
using System.Linq;
using Pathfinding;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Prefabs made early in BuildMain and read by later helpers: Bullet reads hitEffect, and Enemy
    /// reads deathEffect and goldCoin, so these must be set before those calls. BuildWorld hands
    /// fireball to the boss, so it relies on BuildMain having run earlier in the same process.
    /// </summary>
    static GameObject hitEffect, deathEffect, goldCoin, fireball;

    public static void Main()
    {
        // Makes float.Parse in Step accept "0.5" and the F2 formatting in Print write a dot,
        // whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // LoadScene looks the name up in SceneManager.builders, so the builders have to be
        // registered before the first load.
        Register();
        SceneManager.LoadScene("MainScene");
        // ReadLine returns null at the end of input, which ends the run; each line is one step
        // followed by one snapshot.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Step(line);
            Print();
        }
    }

    public static void Register()
    {
        SceneManager.builders["MainScene"] = BuildMain;
        SceneManager.builders["World1"] = BuildWorld;
        SceneManager.builders["BackgroundScene"] = BuildBackground;
    }

    /// <summary>
    /// Example: "10 Fire1 Horizontal=1 mouse=2,3" runs 10 frames with button Fire1, axis Horizontal
    /// at 1 and the mouse at (2, 3, 0). A bare integer sets the frame count, and the last one wins.
    /// A line without one runs 0 frames. A value that is not a number makes float.Parse throw.
    /// </summary>
    public static void Step(string line)
    {
        int frames = 0;
        foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            // A word with no '=' is a button. "mouse=X,Y" with exactly two coordinates moves the
            // mouse. Any other pair sets an axis, so "mouse=2" becomes an axis named mouse.
            var pair = word.Split('=');
            if (int.TryParse(word, out int n))
                frames = n;
            else if (pair.Length == 1)
                Input.buttons.Add(word);
            else if (pair[0] == "mouse" && pair[1].Split(',') is [var x, var y])
                Input.mousePosition = new Vector3(float.Parse(x), float.Parse(y), 0);
            else
                Input.axes[pair[0]] = float.Parse(pair[1]);
        }
        // Engine.Run clears Input.buttons after every frame, so a button is down only in the first
        // frame of the step, while axes stay held for all its frames.
        Engine.Run(frames);
        // Cleared so nothing held carries into the next line; buttons are cleared again for a
        // 0-frame step, where Run never reached its own clear.
        Input.axes.Clear();
        Input.buttons.Clear();
    }

    /// <summary>
    /// Lists objects in Engine.objects order and skips inactive ones such as the prefabs. An
    /// enabled text prints as "name: text", with newlines turned to spaces so it stays on one
    /// output line. An object with a sprite, image or particle system prints its position, cast to
    /// Vector2 so it reads like "(1.50, -2.00)".
    /// </summary>
    static void Print()
    {
        Console.WriteLine($"t={Time.time:F2}");
        foreach (var o in Engine.objects.Where(o => o.activeInHierarchy))
        {
            var text = o.GetComponent<TextMeshProUGUI>();
            if (text != null && text.enabled)
                Console.WriteLine($"  {o.name}: {text.text.Replace('\n', ' ')}");
            if (o.GetComponent<SpriteRenderer>() != null || o.GetComponent<Image>() != null
                || o.GetComponent<ParticleSystem>() != null)
                Console.WriteLine($"  {o.name} {(Vector2)o.transform.position}");
        }
    }

    /// <summary>
    /// Order matters: the effects and the coin exist before Bullet and Enemy read them. Prefabs are
    /// inactive, so their behaviours get no messages until Instantiate makes an active copy.
    /// </summary>
    static void BuildMain()
    {
        Make("Main Camera", tag: "MainCamera").AddComponent<Camera>();
        hitEffect = Effect("Hit effect", true, 0.3f);
        deathEffect = Effect("Death effect", false, 1);
        goldCoin = Prefab("Gold coin");
        // Each (key, method, seconds) tuple is stored in the Animator's clips dictionary under its
        // key.
        Clips(goldCoin, ("Entry", "SelfDestroyMe", 1));
        goldCoin.AddComponent<SelfDestroy>();
        Draw(goldCoin, "coin");
        Text("Gold award", goldCoin.transform);
        fireball = Bullet("Fireball", 5);

        var gc = Make("GameController", tag: "GameController");
        gc.AddComponent<Timer>();
        var game = gc.AddComponent<GameController>();
        game.timeText = Text("Time", gc.transform);
        game.goldText = Text("Gold", gc.transform);
        game.upgradeText = Text("Upgrade", gc.transform);
        game.upgradeCosts = new[] { 150, 300, 600 };
        game.gameOverScreen = Make("Game over", gc.transform);
        // Deactivated before GameOverScreen is added and before its texts are made as children.
        // The screen and its texts stay out of Print, and GameOverScreen gets no Awake until the
        // screen is activated.
        game.gameOverScreen.SetActive(false);
        game.gameOverScreen.AddComponent<GameOverScreen>();
        var screen = game.gameOverScreen.transform;
        game.endTimeText = Text("End time", screen, "Time ");
        game.endGoldText = Text("End gold", screen, "Gold ");
        game.endKillCount = Text("End kills", screen, "Kills ");
        game.endLevelsClearedText = Text("End levels", screen, "Levels cleared ");
        gc.AddComponent<BackgroundLoader>();

        var statText = Make("Stat text", tag: "StatText");
        // The text starts disabled, so Print shows nothing for it until something enables it.
        statText.AddComponent<TextMeshProUGUI>().enabled = false;
        Clips(statText, ("stat_animation", "DisableText", 1.5f));
        statText.AddComponent<AudioSource>();
        statText.AddComponent<SelfDestroy>();

        var player = Make("Player", tag: "Player");
        player.AddComponent<Rigidbody2D>();
        Box(player, 0.8f, 0.8f);
        Clips(player, ("teleport", "SetTeleportReady", 0.5f));
        var stats = player.AddComponent<Stats>();
        (stats.baseAtk, stats.baseMov, stats.healthReg) = (40, 5, 1.05f);
        stats.deathParticles = deathEffect.GetComponent<ParticleSystem>();
        var controller = player.AddComponent<PlayerController>();
        controller.playerGFX = Make("Player GFX", player.transform).transform;
        Draw(controller.playerGFX.gameObject, "player");
        controller.rotationPoint = Gun(player, 1.5f);
        controller.projectile = Bullet("Sword", 7);
        controller.swordSprites = Enumerable.Range(0, 4).Select(i => new Sprite("sword " + i)).ToArray();
        HealthBar(player);

        // Runner: hp 20, mov 100, keepDistance 0 and no attack name, so Enemy gives it no
        // AnimationTriggerReciever and no clip.
        var runner = Enemy("Runner", "Enemy", 20, 100, 0, null);
        runner.AddComponent<RunnerController>().hitParticle = hitEffect.GetComponent<ParticleSystem>();
        var mage = Enemy("Mage", "Enemy", 40, 100, 3, "attack");
        mage.GetComponent<Stats>().baseSpd = 2;
        var mageController = mage.AddComponent<MageController>();
        mageController.projectile = fireball;
        mageController.rotationPoint = Gun(mage, 1.5f);
        // Gun gives the pivot exactly one child, the gun point, which is why GetChild(0) finds it
        // here and for the boss.
        mageController.gunPoint = mageController.rotationPoint.GetChild(0);
        Make("EnemySpawner", tag: "EnemySpawner").AddComponent<EnemySpawner>().enemies = new[] { runner, mage };
    }

    static void BuildWorld()
    {
        // A 20 by 14 trigger box centred at the origin, spanning x -10 to 10 and y -7 to 7.
        var floor = Make("Floor", tag: "Floor");
        floor.AddComponent<Tilemap>();
        Box(floor, 20, 14, true);
        // Each tuple is centre x, y and size w, h. The four border walls sit just outside the
        // floor; the top one, for example, covers y 7 to 8 over x -11 to 11. The fifth is an inner
        // wall at x -4 from y -3 to 3. The Seeker treats colliders tagged "Wall" as blocking.
        foreach (var (x, y, w, h) in new (float, float, float, float)[] { (0, 7.5f, 22, 1), (0, -7.5f, 22, 1), (-10.5f, 0, 1, 16), (10.5f, 0, 1, 16), (-4, 0, 1, 6) })
            Box(Make("Wall", null, x, y, "Wall"), w, h);

        var chest = Make("Chest", null, 6, -4);
        var chestController = chest.AddComponent<ChestController>();
        Draw(chest, "chest");
        Clips(chest, ("Open", "StopAnimation", 0.5f));
        Box(chest, 1, 1, true);
        chestController.potions = new[] { "Atk", "Spd", "Mov", "Hp" }.Select(s => new Sprite(s + " potion")).ToArray();
        chestController.emptyChest = new Sprite("empty chest");
        chestController.costText = Text("Chest cost", chest.transform);
        chestController.costText.gameObject.SetActive(false);
        var potion = Make("Potion", chest.transform, 0, 1);
        potion.SetActive(false);
        chestController.potion = potion.AddComponent<Image>();
        Clips(potion, ("Entry", "DisableMe", 1));
        potion.AddComponent<SelfDestroy>();

        var summoner = Make("Boss summoner", null, -7, 4).AddComponent<BossSummoner>();
        Box(summoner.gameObject, 1.5f, 1.5f, true);
        Make("Summon glow", summoner.transform).AddComponent<ParticleSystem>();
        summoner.summonText = Text("Summon", summoner.transform, "Submit: summon the boss");
        summoner.summonText.gameObject.SetActive(false);
        // The boss is built inside World1 as an inactive prefab with hp 100, mov 100, keepDistance
        // 3, attack clip "attack1" and the shared fireball.
        summoner.boss = Enemy("Boss", "Boss", 100, 100, 3, "attack1");
        var boss = summoner.boss.AddComponent<BossController>();
        summoner.boss.GetComponent<Stats>().baseSpd = 3;
        // Enemy gave it a 0.8 by 0.8 box, and GetComponent returns that same box, now enlarged to
        // 1.5 by 1.5.
        summoner.boss.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        boss.projectile = fireball;
        boss.rotationPoint = Gun(summoner.boss, 2);
        boss.gunPoint = boss.rotationPoint.GetChild(0);
        boss.particles = Make("Enrage", summoner.boss.transform);
        boss.particles.AddComponent<ParticleSystem>();
        boss.particles.SetActive(false);
    }

    static void BuildBackground()
    {
        var backdrop = Make("Backdrop");
        Draw(backdrop, "backdrop sheet");
        backdrop.AddComponent<AnimateSprite>();
        var camera = Make("Background camera", null, 3);
        camera.AddComponent<Camera>();
        camera.AddComponent<CFX_Demo_RotateCamera>().rotationCenter = backdrop.transform;
        var effect = Make("Background effect");
        effect.AddComponent<ParticleSystem>();
        effect.AddComponent<CFX_Demo_RandomDir>();
        effect.AddComponent<CFX_Demo_RandomDirectionTranslate>().speed = 0.2f;
        effect.AddComponent<CFX_AutoRotate>().rotation = new Vector3(0, 0, 45);
    }

    /// <summary>
    /// x and y set the local position, so with a parent they are offsets from it; a null parent
    /// makes a root object.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static GameObject Prefab(string name)
    {
        var g = Make(name);
        g.SetActive(false);
        return g;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var t = Make(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static void Draw(GameObject g, string sprite) => g.AddComponent<SpriteRenderer>().sprite = new Sprite(sprite);

    static void Box(GameObject g, float width, float height, bool trigger = false)
    {
        var box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
    }

    static void Clips(GameObject g, params (string key, string method, float seconds)[] clips)
    {
        var animator = g.AddComponent<Animator>();
        foreach (var (key, method, seconds) in clips)
            animator.clips[key] = (method, seconds);
    }

    // The gun point stands clear of its owner's box whichever way the rotation point turns it.
    static Transform Gun(GameObject owner, float reach)
    {
        var pivot = Make("Rotation point", owner.transform);
        // With reach 1.5, the gun point sits at (1.5, 0) from the pivot, turned 90 degrees about
        // z. The player's 0.8 box reaches only 0.4 from its centre.
        Make("Gun point", pivot.transform, reach).transform.localEulerAngles = new Vector3(0, 0, 90);
        return pivot.transform;
    }

    static void HealthBar(GameObject owner)
    {
        // The bar sits 0.8 above its owner. The text object is named after the owner, for example
        // "Player health", which is the label Print shows.
        var bar = Make("Health bar", owner.transform, 0, 0.8f);
        var text = Make(owner.name + " health", bar.transform);
        text.AddComponent<TextMeshProUGUI>();
        text.AddComponent<UpdateHealthText>().slider = bar.AddComponent<Slider>();
    }

    static GameObject Effect(string name, bool loop, float duration)
    {
        var g = Prefab(name);
        var particles = g.AddComponent<ParticleSystem>();
        (particles.loop, particles.duration) = (loop, duration);
        g.AddComponent<CFX_AutoDestructShuriken>();
        g.AddComponent<CFX_AutoStopLoopedEffect>().effectDuration = duration;
        var translate = g.AddComponent<CFX_Demo_Translate>();
        (translate.speed, translate.axis) = (1, Vector3.up);
        return g;
    }

    static GameObject Bullet(string name, float thrust)
    {
        var g = Prefab(name);
        Draw(g, name);
        Box(g, 0.5f, 0.5f);
        g.AddComponent<Rigidbody2D>();
        var bullet = g.AddComponent<BulletController>();
        bullet.thrust = thrust;
        // Reads hitEffect, so Bullet must be called after hitEffect is set, as both calls in
        // BuildMain are.
        bullet.hitParticle = hitEffect.GetComponent<ParticleSystem>();
        return g;
    }

    static GameObject Enemy(string name, string tag, float hp, float mov, float keepDistance, string attack)
    {
        var g = Prefab(name);
        // Prefab left the object "Untagged"; here it becomes "Enemy" or "Boss".
        g.tag = tag;
        var stats = g.AddComponent<Stats>();
        (stats.baseHp, stats.baseMov) = (hp, mov);
        stats.deathParticles = deathEffect.GetComponent<ParticleSystem>();
        stats.goldAwardCoin = goldCoin;
        var gfx = Make(name + " GFX", g.transform);
        Draw(gfx, name);
        if (attack != null)
        {
            gfx.AddComponent<AnimationTriggerReciever>();
            Clips(gfx, (attack, "FireBall", 0.3f));
        }
        var ai = g.AddComponent<EnemyAI>();
        (ai.enemyGFX, ai.seekRange, ai.keepDistance) = (gfx.transform, 8, keepDistance);
        g.AddComponent<Seeker>();
        g.AddComponent<Rigidbody2D>().drag = 5;
        Box(g, 0.8f, 0.8f);
        HealthBar(g);
        return g;
    }
}
