/*
 * Plays the example's scenes through Program.Step, just as the console host does, and checks what
 * the stub engine prints and where the live scene objects end up. All output goes into one shared
 * StringWriter. Load re-registers the scenes and requests a level, so the first line played builds
 * it. Play clears the captured text first, so each call returns only what its own lines printed,
 * and Until repeats one line until a condition holds. The engine's scene, timers, frame counter
 * and held buttons are static and carry over between tests, so the tests run one at a time.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job played through the example's scenes as a player would, reading what it prints.
public class GameTests
{
    /// <summary>
    /// Shared by all tests; each Load points Console at it again.
    /// </summary>
    static StringWriter output = new();

    /// <summary>
    /// The first Player in scene order, or null when the loaded level has none.
    /// </summary>
    static Player Player => Object.FindObjectOfType<Player>();

    static Vector3 At => Player.transform.position;

    static string Load(int level, params string[] lines)
    {
        Console.SetOut(output);
        Program.Register();
        Application.LoadLevel(level);
        return Play(lines);
    }

    // What the lines print.
    static string Play(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        Array.ForEach(lines, Program.Step);
        return output.ToString();
    }

    // Plays the line until the condition holds, and what that printed.
    static string Until(Func<bool> done, string line)
    {
        var printed = "";
        // Checks the condition before each play and stops after 300 plays even if it never holds,
        // without failing, so the assertion after it reports the miss.
        for (int i = 0; i < 300 && !done(); ++i)
        {
            printed += Play(line);
        }
        return printed;
    }

    [Fact]
    public void TitleFadesOutIntoTheLevelOrQuits()
    {
        // FadeOut's event fires 50 frames after the state starts, so the level load is expected
        // only in the frames played after these.
        Assert.Contains("Title plays FadeOut", Load(0, "5", "1 Mouse0", "49"));
        Assert.Contains("Level 1 loads", Play("2"));
        // A second load with Quit instead of a click; Play cleared the text, so only this run's
        // output is checked.
        var output = Load(0, "5", "1 Quit", "60");
        Assert.Contains("Application quits", output);
        Assert.DoesNotContain("FadeOut", output);
    }

    [Fact]
    public void RunHeldToMaxSpeedFacingItsWay()
    {
        Load(1, "20 Right");
        Assert.Equal(0, At.x, 2);
        Assert.Contains("Player plays Run", Play("60", "30 Right"));
        var body = Player.rigidbody2D;
        // The upper bound allows MaxMoveSpeed plus one fixed step's worth of Acceleration.
        Assert.InRange(body.velocity.x, 4.9f, Player.MaxMoveSpeed + Player.Acceleration * Time.fixedDeltaTime);
        Assert.True(Player.transform.localScale.x < 0);
        Play("1");
        Assert.Equal(0, body.velocity.x);
        Play("30 Left", "1 Left Jump", "5");
        Assert.True(Player.transform.localScale.x > 0);
        Assert.InRange(body.velocity.x, -4.5f, -1);
    }

    [Fact]
    public void JumpOnceUntilReleasedAndLand()
    {
        Load(1, "150");
        var y = At.y;
        Assert.Contains("Player sounds JumpSound", Play("5 Jump"));
        Assert.True(At.y > y + .2f);
        Assert.Contains("Player sounds LandSound", Play("100 Jump"));
        Assert.Equal(y, At.y, 1);
        Play("1", "5 Jump");
        Assert.True(At.y > y + .2f);
    }

    [Fact]
    public void SpikesKillThePlayerAndTheLevelReloads()
    {
        Load(1, "60");
        Assert.Contains("Player plays Die", Until(() => !Player.Alive, "1 Left"));
        var x = At.x;
        Assert.DoesNotContain("loads", Play("20 Right"));
        Assert.True(At.x <= x && Player.transform.localScale.x > 0);
        Assert.Contains("Level 1 loads", Play("31"));
    }

    [Fact]
    public void RestartReloadsTheLevelAfterDeath()
    {
        Load(1, "60");
        Until(() => !Player.Alive, "1 Left");
        Assert.Contains("Level 1 loads", Play("1 Restart", "1"));
        Assert.True(Player.Alive);
    }

    [Fact]
    public void PlatformsRiseIntoPlace()
    {
        Load(1, "1");
        var platforms = Object.FindObjectsOfType<Platform>();
        // FindObjectsOfType follows creation order, so index 0 is Floor, 1 is Spikes and 2 is
        // Ceiling.
        Assert.True(platforms[0].transform.position.y < -4 && platforms[2].transform.position.y > 40);
        Play("300");
        Assert.Equal(-1.5f, platforms[0].transform.position.y, 2);
        Assert.Equal(22.5f, platforms[2].transform.position.y, 2);
    }

    [Fact]
    public void CameraFadesInAndFollowsThePlayer()
    {
        Load(1, "1");
        var flash = Object.FindObjectOfType<SpriteRenderer>();
        Assert.True(flash.color.a > .9f);
        Play("100", "40 Right", "300");
        var camera = Object.FindObjectOfType<CameraControl>().transform.position;
        Assert.True(flash.color.a < .01f);
        Assert.Equal(At.x, camera.x, 1);
        Assert.Equal(At.y / 5, camera.y, 1);
    }

    [Fact]
    public void PortalFlipsGravityAndTheFlippedPlayerStandsAbove()
    {
        Load(1, "100");
        Assert.Contains("PortalSound", Until(() => Player.rigidbody2D.gravityScale < 0, "1 Right"));
        Assert.Equal(-1, Player.transform.localScale.y);
        Assert.Equal(0, Player.rigidbody2D.velocity.x);
        Assert.Contains("Player plays Land", Play("60"));
        // The ceiling's lower face is at 22.5 - 0.5 = 22, and the 2.3-tall player's centre rests
        // 1.15 below it, at 20.85.
        Assert.Equal(20.85f, At.y, 1);
        Play("5 Jump");
        Assert.True(At.y < 20.6f);
        Play("60 Right");
        Assert.True(At.x > 4);
    }

    [Fact]
    public void DeadPlayerPassesThroughThePortalUnflipped()
    {
        Load(1, "100");
        Player.Kill();
        // Places the dead player at the portal's centre (4, 0) so that the next frame overlaps its
        // trigger.
        Player.transform.position = new Vector3(4, 0, 0);
        Play("1");
        Assert.True(Player.rigidbody2D.gravityScale > 0 && At.y < 1);
    }

    [Fact]
    public void EffectsDrawOnPlatformsAndDestroyThemselves()
    {
        Load(1, "100");
        Until(() => Player.rigidbody2D.gravityScale < 0, "1 Right");
        Play("40");
        var effects = Object.FindObjectsOfType<Kill>();
        // Effects are found in the order their copies were made and joined the scene list.
        Assert.True(effects[0].transform.position.y < 1 && effects[1].transform.position.y > 20);
        Assert.All(effects, effect => Assert.Equal("Platforms", effect.renderer.sortingLayerName));
        Assert.Contains("ExitEffect(Clone) is destroyed", Play("12"));
        Assert.Empty(Object.FindObjectsOfType<Kill>());
    }

    [Fact]
    public void GoalFliesThePlatformsOutFadesAndLoadsTheEnd()
    {
        Load(1, "100");
        var output = Until(() => Player.rigidbody2D.gravityScale == 0, "1 Right");
        Assert.Contains("Goal plays PickUp", output);
        Assert.Contains("Goal sounds GoalSound", output);
        var x = At.x;
        var flash = Object.FindObjectOfType<SpriteRenderer>();
        Play("20 Right");
        Assert.Equal(x, At.x, .05f);
        Assert.True(flash.color.a < .05f && Object.FindObjectsOfType<Platform>()[0].transform.position.y < -2);
        Play("20");
        Assert.True(flash.color.a > .3f);
        Assert.Contains("Level 2 loads", Play("11"));
        Assert.NotNull(Object.FindObjectOfType<EndScreen>());
    }

    [Fact]
    public void WaterMovesOnlyTheListedVertices()
    {
        Load(1, "30");
        var vertices = Object.FindObjectOfType<MeshFilter>().mesh.vertices;
        Assert.Equal(new Vector3(), vertices[1]);
        Assert.NotEqual(new Vector3(), vertices[2]);
        // vertices was fetched once, so these checks see only changes made to that same array in
        // place.
        for (int i = 0; i < 100; ++i)
        {
            Assert.InRange(vertices[2].y, -.001f, .001f);
            Play("1");
        }
    }
}
