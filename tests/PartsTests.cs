using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartsTests : GameTest
{
    [Fact]
    public void TongueComponentGrowsToItsLengthShrinksBackAndReportsAHitSnake()
    {
        Boot();
        PlayPattern(Empty, "..........s", "");
        GameObject tongue = Find("tongue");
        BoxCollider2D collider = tongue.AddComponent<BoxCollider2D>();
        (collider.offset, collider.size) = (new Vector2(0.5f, 0), new Vector2(1, 0.2f));
        TongueController controller = tongue.AddComponent<TongueController>();
        SetField(controller, "player", Find("Timo"));
        SetField(controller, "game", Find("Game"));
        // Adding the controller disables the collider until the tongue grows.
        Assert.False(collider.enabled);

        controller.GrowTongueTrigger();
        Do("wait 0.034");
        Assert.Equal(1f, tongue.transform.localScale.x);
        Do("wait 0.1");
        Assert.Equal(0f, tongue.transform.localScale.x);

        // At 2.6 units before slot 10 the snake is within tongue reach.
        RunTo(Slot(10) - 2.6f);
        controller.GrowTongueTrigger();
        Do("wait 0.05");
        Assert.True(Find("Snake(Clone)").GetComponent<DestructibleObstacleController>().isDestroyed());
        Assert.False(collider.enabled);
        Assert.Contains(host.Output, line => line.StartsWith("sound: Snake"));
        RunTo(Slot(12));
        // A snake destroyed by the tongue costs no heart when it is passed.
        Assert.True(Shown("heart_3"));
    }

    [Fact]
    public void ParallaxFollowsTheCameraByItsCoefficientAndJumpsATextureWidthOn()
    {
        Boot();
        PlayPattern(Empty, "", "");
        Transform background = Find("Background").transform, camera = Find("Main Camera").transform;
        Do("wait 1");
        // The background moves at half the camera's offset from 7, so a camera at 27 puts it at
        // 10.
        Assert.Equal((camera.position.x - 7) * 0.5f, background.position.x, 2);
        float gap = 0;
        // This steps until the gap shrinks, which marks the jump, for at most 600 frames. Just
        // before the jump the gap is a little under 20.48, and the jump puts the background back
        // on the camera.
        for (int frame = 0; frame < 600 && camera.position.x - background.position.x >= gap; frame++)
        {
            gap = camera.position.x - background.position.x;
            Engine.Step();
        }
        Assert.InRange(gap, 20.2f, 20.48f);
        Assert.Equal(camera.position.x, background.position.x);
    }

    [Fact]
    public void BezierGizmoDrawsTheCubicCurveAndItsHandles()
    {
        Boot();
        Do("scene Menu");
        GameObject curve = new GameObject("Curve");
        Transform[] points = new Transform[4];
        Vector3[] at = { new Vector3(0, 0, 0), new Vector3(1, 2, 0), new Vector3(3, 2, 0), new Vector3(4, 0, 0) };
        for (int i = 0; i < 4; i++)
            (points[i] = new GameObject("P" + i).transform).position = at[i];
        SetField(curve.AddComponent<BezierScript>(), "controlPoints", points);
        Gizmos.spheres.Clear();
        Gizmos.lines.Clear();
        curve.SendMessage("OnDrawGizmos");
        Assert.InRange(Gizmos.spheres.Count, 20, 21);
        Assert.Equal((0f, 0f), (Gizmos.spheres[0].center.x, Gizmos.spheres[0].center.y));
        // Sample 10 is t = 0.5, where the cubic gives (P0 + 3·P1 + 3·P2 + P3)/8: x = (0 + 3 + 9 +
        // 4)/8 = 2 and y = (0 + 6 + 6 + 0)/8 = 1.5.
        Assert.Equal(2f, Gizmos.spheres[10].center.x, 3);
        Assert.Equal(1.5f, Gizmos.spheres[10].center.y, 3);
        Assert.Equal((at[0], at[1], at[2], at[3]), (Gizmos.lines[0].from, Gizmos.lines[0].to, Gizmos.lines[1].from, Gizmos.lines[1].to));
    }

    [Fact]
    public void SubtitleFeederAdvancesTheTimelineInTenthsOfASecond()
    {
        Boot();
        Do("scene Menu");
        GameObject feeder = new GameObject("Feeder", typeof(SubtitilesManager));
        SetField(feeder.GetComponent<SubtitilesManager>(), "outputText", new GameObject("Line", typeof(Text)).GetComponent<Text>());
        SetField(feeder.GetComponent<SubtitilesManager>(), "outputBackground", new GameObject("Back", typeof(Image)).GetComponent<Image>());
        SetField(feeder.GetComponent<SubtitilesManager>(), "tableName", "Voices");
        SetField(feeder.GetComponent<SubtitilesManager>(), "subtitles", new[] { new Subtitle { key = "Tuto2", timeBeforeAppear = 0.5f, timeBeforeHide = 1 } });
        feeder.AddComponent<GregoireController>();
        // The line appears at 0.5 s and hides 1 s later, so it is shown at 0.7 s and gone at 1.9
        // s.
        Do("wait 0.7");
        Text line = Find("Line").GetComponent<Text>();
        Assert.Equal(("Use the arrows to change lanes.", true), (line.text, line.enabled));
        Do("wait 1.2");
        Assert.False(line.enabled);
    }

    [Fact]
    public void LevelManagerLoadsLevelsForTheEditorFromPathsResourcesAndItsPrefab()
    {
        Boot();
        LevelObject fromPath = host.LevelManager.LoadLevelFromPath("Assets/Resources/Level3.prefab");
        Assert.Equal((3, "River"), (fromPath.id, fromPath.levelName));
        // Loading by path gives a new object rather than the registered level. Paths that are not
        // prefab assets give null.
        Assert.NotSame(host.LevelManager.GetLevelById(3), fromPath);
        Assert.Null(host.LevelManager.LoadLevelFromPath("Assets/notes.txt"));
        Assert.Null(host.LevelManager.LoadLevelFromPath("Level3"));
        Assert.Equal(2, host.LevelManager.LoadLevelFromResources("Level2").id);
        Assert.NotNull(host.LevelManager.CreateLevel().gameObject);
    }

    [Fact]
    public void ColourRunsBecomeWallsOfTheirWidthAndBlueJewelsAreCountedOnEveryLine()
    {
        Boot();
        PlayPattern("B.......", "B.", "B.", "", "rr.gggbb", "");
        Do("wait 0.1");
        BoxCollider2D red = Find("RedWall(Clone)").GetComponent<BoxCollider2D>(), green = Find("GreenWall(Clone)").GetComponent<BoxCollider2D>();
        // Each colour run becomes one wall 1.28 wide per cell, so "rr" is 2.56 wide and "ggg" is
        // 3.84.
        Assert.Equal((2 * 1.28f, 3 * 1.28f), (red.size.x, green.size.x));
        Assert.Equal(2 * 1.28f, Find("BlueWall(Clone)").GetComponent<BoxCollider2D>().size.x);
        // Jewels are counted on every line, so three B's give 3.
        Assert.Equal(3, Game.blueJewelsTotal);
    }

    [Fact]
    public void TimingsReadAsMinutesSecondsAndMilliseconds()
    {
        // 65.25 s is 1 minute, 5 seconds and 250 ms, and the seconds form drops the minutes.
        Assert.Equal("01':05\":250", 65.25f.GetStringForTiming());
        Assert.Equal("5\":250", 65.25f.GetStringForSecondTiming());
    }
}
