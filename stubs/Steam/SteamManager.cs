// Stand-in for the game's Steam layer: there is no Steam client here; it records what the game asked of Steam.
using System.Collections.Generic;

public class SteamManager
{
    // One "achievement progress" notification the game asked Steam to show.
    public sealed class ProgressNotice
    {
        public readonly string AchievementId;
        public readonly int Current;
        public readonly int Max;

        internal ProgressNotice(string achievementId, int current, int max)
        {
            AchievementId = achievementId;
            Current = current;
            Max = max;
        }
    }

    static SteamManager instance;

    readonly HashSet<string> achievements = new HashSet<string>();
    readonly Dictionary<string, int> stats = new Dictionary<string, int>();
    readonly List<ProgressNotice> progressNotices = new List<ProgressNotice>();
    readonly List<int> leaderboardScores = new List<int>();

    public static SteamManager Instance
    {
        get
        {
            if (instance == null) instance = new SteamManager();
            return instance;
        }
    }

    public bool Initialized { get; private set; }
    public int UpdateCount { get; private set; }
    public int OverlayRequests { get; private set; }
    public IReadOnlyCollection<string> Achievements { get { return achievements; } }
    // The last value set for each stat.
    public IReadOnlyDictionary<string, int> Stats { get { return stats; } }
    public IReadOnlyList<ProgressNotice> ProgressNotices { get { return progressNotices; } }
    public IReadOnlyList<int> LeaderboardScores { get { return leaderboardScores; } }

    public void Initialize()
    {
        Initialized = true;
    }

    public void Update()
    {
        UpdateCount++;
    }

    public void SetAchievement(string achievementId)
    {
        achievements.Add(achievementId);
    }

    public void SetStat(string statName, int value)
    {
        stats[statName] = value;
    }

    public void ShowAchievementProgress(string achievementId, int current, int max)
    {
        progressNotices.Add(new ProgressNotice(achievementId, current, max));
    }

    // Asks for the Steam overlay's achievements page.
    public void ShowAchievements()
    {
        OverlayRequests++;
    }

    public void SetLeaderboardScore(int score)
    {
        leaderboardScores.Add(score);
    }

    // For a test: forgets everything recorded.
    public void Clear()
    {
        Initialized = false;
        UpdateCount = 0;
        OverlayRequests = 0;
        achievements.Clear();
        stats.Clear();
        progressNotices.Clear();
        leaderboardScores.Clear();
    }
}
