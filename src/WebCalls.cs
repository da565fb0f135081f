/*
 * Builds JSON requests to a fixed game server for player registration, level results, rankings,
 * leaderboards and streamer linking. Most public methods only build and return an unsent
 * UnityWebRequest, so the caller must send it, usually by yielding SendWebRequest in a coroutine,
 * and then dispose it. SendLevelResultRequest and the private SendUpdatePlayer are the coroutines
 * here that send and dispose a request themselves. Methods that need the player's identity create
 * a fresh PlayerData and call Load on each call, so they read whatever it holds at that moment.
 */
using UnityEngine.Networking;
using System.Collections;
using UnityEngine;
using System.Text;

public static class WebCalls
{
    /// <summary>
    /// Every endpoint URL is this base, then one of the two parts below, then an action name, so
    /// changing it moves all calls at once.
    /// </summary>
    private const string BASE_URL = "https://dev.garvoro.example/";
    private const string PLAYER_PART = "garvoro-player/";
    private const string TIMO_PART = "timo/";

    /// <summary>
    /// The buffer download handler is what lets callers read downloadHandler.text after the request
    /// completes. The JSON content type is set even though a GET carries no body here.
    /// </summary>
    private static UnityWebRequest createGetRequest(string url)
    {
        var request = new UnityWebRequest(url, "GET");
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");
        return request;
    }

    /// <summary>
    /// The body is the UTF-8 bytes of data, sent raw, so data must already be JSON text; a null
    /// data makes GetBytes throw.
    /// </summary>
    private static UnityWebRequest createPostRequest(string url, string data)
    {
        var request = new UnityWebRequest(url, "POST");
        byte[] bodyRaw = Encoding.UTF8.GetBytes(data);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");
        return request;
    }

    public static UnityWebRequest PlayerExistsRequest(string playerName)
    {
        Player player = new Player
        {
            name = playerName
        };
        string data = JsonUtility.ToJson(player);
        // Logs both the JSON body and the full endpoint URL before the request is built.
        Debug.Log(data);
        Debug.Log(BASE_URL + PLAYER_PART + "playerExists");
        return createPostRequest(BASE_URL + PLAYER_PART + "playerExists", data);
    }

    public static UnityWebRequest CreatePlayerRequest(string playerName)
    {
        // Unlike the existence check, registration also sends the running platform name and the
        // device identifier that Unity reports.
        Player player = new Player
        {
            name = playerName,
            platform = Application.platform.ToString(),
            deviceId = SystemInfo.deviceUniqueIdentifier
        };
        string data = JsonUtility.ToJson(player);

        return createPostRequest(BASE_URL + PLAYER_PART + "createPlayer", data);
    }

    /// <summary>
    /// Sends its own request on a coroutine owned by coroutineStarter, so this returns at once and
    /// the caller receives no result; if that component is disabled or destroyed, the coroutine
    /// stops.
    /// </summary>
    public static void UpdatePlayer(MonoBehaviour coroutineStarter)
    {
        PlayerData playerData = new PlayerData();
        playerData.Load();
        // Only the loaded name and an empty streamerId are placed in the body.
        Player player = new Player
        {
            name = playerData.playerName,
            streamerId = ""
        };
        string data = JsonUtility.ToJson(player);
        var request = createPostRequest(BASE_URL + PLAYER_PART + "updatePlayer", data);


        coroutineStarter.StartCoroutine(SendUpdatePlayer(request));
    }

    private static IEnumerator SendUpdatePlayer(UnityWebRequest request)
    {

        yield return request.SendWebRequest();
        // Only status 200 counts as success, and its body is just logged; any other status is
        // dropped silently. Dispose runs in both cases once the request finishes.
        if (request.responseCode == 200)
        {

            Debug.Log(request.downloadHandler.text);


        }
        request.Dispose();
    }


    public static UnityWebRequest UpdateLevelResult(LevelObject level)
    {
        PlayerData playerData = new PlayerData();
        playerData.Load();
        // The level's counters are copied as they stand, so the body reflects the LevelObject only
        // at the time of this call.
        LevelResult levelResult = new LevelResult
        {
            playerUuid = playerData.uuid,
            levelId = level.id,
            highscore = level.highscore,
            bestTime = level.bestTiming,
            tryCount = level.tryCount,
            successCount = level.successCount
        };
        string data = JsonUtility.ToJson(levelResult);
        Debug.Log(data);
        return createPostRequest(BASE_URL + TIMO_PART + "updateLevelResult", data);
    }
    public static UnityWebRequest UpdateInfinityLevelResult(int highscore, int tryCount)
    {
        PlayerData playerData = new PlayerData();
        playerData.Load();
        // The infinity result reuses the updateLevelResult endpoint with levelId -1 in place of a
        // real level id; bestTime and successCount are not set here.
        LevelResult levelResult = new LevelResult
        {
            playerUuid = playerData.uuid,
            levelId = -1,
            highscore = highscore,
            tryCount = tryCount
        };
        string data = JsonUtility.ToJson(levelResult);
        return createPostRequest(BASE_URL + TIMO_PART + "updateLevelResult", data);
    }
    public static UnityWebRequest UpdateLevelResultTA(LevelObject level)
    {
        PlayerData playerData = new PlayerData();
        playerData.Load();
        // Same body as UpdateLevelResult; only the endpoint differs, updateLevelResultTA.
        LevelResult levelResult = new LevelResult
        {
            playerUuid = playerData.uuid,
            levelId = level.id,
            highscore = level.highscore,
            bestTime = level.bestTiming,
            tryCount = level.tryCount,
            successCount = level.successCount
        };
        string data = JsonUtility.ToJson(levelResult);
        return createPostRequest(BASE_URL + TIMO_PART + "updateLevelResultTA", data);
    }

    /// <summary>
    /// Yields until the request completes. On 200 the response text is parsed as a Rank and passed
    /// to mainUI; otherwise only the status code is logged. The request is disposed afterwards, so
    /// the caller must not reuse it.
    /// </summary>
    public static IEnumerator SendLevelResultRequest(UnityWebRequest request, UIController mainUI)
    {

        yield return request.SendWebRequest();
        if (request.responseCode == 200)
        {
            Rank rank = JsonUtility.FromJson<Rank>(request.downloadHandler.text);
            mainUI.UpdateEndOfLevelRanking(rank);
        }
        else
        {
            Debug.Log(request.responseCode);
        }
        request.Dispose();
    }

    public static UnityWebRequest GetLeaderBoard(int levelId)
    {

        // The level id is written in decimal form, so levelId 3 gives leaderboard/3/10/0 after the
        // timo part; the last two segments are always 10 and 0.
        return createGetRequest(BASE_URL + TIMO_PART + "leaderboard/" + levelId + "/10/0");
    }

    public static UnityWebRequest GetLeaderBoardCommu(int levelId)
    {
        PlayerData playerData = new PlayerData();
        playerData.Load();
        // This variant puts the loaded player uuid before the level id, under streamerLeaderboard.
        return createGetRequest(BASE_URL + TIMO_PART + "streamerLeaderboard/" + playerData.uuid + "/" + levelId + "/10/0");
    }
    public static UnityWebRequest GetLeaderBoardTA(int levelId)
    {

        return createGetRequest(BASE_URL + TIMO_PART + "leaderboardTA/" + levelId + "/10/0");
    }

    public static UnityWebRequest GetLeaderBoardCommuTA(int levelId)
    {
        PlayerData playerData = new PlayerData();
        playerData.Load();
        return createGetRequest(BASE_URL + TIMO_PART + "streamerLeaderboardTA/" + playerData.uuid + "/" + levelId + "/10/0");
    }

    public static UnityWebRequest GetRankingRequest(LevelObject level)
    {
        PlayerData playerData = new PlayerData();
        playerData.Load();
        LevelResult levelResult = new LevelResult
        {
            playerUuid = playerData.uuid,
            levelId = level.id,
            highscore = level.highscore,
            bestTime = level.bestTiming,
            tryCount = level.tryCount,
            successCount = level.successCount
        };
        string data = JsonUtility.ToJson(levelResult);
        // Sends the same LevelResult body as UpdateLevelResult, but to getRanking.
        return createPostRequest(BASE_URL + TIMO_PART + "getRanking", data);
    }

    public static UnityWebRequest GetRankingRequestTA(LevelObject level)
    {
        PlayerData playerData = new PlayerData();
        playerData.Load();
        LevelResult levelResult = new LevelResult
        {
            playerUuid = playerData.uuid,
            levelId = level.id,
            highscore = level.highscore,
            bestTime = level.bestTiming,
            tryCount = level.tryCount,
            successCount = level.successCount
        };
        string data = JsonUtility.ToJson(levelResult);
        // The TA counterpart of GetRankingRequest, posting the same body to getRankingTA.
        return createPostRequest(BASE_URL + TIMO_PART + "getRankingTA", data);
    }

    /// <summary>
    /// streamerCode is escaped as one path segment, so a code containing '/' or '?' stays in it.
    /// </summary>
    public static UnityWebRequest SetStreamerRequest(string streamerCode)
    {
        PlayerData playerData = new PlayerData();
        playerData.Load();
        // Unlike the streamer code, the loaded uuid is added to the path without escaping.
        return createGetRequest(BASE_URL + PLAYER_PART + "setStreamer/" + playerData.uuid + "/" + System.Uri.EscapeDataString(streamerCode));
    }
}
