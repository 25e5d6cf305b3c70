/*
 * Tests for the effect scripts and AnimateSprite, each built by hand on bare objects after
 * Engine.Reset rather than through the game's scenes, and driven by Engine.Run frame counts. The
 * effect helper adds its components while the object is inactive and only then activates it, so
 * the fields set here are in place before the object first becomes active.
 */
using UnityEngine;
using Xunit;

public class EffectTests
{
    /// <summary>
    /// Builds one looped effect with a 0.3 second stop time. onlyDeactivate chooses between the two
    /// endings that the second test compares: destroyed or only switched off.
    /// </summary>
    static GameObject Effect(bool onlyDeactivate)
    {
        var effect = new GameObject("Effect");
        effect.SetActive(false);
        effect.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
        effect.AddComponent<CFX_AutoStopLoopedEffect>().effectDuration = 0.3f;
        effect.AddComponent<CFX_Demo_Translate>();
        effect.SetActive(true);
        return effect;
    }

    /// <summary>
    /// After 17 frames the texture offset is (0.75, 0.75) and the scale is (0.25, 0.25), so each
    /// cell is a quarter of the sheet in each direction. Five frames later the x offset has wrapped
    /// from 0.75 back to 0 while y stays at 0.75.
    /// </summary>
    [Fact]
    public void AnimateSpriteStepsThroughTheCells()
    {
        Engine.Reset();
        var sheet = new GameObject("Sheet");
        var material = sheet.AddComponent<SpriteRenderer>().material;
        sheet.AddComponent<AnimateSprite>();
        Engine.Run(17);
        Assert.Equal(new Vector2(0.75f, 0.75f), material.GetTextureOffset("_MainTex"));
        Assert.Equal(new Vector2(0.25f, 0.25f), material.GetTextureScale("_MainTex"));
        Engine.Run(5);
        Assert.Equal(new Vector2(0, 0.75f), material.GetTextureOffset("_MainTex"));
    }

    /// <summary>
    /// After 20 frames both effects have stopped but are still active. Ten frames later the
    /// destroyed one compares equal to null while the kept one is only inactive. The local variable
    /// itself is never reassigned, so a true `== null` can only come from the overloaded equality
    /// operator that treats destroyed objects as null.
    /// </summary>
    [Fact]
    public void LoopedEffectsStopAfterTheirDurationThenGo()
    {
        Engine.Reset();
        GameObject destroyed = Effect(false), kept = Effect(true);
        Engine.Run(20);
        Assert.False(destroyed.GetComponent<ParticleSystem>().IsAlive(true));
        Assert.False(destroyed.GetComponent<CFX_Demo_Translate>().enabled);
        Assert.True(destroyed.activeSelf);

        Engine.Run(10);
        Assert.True(destroyed == null);
        Assert.False(kept == null);
        Assert.False(kept.activeSelf);
    }

    /// <summary>
    /// With min and max both (0, 0, 45), the random direction can only be 45 degrees about z. That
    /// turns up to (-0.707, 0.707), which is the x value checked below.
    /// </summary>
    [Fact]
    public void EffectsSpinFaceTravelFallAndCircle()
    {
        Engine.Reset();
        var spin = new GameObject("Spin").AddComponent<CFX_AutoRotate>();
        spin.rotation = new Vector3(0, 0, 90);
        var facing = new GameObject("Facing").AddComponent<CFX_Demo_RandomDir>();
        facing.min = facing.max = new Vector3(0, 0, 45);
        var travel = new GameObject("Travel").AddComponent<CFX_Demo_Translate>();
        (travel.rotation, travel.axis, travel.speed) = (Vector3.zero, Vector3.up, 2);
        var fall = new GameObject("Fall").AddComponent<CFX_Demo_RandomDirectionTranslate>();
        (fall.speed, fall.gravity) = (0, true);
        var camera = new GameObject("Camera").AddComponent<CFX_Demo_RotateCamera>();
        (camera.rotationCenter, camera.speed) = (new GameObject("Centre").transform, 90);
        camera.transform.position = new Vector3(3, 0, 0);
        Engine.Run(50);

        Assert.Equal(-1, spin.transform.up.x, 3);
        Assert.Equal(-0.707f, facing.transform.up.x, 3);
        Assert.Equal(2, travel.transform.position.y, 3);
        Assert.Equal(-9.81f, fall.transform.position.y, 3);
        // Turning (3, 0, 0) a quarter turn about the vertical axis through the centre, which sits
        // at the origin, gives (0, 0, -3).
        Assert.Equal(-3, camera.transform.position.z, 3);
        // rotating is static, so it outlives this test. It is set back to true straight after the
        // 10 frames and before the assert, so a failing check cannot leave it false for later
        // tests.
        CFX_Demo_RotateCamera.rotating = false;
        Engine.Run(10);
        CFX_Demo_RotateCamera.rotating = true;
        Assert.Equal(-3, camera.transform.position.z, 3);
    }
}
