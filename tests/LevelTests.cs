using BayatGames.SaveGameFree;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void StoryLevelPlayedToTheFinishWinsItsStarsSavesAndPostsTheResult()
    {
        Boot();
        Do("level 1", "scene Gameplay2", "wait 11");

        Assert.True(Shown("TitleWin"));
        Assert.True(Shown("Star1") && Shown("Star2") && Shown("Star3"));
        Assert.Equal("428", Text("Panel/ScoreValue"));
        Assert.Equal("1/1", Text("BlueJewelValue"));
        LevelSave saved = SaveGame.Load<LevelSave>("level1");
        Assert.Equal((428, 1, 1), (saved.highscore, saved.successCount, saved.tryCount));
        Assert.InRange(saved.bestTiming, 7f, 9f);
        // Winning level 1 unlocks level 2.
        Assert.True(SaveGame.Load<LevelSave>("level2").available);
        // The result must reach the server's leaderboard as well as the local save.
        Assert.Contains("\"highscore\":428", host.Server.Handle("GET", "https://dev.garvoro.example/timo/leaderboard/1/10/0", "").body);
        Assert.Equal("1/1", Text("WorldRankValue"));
    }

    [Fact]
    public void ObstacleWrongColourWallAndLiveSnakeTakeEveryLifeAndLoseTheLevel()
    {
        Boot();
        Do("level 1", "scene Gameplay2", "key UpArrow", "wait 9");

        // There is one Hit sound per heart lost, and three hits empty all three hearts.
        Assert.Equal(3, host.Output.FindAll(line => line == "sound: Hit").Count);
        Assert.False(Shown("heart_1") || Shown("heart_2") || Shown("heart_3"));
        Assert.True(Shown("TitleLose"));
        Assert.False(Shown("EndContinueBtn"));
        LevelSave saved = SaveGame.Load<LevelSave>("level1");
        // A lost run still counts as a try.
        Assert.Equal((1, 0), (saved.tryCount, saved.successCount));
        Assert.Contains(host.Output, line => line.StartsWith("web: POST https://dev.garvoro.example/timo/updateLevelResult") && line.Contains("\"successCount\":0"));
        Assert.Contains(host.Output, line => line.Contains("death_reason=DESTRUCTIBLE"));
    }

    [Fact]
    public void TwoHitsWithinASecondCostOneLife()
    {
        Boot();
        // The middle lane has obstacles at slots 4, 6 and 20. The first two are hit within a
        // second and cost one heart between them; the third costs another.
        PlayPattern("", "....o.o.............o", "");
        RunTo(Slot(10));
        Assert.False(Shown("heart_3"));
        Assert.True(Shown("heart_2"));
        RunTo(Slot(21));
        Assert.False(Shown("heart_2"));
    }

    [Fact]
    public void PauseFreezesTimeUntilContinueThenReplaysOrLeavesByMode()
    {
        Boot();
        Do("level 1", "scene Gameplay2", "wait 1", "key Escape", "wait 0.1");
        float x = Timo.transform.position.x;
        Do("wait 2");
        Assert.Equal(0f, Time.timeScale);
        // Story mode offers only the way back to the map, and time attack offers only the way back
        // to the menu.
        Assert.True(Shown("PauseScreen") && Shown("BackToMapBtn") && !Shown("BackToMenuBtn"));
        Assert.Equal(x, Timo.transform.position.x);
        // Inputs sent while paused must do nothing: no points, no lane change and no colour change
        // once play resumes.
        Timo.transform.position = new Vector3(Slot(2) - 0.8f, 0, 0);
        Do("key UpArrow", "key Space", "wait 0.5");
        Assert.Equal(0, Points);

        Do("key Escape", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("PauseScreen"));
        Assert.True(Timo.transform.position.x > x);
        Assert.True(Points > 0);
        Assert.Equal((0f, ColorEnum.RED), (Timo.transform.position.y, Timo.timoColor));
        Assert.DoesNotContain(host.Output, line => line.StartsWith("error"));

        // Return replays the level, which counts a second try.
        Do("key Escape", "wait 0.1", "key Return", "wait 0.1");
        Assert.Equal(2, host.LevelManager.GetLevelById(1).tryCount);
        Do("key Escape", "wait 0.1", "key Backspace", "wait 0.1");
        Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);

        Do("pref timeAttack 1", "scene Gameplay2", "wait 0.5", "key Escape", "wait 0.1");
        Assert.True(Shown("BackToMenuBtn") && !Shown("BackToMapBtn"));
        Do("key Backspace", "wait 0.1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);

        Boot(RuntimePlatform.Android);
        Do("level 1", "scene Gameplay2", "click TopBtn", "wait 6", "click MobilePauseButton", "wait 0.5", "click PauseContinueBtn");
        // Only output written after Continue is checked, so sounds from the earlier TopBtn click
        // do not count.
        int dead = host.Output.Count;
        Do("wait 0.2", "click BotBtn", "touch 1800 900", "wait 0.5");
        Assert.DoesNotContain(host.Output.GetRange(dead, host.Output.Count - dead), line => line == "sound: Line1" || line == "sound: Tongue");
    }

    [Fact]
    public void InfinityModeAddsHarderPatternsAsItRunsAndKeepsItsRecords()
    {
        Boot();
        Do("pref timeAttack 1", "level -1", "scene Gameplay2", "wait 1");
        Assert.False(Shown("LevelTimeTxt"));
        var patterns = Field<System.Collections.Generic.List<Pattern>>(Find("LevelGenerator").GetComponent<LevelGenerator>(), "currentDifficultyPatterns");
        // Every 20 seconds the difficulty rises by one and two patterns are added: (0, 2), then
        // (1, 4), then (2, 6).
        Assert.Equal((0, 2), (Game.GetDifficulty(), patterns.Count));
        Do("wait 20");
        Assert.Equal((1, 4), (Game.GetDifficulty(), patterns.Count));
        Do("wait 20");
        Assert.Equal((2, 6), (Game.GetDifficulty(), patterns.Count));

        Game.KillTimo();
        Do("wait 2.1");
        Assert.True(Shown("InfinityMode") && !Shown("NormalMode") && Shown("InfinityScoreRecord"));
        Assert.Equal(Text("pointsTxt"), Text("CurrentScoreValue"));
        Assert.Equal(Text("pointsTxt"), Text("BestScoreValue"));
        LevelSave saved = SaveGame.Load<LevelSave>("levelInfinity");
        Assert.Equal((Points, 1), (saved.highscore, saved.tryCount));
        Assert.Contains(host.Output, line => line.Contains("updateLevelResult {\"playerUuid\":\"\",\"levelId\":-1"));
        Do("key Escape", "wait 0.1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TimeAttackResumesItsTimerTotalsThePanelAndChainsTheLevels()
    {
        Boot();
        host.LevelManager.GetLevelById(1).lastTiming = 20;
        // The timer resumes from lastTiming, so 20 s plus 1.5 s of play reads as 21 seconds.
        Do("pref timeAttack 1", "level 1", "scene Gameplay2", "wait 1.5");
        Assert.StartsWith("00':21\"", Text("LevelTimeTxt"));
        Do("wait 9.5");

        float time = host.LevelManager.GetLevelById(1).lastTiming;
        Assert.True(Shown("TimeAttackMode") && !Shown("NormalMode"));
        Assert.Equal(time.GetStringForTiming(), Text("CurrentTimeValue"));
        // The score becomes a time bonus at one millisecond per point, so 428 points take 0.428 s
        // off the total.
        Assert.Equal("- 0\":428", Text("CurrentBonusTimeValue"));
        Assert.Equal((time - 0.428f).GetStringForTiming(), Text("CurrentTotalTimeValue"));
        Assert.Contains(host.Output, line => line.StartsWith("web: POST https://dev.garvoro.example/timo/updateLevelResultTA"));
        // Replaying from the end panel restarts the timer at zero instead of resuming from
        // lastTiming.
        Do("key Backspace", "wait 1");
        Assert.StartsWith("00':00\"", Text("LevelTimeTxt"));
        Do("wait 10");
        Assert.True(host.LevelManager.GetLevelById(1).bestTiming < 10);

        Do("click EndContinueBtn", "wait 0.1");
        Transform timoOnMap = Find("TimoMap").transform;
        // On the map Timo walks from about x 10 to about x 19–20 before level 2 is loaded.
        Assert.InRange(timoOnMap.position.x, 10f, 10.5f);
        Do("wait 3.3");
        Assert.InRange(timoOnMap.position.x, 19f, 20f);
        Do("wait 0.2");
        Assert.Equal(("Gameplay2", 2), (SceneManager.GetActiveScene().name, host.LevelManager.GetCurrentLevel().id));

        Do("level 4", "scene Gameplay2", "wait 30", "click EndContinueBtn", "wait 0.1");
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TutorialPlaysItsMusicShowsHintsAndLocksColourFor24Seconds()
    {
        Boot();
        Do("level 0", "scene Gameplay2", "wait 1");
        Assert.True(Heard("sound: TutorialTuto"));
        // Colour is locked for the first 24 seconds. The Space presses at 1 s and at 24 s (1 + 16
        // + 3 + 4) leave Timo red, and the one at 25 s turns him green.
        Do("key Space", "wait 16");
        Assert.Equal(ColorEnum.RED, Timo.timoColor);
        Assert.True(Shown("TutoMove"));
        Do("wait 3");
        Assert.False(Shown("TutoMove"));
        Do("wait 4", "key Space");
        Assert.Equal(ColorEnum.RED, Timo.timoColor);
        Do("wait 1", "key Space");
        Assert.Equal(ColorEnum.GREEN, Timo.timoColor);
        Do("wait 56");
        Assert.True(Shown("TutoAttack") && Shown("heart_3"));
    }
}
