using UnityEngine;
using UnityEngine.Experimental.U2D.Animation;
using UnityEngine.UI;
using Xunit;

public class ControlTests : GameTest
{
    [Fact]
    public void ArrowsChangeLanesWithinTheThreeAndSwapUnderConfusion()
    {
        Boot();
        PlayPattern(Empty, "", "");
        Do("key UpArrow", "wait 0.1", "key UpArrow", "wait 0.1");
        Assert.Equal(3f, Timo.transform.position.y);
        // The third press comes from the bottom lane and is held there, at -3.
        Do("key DownArrow", "wait 0.1", "key DownArrow", "wait 0.1", "key DownArrow", "wait 0.1");
        Assert.Equal(-3f, Timo.transform.position.y);

        Game.TriggerMalus(3);
        // Malus 3 reverses the arrows, so Down moves Timo up from -3 to 0 once the 4.1 s wait has
        // let the malus set in.
        Do("wait 4.1", "key DownArrow", "wait 0.1");
        Assert.Equal(0f, Timo.transform.position.y);
    }

    [Fact]
    public void SpaceCyclesTheColourOnTheWheelAndTheBodyParts()
    {
        Boot();
        PlayPattern(Empty, "", "");
        Do("key Space");
        Assert.Equal(ColorEnum.GREEN, Timo.timoColor);
        Assert.Equal("Green", Find("CurrentColor").GetComponent<Image>().sprite.name);
        Assert.Equal("Green", Find("corps").GetComponent<SpriteResolver>().GetLabel());
        Do("key Space");
        // The cycle runs Green, Blue, Red, and the next slot shows the colour after the current
        // one.
        Assert.Equal(("Blue", "Red"), (Find("CurrentColor").GetComponent<Image>().sprite.name, Find("NextColor").GetComponent<Image>().sprite.name));
        Do("key Space");
        Assert.Equal(ColorEnum.RED, Timo.timoColor);
        Assert.Equal("Red", Find("patte AV").GetComponent<SpriteResolver>().GetLabel());
    }

    [Fact]
    public void TongueLicksTheSnakeAheadAndAGoldenOneScoresFiftyTimesTheMultiplier()
    {
        Boot();
        PlayPattern(Empty, "....G.....s.........g", "");
        // This stops 8 units short of the snake, so the lick comes before Timo reaches it.
        RunTo(Slot(10) - 8);
        Do("key RightArrow");
        Assert.True(Find("Snake(Clone)").GetComponent<DestructibleObstacleController>().isDestroyed());
        // A plain snake is destroyed but scores nothing.
        Assert.Equal(0, Points);
        RunTo(Slot(20) - 8);
        Do("key RightArrow");
        // The G at slot 4 set the multiplier to 2, so the golden snake scores 50 × 2 = 100.
        Assert.Equal(100, Points);
        RunTo(Slot(22));
        Assert.True(Shown("heart_3"));
    }

    [Fact]
    public void YellowJewelPowerNeeds500PointsAndIsSpentOnce()
    {
        Boot();
        PlayPattern(Empty, "..G.G.B.B", "");
        Do("key LeftArrow");
        Assert.True(Heard("sound: YellowJewelNotReady"));
        RunTo(Slot(9));
        // The two G jewels raise the multiplier to 3, so each B scores 300, for 600 in all.
        Assert.Equal(600, Points);
        Assert.True(Heard("sound: YellowJewelReady"));

        Do("key LeftArrow");
        Assert.Equal(100, Points);
        Assert.Equal("-500", Text("PointsLostTxt"));
        Assert.Equal(TimoController.TimoBonusState.GOLDEN, Timo.timoBonusState);
        Assert.True(Shown("YellowJewelBroken") && !Shown("YellowJewel") && !Game.goldenTimoAvailable);
        Do("key LeftArrow");
        Assert.Equal(2, host.Output.FindAll(line => line == "sound: YellowJewelNotReady").Count);
    }

    [Fact]
    public void PickupsScoreByTheMultiplierGiveLivesAndGoldenTimoRenews()
    {
        Boot();
        PlayPattern(Empty, "..c.G.c.B.R...o.......R.......Y".PadRight(78, '.') + "Y", "");
        Reach(2);
        Assert.Equal(1, Points);
        Reach(4);
        Assert.Equal("x2", Text("pointsBonusTxt"));
        // Each G also raises the speed by 10%, to 10.24 × 1.1.
        Assert.Equal(10.24f * 1.1f, Field<float>(Timo, "speed"), 3);
        Reach(6);
        // The second c scores 1 × 2 = 2, for a total of 3.
        Assert.Equal(3, Points);
        Reach(8);
        // B scores 100 × 2 = 200.
        Assert.Equal((203, 1), (Points, Game.blueJewels));
        Reach(10);
        // R also scores 100 × 2 = 200.
        Assert.Equal(403, Points);
        Reach(14);
        // Hitting the o costs a heart and resets both the multiplier and the speed.
        Assert.False(Shown("heart_3"));
        Assert.Equal(("", 10.24f), (Text("pointsBonusTxt"), Field<float>(Timo, "speed")));
        Reach(22);
        Assert.True(Shown("heart_3"));
        // With a heart missing, this R gives the heart back and adds no points.
        Assert.Equal(403, Points);

        Reach(30);
        Assert.Equal(TimoController.TimoBonusState.GOLDEN, Timo.timoBonusState);
        Reach(78);
        // The second Y renews golden Timo, so the state still holds 2.6 s later and has ended 5 s
        // after that.
        Do("wait 2.6");
        Assert.Equal(TimoController.TimoBonusState.GOLDEN, Timo.timoBonusState);
        Do("wait 5");
        Assert.Equal(TimoController.TimoBonusState.NORMAL, Timo.timoBonusState);
    }

    [Fact]
    public void DeityComesOnScheduleCursesWithFogAndLeaves()
    {
        Boot();
        Do("level -1", "scene Gameplay2");
        // Stepping frame by frame lets the test measure when the deity arrives.
        while (!Shown("Divinity"))
            Engine.Step();
        Assert.InRange(Time.timeSinceLevelLoad, 8f, 12.1f);
        Animator deity = Find("Divinity").GetComponent<Animator>();
        Do("wait 0.6");
        Assert.Equal("rolling", deity.trigger);
        Do("wait 3.5");
        Assert.True(Shown("FogMalus") && Find("IconFog").GetComponent<Image>().enabled);
        Do("wait 5.6");
        Assert.False(Shown("FogMalus"));
        Assert.Equal("leaving", deity.trigger);
        Do("wait 3");
        Assert.False(Shown("Divinity") || Find("IconFog").GetComponent<Image>().enabled);
    }

    [Fact]
    public void CurseTilesConfuseAndSlowUntilTheirEndsOrALickOrDeath()
    {
        Boot();
        // Two Empty patterns give enough slots for the w tiles at 80 and 150.
        PlayPattern(Empty + Empty, "....x".PadRight(80, '.') + "w".PadRight(70, '.') + "w", "");
        Reach(4);
        Do("wait 4.1");
        // Confusion flips Timo upside down, with a y scale of -1, for 5 s.
        Assert.Equal((TimoController.TimoMalusState.CONFUSION, -1f), (Timo.timoMalusState, Timo.transform.localScale.y));
        Assert.True(Shown("ConfusionArrows"));
        Do("wait 5");
        Assert.Equal((TimoController.TimoMalusState.NORMAL, 1f), (Timo.timoMalusState, Timo.transform.localScale.y));
        Assert.False(Shown("ConfusionArrows"));

        Reach(80);
        Do("wait 4.1");
        Assert.Equal(TimoController.TimoMalusState.SLOW, Timo.timoMalusState);
        Assert.True(Shown("SlowArrows") && Find("spider_web").GetComponent<SpriteRenderer>().enabled);
        // A lick ends the slow malus early.
        Do("key RightArrow");
        Assert.Equal(TimoController.TimoMalusState.NORMAL, Timo.timoMalusState);
        Assert.False(Shown("SlowArrows"));

        Reach(150);
        // The last w costs the final heart, and the lose title follows 2 s later.
        Do("wait 4.1", "wait 2");
        Assert.False(Shown("heart_1"));
        Do("wait 2");
        Assert.True(Shown("TitleLose"));
    }

    [Fact]
    public void MobileTouchQuadrantsLickOrRecolourAndLaneButtonsSwapUnderConfusion()
    {
        Boot(RuntimePlatform.Android);
        PlayPattern(Empty, "", "");
        // A touch at x 1500 recolours at y 300 and licks at y 900, while touches at x 500 do
        // neither.
        Do("touch 1500 300");
        Assert.Equal(ColorEnum.GREEN, Timo.timoColor);
        Do("touch 500 300", "touch 500 900");
        Assert.Equal(ColorEnum.GREEN, Timo.timoColor);
        Assert.False(Heard("sound: Tongue"));
        Do("touch 1500 900");
        Assert.True(Heard("sound: Tongue"));

        Do("click TopBtn", "wait 0.1");
        Assert.Equal(3f, Timo.transform.position.y);
        Do("click BotBtn", "wait 0.1");
        Assert.Equal(-3f, Timo.transform.position.y);
        Do("click MidBtn", "wait 0.1");
        Assert.Equal(0f, Timo.transform.position.y);
        Game.TriggerMalus(3);
        // Under confusion the top button sends Timo to the bottom lane.
        Do("wait 4.1", "click TopBtn", "wait 0.1");
        Assert.Equal(-3f, Timo.transform.position.y);
    }
}
