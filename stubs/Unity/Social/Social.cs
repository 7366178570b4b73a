// Stands in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the sign-in and leaderboard service the game reaches through Social.Active.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform _active;

        // Until a platform is activated, Unity's built-in local platform: here the same one-player service.
        public static ISocialPlatform Active
        {
            get { return _active ?? (_active = GooglePlayGames.PlayGamesPlatform.Instance); }
            set { _active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }

    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        long value { get; }
        string userID { get; }
    }

    public interface ILeaderboard
    {
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        // Game Center exists only on iOS devices: nothing to show here.
        public static void ShowDefaultAchievementCompletionBanner(bool value)
        {
        }
    }
}
