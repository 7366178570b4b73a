/*
 * Starts Google Play Games with saved games enabled, makes it the active Social platform, and
 * signs in when the component starts. Score submission goes through CheckScore, which loads the
 * player's leaderboard entry and submits only when there is no entry or the new score is higher.
 * The leaderboard and achievements screens open only for a signed-in user; otherwise they start a
 * sign-in instead.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using UnityEngine.SocialPlatforms.GameCenter;

public class SocialManager : Singleton<SocialManager>
{
    private ILeaderboard _leaderboard;

    private string leaderboardId = "ResourcesLeaderboardID";

    void Start()
    {
        // Saved games must be enabled here for the SavedGame calls in SaveManager; Activate makes
        // Play Games the Social.Active that those casts rely on.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
        LoginGooglePlay();
    }

    public void LoginGooglePlay()
    {
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                }
                else
                {
                    Debug.LogWarning("Failed to sign in with Google Play Games.");
                }
            });
        }
    }

    public void LoginGameCenter()
    {
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    print("Login successful on Game Center!");
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
                }
                else if (Social.localUser.authenticated)
                {
                    print("Login successful on Game Center! (when not success)");
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);

                }
                else
                {
                    Debug.LogWarning("Failed to sign in with Game Center");
                }
            });
        }
    }

    public void PushRanking(int value)
    {
        if (Social.localUser.authenticated)
        {
            // The result of the submission is ignored.
            Social.ReportScore(value, leaderboardId, (bool success) =>
            {
            });
        }
    }

    public void CheckScore(int score)
    {
        if (Social.localUser.authenticated)
        {
            // PlayerCentered with a row count of 1 fetches the player's own entry into
            // PlayerScore.
            PlayGamesPlatform.Instance.LoadScores(leaderboardId, LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (data) =>
            {
                // A player with no entry yet always has the score submitted.
                if (data.PlayerScore == null)
                {
                    PushRanking(score);
                }
                else if (data.PlayerScore.userID.Equals(Social.localUser.id))
                {
                    // With 500 stored, a new 650 is submitted, while 500 or 400 changes nothing;
                    // an entry belonging to another user id is skipped.
                    if (score > data.PlayerScore.value)
                    {
                        PushRanking(score);
                    }
                    else if (score < data.PlayerScore.value)
                    {

                    }
                }
            });
        }
    }

    public void ShowRanking()
    {
        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboardId);
        }
        else
        {
            // When signed out, this starts a sign-in, and the leaderboard is not opened
            // afterwards.
            LoginGooglePlay();
        }
    }

    public void ShowAchievements()
    {
        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).ShowAchievementsUI();
        }
        else
        {
            LoginGooglePlay();
        }
    }

}
