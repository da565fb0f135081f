/*
 * Checks that saved progress survives a restart, both through files and through PlayerPrefs on
 * WebGL, and that player requests reach the test server. Each test calls Boot first. The shared
 * saveProgress helper writes one known set of level, infinity, time-attack and player values, so
 * the first two tests can compare the reloaded state against those same numbers. The last test
 * then removes the server and checks that failed requests leave the screens unchanged.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class ProgressTests : GameTest
{
    /// <summary>
    /// Fills level 3, the infinity record and the time-attack record with distinct values, then
    /// saves each one. SaveLevel(3) saves the level, SaveLevel(-1) follows the infinity fields, and
    /// SaveLevelManager follows the time-attack fields, so each value can be traced to its own save
    /// call.
    /// </summary>
    private void saveProgress()
    {
        LevelObject level = host.LevelManager.GetLevelById(3);
        (level.available, level.highscore, level.bestTiming, level.tryCount, level.successCount) = (true, 321, 12.5f, 4, 2);
        host.LevelManager.SaveLevel(3);
        (host.LevelManager.infinityHighscore, host.LevelManager.infinityTryCount) = (777, 5);
        host.LevelManager.SaveLevel(-1);
        (host.LevelManager.timeAttackBestTiming, host.LevelManager.timeAttackBestScore) = (42.5f, 9);
        host.LevelManager.SaveLevelManager();
        new PlayerData { playerName = "Alice", streamer = "Nightowl", uuid = "u1" }.Save();
    }

    [Fact]
    public void LevelsRecordsAndPlayerDataAreLoadedBackOnTheNextStart()
    {
        Boot();
        saveProgress();
        // Both requests are sent before the second Boot, so the leaderboard check after the
        // restart shows the server kept level 3's highscore of 321.
        WebCalls.SetStreamerRequest("OWL123").SendWebRequest();
        WebCalls.UpdateLevelResult(host.LevelManager.GetLevelById(3)).SendWebRequest();

        // The second Boot stands for the next start of the game, so every assertion below must be
        // met by values loaded back from storage, not by leftover in-memory state.
        Boot();
        UnityWebRequest board = WebCalls.GetLeaderBoardCommu(3);
        board.SendWebRequest();
        Assert.Equal(321, JsonHelper.FromJson<Leaderboard>(board.downloadHandler.text)[0].highscore);
        LevelObject level = host.LevelManager.GetLevelById(3);
        Assert.Equal((true, 321, 12.5f, 4, 2), (level.available, level.highscore, level.bestTiming, level.tryCount, level.successCount));
        Assert.Equal((777, 5), (host.LevelManager.infinityHighscore, host.LevelManager.infinityTryCount));
        Assert.Equal((42.5f, 9), (host.LevelManager.timeAttackBestTiming, host.LevelManager.timeAttackBestScore));
        PlayerData player = new PlayerData();
        player.Load();
        Assert.Equal(("Alice", "Nightowl", "u1"), (player.playerName, player.streamer, player.uuid));
    }

    [Fact]
    public void WebGLKeepsProgressAndPlayerDataInPlayerPrefs()
    {
        Boot(RuntimePlatform.WebGLPlayer);
        saveProgress();
        // The keys carry the level id as a suffix, and the available flag is stored as the int 1,
        // not as a bool.
        Assert.Equal((321, 1, 12.5f, 4, 2), (PlayerPrefs.GetInt("highscore3"), PlayerPrefs.GetInt("available3"), PlayerPrefs.GetFloat("bestTiming3"), PlayerPrefs.GetInt("tryCount3"), PlayerPrefs.GetInt("successCount3")));
        Assert.Equal((777, 5), (PlayerPrefs.GetInt("highscoreInfinity"), PlayerPrefs.GetInt("infinityTryCount")));
        // The time-attack best score is written as a float, so it is read back as 9f.
        Assert.Equal((42.5f, 9f), (PlayerPrefs.GetFloat("timeAttackBestTiming"), PlayerPrefs.GetFloat("timeAttackBestScore")));
        LevelObject level = host.LevelManager.GetLevelById(3);
        (level.available, level.highscore, host.LevelManager.infinityHighscore, host.LevelManager.timeAttackBestTiming) = (false, 0, 0, -1);
        host.LevelManager.LoadLevels();
        Assert.Equal((true, 321, 777, 42.5f, true), (level.available, level.highscore, host.LevelManager.infinityHighscore, host.LevelManager.timeAttackBestTiming, host.LevelManager.GetLevelById(0).available));
        PlayerData player = new PlayerData();
        player.Load();
        Assert.Equal(("Alice", "Nightowl", "u1"), (player.playerName, player.streamer, player.uuid));
        // On WebGL nothing may be written under the path held in save.
        Assert.False(Directory.Exists(save));
    }

    [Fact]
    public void PlayerRequestsReachTheServerAndRefusedRequestsLeaveTheScreensAsTheyWere()
    {
        Boot();
        // The second "player Alice" must be refused as taken. The assertions below expect only one
        // createPlayer request, tagged with the LinuxPlayer platform.
        Do("scene LevelMap", "player Alice", "player Alice");
        PlayerData alice = new PlayerData();
        alice.Load();
        Assert.Equal("Alice", alice.playerName);
        Assert.NotEmpty(alice.uuid);
        Assert.Single(host.Output.FindAll(line => line.Contains("createPlayer {\"name\":\"Alice\"") && line.Contains("\"platform\":\"LinuxPlayer\"")));
        Assert.True(Heard("player: Alice is taken"));
        WebCalls.UpdatePlayer(Find("LevelMap").GetComponent<LevelMap>());
        Do("wait 0.1");
        Assert.Contains(host.Output, line => line.StartsWith("log: {") && line.Contains(alice.uuid));

        // With no server every request fails. The test then expects code 0 in the log and error
        // lines, and the rank fields, streamer texts and screens to stay as they were.
        UnityWebRequest.server = null;
        Do("level 1", "scene Gameplay2", "wait 11");
        Assert.True(Heard("log: 0"));
        Assert.Equal("", Text("WorldRankValue"));
        Assert.False(Shown("StreamerRankAddBtn") || Shown("StreamerRankValue"));
        Do("click LeaderboardsBtn", "wait 0.1");
        Assert.True(Shown("Loading") && Heard("error: 0"));
        Do("click CommuBtn", "click AddCommuBtn", "type StreamerInput OWL123", "wait 0.1");
        Assert.True(Heard("error: SetStreamer : 0"));
        Assert.False(Shown("StreamerErrorTxt") || Shown("StreamerValidTxt"));
        Assert.True(Shown("StreamerScreen"));
    }
}
