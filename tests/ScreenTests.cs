/*
 * Drives the game's screens through scripted input and checks what they show: the end-of-level
 * panel and its leaderboards, the streamer-code screen, the volume settings, the subtitles and the
 * level map. Several tests put data straight on the test server through post before playing, so
 * the rank and leaderboard numbers on screen can be checked. Each test calls Boot first, and later
 * steps depend on the scenes and saved values left by earlier ones.
 */
using BayatGames.SaveGameFree;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
    /// <summary>
    /// Sends a POST straight to the test server, without going through the game, and returns only
    /// the response body.
    /// </summary>
    private string post(string path, string body) => host.Server.Handle("POST", "https://dev.garvoro.example/" + path, body).body;

    [Fact]
    public void EndPanelShowsTheRankAndLeaderboardsThenLeadsToTheMapOrTheCreditsOnce()
    {
        Boot();
        // Bob is given a highscore of 900 on level 1 before the run, so the current player ranks
        // second of two with the run's own score of 428.
        Player bob = JsonUtility.FromJson<Player>(post("garvoro-player/createPlayer", "{\"name\":\"Bob\"}"));
        post("timo/updateLevelResult", "{\"playerUuid\":\"" + bob.uniqueId + "\",\"levelId\":1,\"highscore\":900,\"tryCount\":3}");
        Do("level 1", "scene Gameplay2", "wait 11");
        Assert.Equal("2/2", Text("WorldRankValue"));
        Assert.True(Shown("StreamerRankAddBtn") && !Shown("StreamerRankValue"));
        Do("click LeaderboardsBtn", "click CommuBtn", "wait 0.1");
        // The world rank row stays hidden until the world leaderboard has been opened.
        Assert.False(Shown("CurrentWorldRank"));
        Do("click WorldBtn", "wait 0.1");
        Assert.True(Shown("WorldLeaderboard"));
        Assert.Equal(("1", "Bob", "900"), (Text("WorldLeaderboard/PlayerScore(Clone)/Position_text"), Text("WorldLeaderboard/PlayerScore(Clone)/PlayerName_text"), Text("WorldLeaderboard/PlayerScore(Clone)/Score_text")));
        Assert.True(Shown("CurrentWorldRank"));
        Assert.Equal(("2", "428"), (Text("CurrentWorldRank/Position_text"), Text("CurrentWorldRank/Score_text")));

        // Saving PlayerData with Alice's uuid makes her the current player. The next world list
        // then has three rows with hers last, her name's green channel is set to 0.8, and the
        // separate CurrentWorldRank row is hidden because her row is already in the list.
        Player alice = JsonUtility.FromJson<Player>(post("garvoro-player/createPlayer", "{\"name\":\"Alice\"}"));
        new PlayerData { playerName = "Alice", uuid = alice.uniqueId }.Save();
        Do("key Backspace", "wait 11", "click LeaderboardsBtn", "click WorldBtn", "wait 0.1");
        Transform rows = Find("WorldLeaderboard").transform;
        Assert.Equal(3, rows.childCount);
        Text name = rows.GetChild(2).Find("PlayerName_text").GetComponent<Text>();
        Assert.Equal(("Alice", 0.8f), (name.text, name.color.g));
        Assert.False(Shown("CurrentWorldRank"));

        Do("click CommuBtn");
        Assert.True(Shown("AddCommuBtn"));
        // Adding the streamer code OWL123 joins the community named Nightowl, whose leaderboard
        // holds one row.
        Do("click AddCommuBtn", "type StreamerInput OWL123", "wait 0.1");
        Assert.Equal("Nightowl", Text("CommuName"));
        Assert.Equal(1, Find("CommuLeaderboard").transform.childCount);
        Assert.False(Shown("CurrentCommuRank"));
        // Switching back to the world list hides the community name and list. Clicking CommuBtn
        // twice has to show the same single row again.
        Do("key Backspace", "wait 11", "click LeaderboardsBtn", "wait 0.1", "click CommuBtn", "click WorldBtn", "wait 0.1");
        Assert.False(Shown("CommuName") || Shown("CommuLeaderboard"));
        Do("click CommuBtn", "click CommuBtn", "wait 0.1");
        Assert.Equal(1, Find("CommuLeaderboard").transform.childCount);

        Do("key Return", "wait 0.1");
        Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
        Do("level 4", "scene Gameplay2", "wait 30", "key Return", "wait 0.1");
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
        Do("scene Gameplay2", "wait 30", "key Return", "wait 0.1");
        Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void StreamerCodeIsSentFromSixCharactersRefusedOrSavedAndRefreshesItsOpener()
    {
        Boot();
        // Five characters are not enough to send a request, so no setStreamer line may appear yet.
        // The sixth character X sends OWL12X, which is refused.
        Do("scene LevelMap", "key Escape", "wait 0.1", "click StreamerBtn", "type StreamerInput OWL12");
        Assert.DoesNotContain(host.Output, line => line.Contains("setStreamer"));
        Do("type StreamerInput X", "wait 0.1");
        Assert.True(Shown("StreamerErrorTxt"));
        // The input is cleared so the next typed code is the full six characters.
        Find("StreamerInput").GetComponent<InputField>().text = "";
        Do("type StreamerInput FOX456", "wait 0.1");
        PlayerData player = new PlayerData();
        player.Load();
        Assert.Equal("Pixelfox", player.streamer);
        Assert.Equal("Pixelfox", Text("StreamerTxt"));
        Assert.False(Shown("StreamerBtn") || Shown("StreamerScreen"));

        // This time the streamer screen is opened from the level panel. Accepting OWL123 must
        // close only the streamer screen and leave that panel open.
        Do("key Escape", "wait 0.1", "click LevelStars1", "click PanelStreamerBtn");
        Find("StreamerInput").GetComponent<InputField>().text = "";
        Do("type StreamerInput OWL123", "wait 0.1");
        Assert.True(Shown("LevelPanel") && !Shown("StreamerScreen"));
    }

    [Fact]
    public void VolumeSlidersSetTheMixerInDecibelsAndAreRestored()
    {
        Boot();
        Do("scene LevelMap", "key Escape", "wait 0.1", "slide MasterSlider 0", "slide MusicSlider 0.5");
        AudioMixer mixer = Field<AudioMixer>(Find("SettingsScreen").GetComponent<SoundSettings>(), "audioMixer");
        mixer.GetFloat("MasterVolume", out float master);
        mixer.GetFloat("MusicVolume", out float music);
        // Slider 0 maps to -80 dB rather than minus infinity. Slider 0.5 gives 20·log10(0.5) ≈
        // -6.0206 dB, checked to three decimals, and the labels show 0 and 50 as percentages.
        Assert.Equal(-80f, master);
        Assert.Equal(-6.0206f, music, 3);
        Assert.Equal(("0", "50"), (Text("MasterValue"), Text("MusicValue")));

        // Reopening the settings restores the stored slider values. SFX, never moved, stays at 1.
        Do("scene LevelMap", "key Escape", "wait 0.1");
        Assert.Equal((0f, 0.5f, 1f), (Find("MasterSlider").GetComponent<Slider>().value, Find("MusicSlider").GetComponent<Slider>().value, Find("SFXSlider").GetComponent<Slider>().value));
        Assert.Equal("50", Text("MusicValue"));

        // After a full restart the mixer must again start at -80 for the master volume.
        Boot();
        Do("scene LevelMap", "key Escape", "wait 0.1");
        Field<AudioMixer>(Find("SettingsScreen").GetComponent<SoundSettings>(), "audioMixer").GetFloat("MasterVolume", out master);
        Assert.Equal(-80f, master);
    }

    [Fact]
    public void SubtitlesShowAndHideOnTheirTimelineUnlessSwitchedOff()
    {
        Boot();
        // The first subtitle is expected to be enabled 1.6 s into level 0 and disabled 4.1 s
        // later.
        Do("level 0", "scene Gameplay2", "wait 1.6");
        Text subtitle = Find("SubtitleTxt").GetComponent<Text>();
        Assert.Equal(("Run, Timo, run!", true), (subtitle.text, subtitle.enabled));
        Do("wait 4.1");
        Assert.False(subtitle.enabled);

        Do("level 10", "scene Gameplay2");
        // Plays level 10 frame by frame, pressing RightArrow whenever Timo is in the SLOW malus
        // state. The 12000-frame cap stops the test if the end screen never appears.
        for (int frame = 0; !Shown("EndOfLevelScreen"); frame++)
        {
            Assert.True(frame < 12000, "level 10 never ended");
            if (Timo.timoMalusState == TimoController.TimoMalusState.SLOW)
                Do("key RightArrow");
            else
                Engine.Step();
        }
        Assert.True(Shown("TitleWin"));
        Assert.Equal(5, host.Output.FindAll(line => line.StartsWith("text: SubtitleTxt: Thanks for playing")).Count);

        // Switching subtitles off is saved as false under "Subtitles". The text is still set
        // exactly once, but the Text component stays disabled.
        Do("scene LevelMap", "key Escape", "wait 0.1", "toggle SubtitlesToggle");
        Assert.False(SaveGame.Load<bool>("Subtitles"));
        Do("level 0", "scene Gameplay2", "wait 1.6");
        Assert.False(Find("SubtitleTxt").GetComponent<Text>().enabled);
        Assert.Single(host.Output.FindAll(line => line == "text: SubtitleTxt: Run, Timo, run!"));
    }

    [Fact]
    public void LevelMapGreysLockedLevelsShowsStarsOpensPanelsAndSwitchesMaps()
    {
        Boot();
        // Only level id 1 (LevelStars2) is unlocked. Its highscore of 300 earns one full star, and
        // the locked LevelStars3 is tinted to a red channel of 0.5.
        host.LevelManager.GetLevelById(1).available = true;
        host.LevelManager.GetLevelById(1).highscore = 300;
        Do("scene LevelMap", "wait 0.1");
        Assert.Equal((1f, 0.5f), (Find("LevelStars2").GetComponent<SpriteRenderer>().color.r, Find("LevelStars3").GetComponent<SpriteRenderer>().color.r));
        Assert.True(Shown("LevelStars2/star_full_1") && !Shown("LevelStars2/star_full_2"));
        Assert.False(Shown("HCMapBtn"));
        Transform camera = Find("Main Camera").transform;
        float x = camera.position.x;
        Do("key RightArrow");
        Assert.True(camera.position.x > x);

        // Clicking a locked level opens no panel.
        Do("click LevelStars3");
        Assert.False(Shown("LevelPanel"));
        Do("click LevelStars2");
        Assert.Equal(("Meadow", "300"), (Text("LevelNameTxt"), Text("LevelHighscoreTxt")));
        Assert.True(Shown("PanelStar1") && !Shown("PanelStar2"));
        x = camera.position.x;
        // While the level panel is open, the arrow keys must not move the camera.
        Do("key RightArrow");
        Assert.Equal(x, camera.position.x);
        Do("key Escape");
        Assert.False(Shown("LevelPanel"));
        Do("click LevelStars2", "click PlayBtn", "wait 0.1");
        Assert.Equal(("Gameplay2", 1), (SceneManager.GetActiveScene().name, host.LevelManager.GetCurrentLevel().id));

        Do("scene LevelMap", "key Escape", "key Backspace", "wait 0.1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        host.LevelManager.GetLevelById(5).available = true;
        Do("scene LevelMap", "click HCMapBtn", "wait 2.1");
        Assert.Equal(("hardcore", 20f), (Find("LevelMap").GetComponent<Animator>().trigger, Find("Main Camera").transform.position.x));
        Assert.True(Shown("HCWelcomeSub") && Shown("NormalMapBtn"));
        Assert.Equal("stop", Find("HCMapBtn").GetComponent<Animator>().trigger);
        Do("click LevelStars6");
        Assert.Equal("Volcano", Text("LevelNameTxt"));
        Do("key Escape", "click NormalMapBtn", "wait 1.1", "click LevelStars2");
        Assert.True(Shown("HCMapBtn") && Text("LevelNameTxt") == "Meadow");
        // The hidden level starts the level with id 10.
        Do("key Escape", "click HiddenLevel", "wait 0.1");
        Assert.Equal(("Gameplay2", 10), (SceneManager.GetActiveScene().name, host.LevelManager.GetCurrentLevel().id));
        Do("scene LevelMap", "click HCMapBtn", "wait 2.1");
        Assert.False(Shown("HCWelcomeSub"));
        // With level 4 as the current level, Timo's marker is placed at x = 40 on the map.
        Do("level 4", "scene LevelMap", "wait 0.1");
        Assert.Equal(40f, Find("TimoMap").transform.position.x, 2);

        // With a highscore on all ten levels the final congratulation subtitle appears, but only
        // on the first visit to the map.
        for (int id = 0; id < 10; id++)
            host.LevelManager.GetLevelById(id).highscore = 1;
        Do("scene LevelMap", "wait 0.1");
        Assert.True(Shown("UltimeBravoSub"));
        Do("scene LevelMap", "wait 0.1");
        Assert.False(Shown("UltimeBravoSub"));
    }
}
