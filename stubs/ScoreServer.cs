// Stand-in for the game's score server: in this process, it answers the paths WebCalls builds once
// the host or a test plugs Handle into UnityWebRequest.server, and keeps what it was sent in one file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

public class ScoreServer
{
    private class Player
    {
        public string name;
        public string uniqueId;
        public string platform;
        public string deviceId;
    }

    private class Result
    {
        public string playerUuid;
        public int levelId;
        public int highscore;
        public float bestTime;
        public int tryCount;
        public int successCount;
    }

    /// <summary>What the server keeps: players, each player's streamer and the boards, by mode and level.</summary>
    private class Stored
    {
        public List<Player> players = new List<Player>();
        public Dictionary<string, string> streamerOf = new Dictionary<string, string>();
        public Dictionary<string, Dictionary<string, Result>> boards = new Dictionary<string, Dictionary<string, Result>>();
    }

    private readonly Dictionary<string, string> streamerNames;
    private readonly string file;
    private readonly Stored state;

    private List<Player> players => state.players;
    private Dictionary<string, string> streamerOf => state.streamerOf;
    private Dictionary<string, Dictionary<string, Result>> boards => state.boards;

    /// <param name="streamerNames">Each streamer's name by its code.</param>
    /// <param name="file">Where the server keeps what it was sent, read back here.</param>
    public ScoreServer(Dictionary<string, string> streamerNames, string file)
    {
        this.streamerNames = streamerNames;
        this.file = file;
        state = File.Exists(file) ? JsonConvert.DeserializeObject<Stored>(File.ReadAllText(file)) : new Stored();
    }

    private void save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, JsonConvert.SerializeObject(state));
    }

    public (long code, string body) Handle(string method, string url, string body)
    {
        string[] path = new Uri(url).AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
        string route = method + " " + string.Join("/", path.Take(2));
        bool timeAttack = route.EndsWith("TA");
        switch (route)
        {
            case "POST garvoro-player/playerExists":
                return (200, players.Exists(p => p.name == read<Player>(body).name) ? "true" : "false");
            case "POST garvoro-player/createPlayer":
                Player player = read<Player>(body);
                player.uniqueId = Guid.NewGuid().ToString();
                players.Add(player);
                save();
                return (200, JsonConvert.SerializeObject(player));
            case "POST garvoro-player/updatePlayer":
                Player stored = players.Find(p => p.name == read<Player>(body).name);
                return stored == null ? (404, "") : (200, JsonConvert.SerializeObject(stored));
            case "GET garvoro-player/setStreamer" when path.Length == 4:
                if (!streamerNames.TryGetValue(path[3], out string streamer))
                    return (200, "false");
                streamerOf[path[2]] = streamer;
                save();
                return (200, streamer);
            case "POST timo/updateLevelResult":
            case "POST timo/updateLevelResultTA":
                Result result = read<Result>(body);
                board(timeAttack, result.levelId)[result.playerUuid] = result;
                save();
                return (200, rank(timeAttack, result));
            case "POST timo/getRanking":
            case "POST timo/getRankingTA":
                return (200, rank(timeAttack, read<Result>(body)));
            case "GET timo/leaderboard" when path.Length == 5:
            case "GET timo/leaderboardTA" when path.Length == 5:
                return (200, rows(timeAttack, path[2], null, path[3], path[4]));
            case "GET timo/streamerLeaderboard" when path.Length == 6:
            case "GET timo/streamerLeaderboardTA" when path.Length == 6:
                return (200, rows(timeAttack, path[3], streamerOf.GetValueOrDefault(path[2]) ?? "", path[4], path[5]));
            default:
                return (404, "");
        }
    }

    private static T read<T>(string body) => JsonConvert.DeserializeObject<T>(body);

    private Dictionary<string, Result> board(bool timeAttack, int level)
    {
        string key = (timeAttack ? "TA" : "") + level;
        if (!boards.TryGetValue(key, out Dictionary<string, Result> found))
            boards[key] = found = new Dictionary<string, Result>();
        return found;
    }

    /// <summary>The score board ranks by highscore, highest first; the time-attack board by best
    /// time, lowest first, and a result with no time (0 or less) after every timed one.</summary>
    private static bool better(bool timeAttack, Result a, Result b) => timeAttack ? time(a) < time(b) : a.highscore > b.highscore;

    private static float time(Result result) => result.bestTime > 0 ? result.bestTime : float.MaxValue;

    private string rank(bool timeAttack, Result result)
    {
        string uuid = result.playerUuid;
        List<Result> others = board(timeAttack, result.levelId).Values.Where(r => r.playerUuid != uuid).ToList();
        string streamer = streamerOf.GetValueOrDefault(uuid);
        List<Result> community = others.Where(r => streamer != null && streamerOf.GetValueOrDefault(r.playerUuid) == streamer).ToList();
        return JsonConvert.SerializeObject(new
        {
            rank = 1 + others.Count(r => better(timeAttack, r, result)),
            total = others.Count + 1,
            rankByStreamer = streamer == null ? 0 : 1 + community.Count(r => better(timeAttack, r, result)),
            totalByStreamer = streamer == null ? -1 : community.Count + 1
        });
    }

    private string rows(bool timeAttack, string level, string streamer, string count, string offset)
    {
        List<Result> entries = board(timeAttack, int.Parse(level)).Values
            .Where(r => streamer == null || streamerOf.GetValueOrDefault(r.playerUuid) == streamer)
            .OrderBy(r => timeAttack ? time(r) : -r.highscore).ToList();
        return JsonConvert.SerializeObject(entries.Skip(int.Parse(offset)).Take(int.Parse(count)).Select(r => new
        {
            rank = 1 + entries.Count(o => better(timeAttack, o, r)),
            player = players.Find(p => p.uniqueId == r.playerUuid)?.name ?? "",
            r.highscore,
            r.bestTime,
            r.tryCount
        }));
    }
}
