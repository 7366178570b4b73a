// Stands in for the Google Play Games plugin (sign-in, leaderboards, saved games): one local player whose best scores and saved games stay in files under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        readonly LocalPlayer _user = new LocalPlayer();
        readonly SavedGameClient _savedGame = new SavedGameClient();

        public ILocalUser localUser { get { return _user; } }
        public ISavedGameClient SavedGame { get { return _savedGame; } }

        internal static string Folder { get { return Path.Combine(Application.persistentDataPath, "PlayGames"); } }
        static string ScoresFile { get { return Path.Combine(Folder, "scores.json"); } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        // Keeps the best score per leaderboard.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!_user.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            Dictionary<string, long> scores = LoadBest();
            if (!scores.TryGetValue(board, out long best) || score > best)
            {
                scores[board] = score;
                Directory.CreateDirectory(Folder);
                File.WriteAllText(ScoresFile, JsonSerializer.Serialize(scores));
            }
            callback?.Invoke(true);
        }

        // The player's own row: the stored best score (0 before any).
        public void LoadScores(string board, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            // The start, row count, collection and time span are ignored and only one row comes
            // back, while the plugin fetches rows from the server by them.
            LoadBest().TryGetValue(board, out long best);
            callback(new LeaderboardScoreData(new PlayerScore(best, _user.id)));
        }

        public void ShowLeaderboardUI(string board)
        {
            // Only logs the stored best, where the plugin opens its leaderboard screen.
            Debug.Log(LoadBest().TryGetValue(board, out long best)
                ? "[Play Games] leaderboard " + board + ": best " + best
                : "[Play Games] leaderboard " + board + ": no score yet");
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("[Play Games] achievements: none unlocked");
        }

        static Dictionary<string, long> LoadBest()
        {
            return File.Exists(ScoresFile)
                ? JsonSerializer.Deserialize<Dictionary<string, long>>(File.ReadAllText(ScoresFile))
                : new Dictionary<string, long>();
        }

        class LocalPlayer : ILocalUser
        {
            public string id { get { return "local-player"; } }
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                if (!authenticated)
                    Debug.Log("[Play Games] signed in as " + id);
                // Always succeeds with no sign-in flow, unlike the plugin, where sign-in can fail
                // or be cancelled.
                authenticated = true;
                callback?.Invoke(true);
            }
        }

        class PlayerScore : IScore
        {
            public long value { get; }
            public string userID { get; }

            public PlayerScore(long value, string userID)
            {
                this.value = value;
                this.userID = userID;
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }
    public enum LeaderboardStart { PlayerCentered }
    public enum LeaderboardCollection { Public }
    public enum LeaderboardTimeSpan { AllTime }

    public class LeaderboardScoreData
    {
        public IScore PlayerScore { get; }

        internal LeaderboardScoreData(IScore playerScore)
        {
            PlayerScore = playerScore;
        }
    }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
