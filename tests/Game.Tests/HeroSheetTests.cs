/*
 * Checks the hero sheet reached from the store: the title built from name, sex and level, the same
 * title in the reward window, and the shared picture saved as a PNG. A table of bracket edges is
 * run through both MyHeroUI and RoyalTittleData, which must give the same title index.
 * ReportedScores takes Social.Active's place to record what SocialManager.CheckScore sends to the
 * leaderboard.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityStandIn;
using Xunit;

public class HeroSheetTests : EngineTest
{
    [Fact]
    public void HeroSheetShowsTheTitleOfTheLevelAndSharesAPicture()
    {
        WriteSave(save =>
        {
            (save.HeroName, save.isSir, save.TutorialCamp) = ("ARTHUR", false, true);
            // Level 9 is the last level of bracket 1 (levels 5 to 9).
            save.statsPermanents.level = 9;
        });
        OpenMenu();

        Engine.Tap("Store");
        Engine.Tap("My Hero");
        Engine.Run(1);
        Assert.Equal("LADY ARTHUR <color=#A8A29A>the Stable Boy</color>", TextOf("Hero Title"));
        Assert.Equal("Level 9", TextOf("Hero Level"));

        // the same title in the title reward window
        var reward = new GameObject("Title Reward").AddComponent<RewardTitleUI>();
        reward.imgIcon = reward.gameObject.AddComponent<UnityEngine.UI.Image>();
        reward.titleData = Resources.Load<RoyalTittleData>("GameData/RoyalTittleData");
        reward.txtTitle = new GameObject("Title Reward Text").AddComponent<TMPro.TextMeshProUGUI>();
        reward.txtLevel = new GameObject("Title Reward Level").AddComponent<TMPro.TextMeshProUGUI>();
        reward.FillData(null, "Level 9");
        Assert.Equal("LADY ARTHUR\n<color=#A8A29A>the Stable Boy</color>!", reward.txtTitle.text);

        Assert.True(Engine.Tap("Share"));
        Assert.False(Engine.Find("Edit Name").activeSelf); // hidden from the picture
        Engine.Run(0.5f);
        // Exactly one picture, written to this test's own persistent data folder set up by
        // EngineTest.
        Assert.Single(Directory.GetFiles(SaveFolder, "*.png"));
        Assert.True(Engine.Find("Edit Name").activeSelf && !Engine.Find("Share Card").activeSelf);
        Assert.True(Engine.Tap("Close Hero") && Engine.Find("Store Screen").activeSelf);
    }

    [Fact]
    public void TitleChangesOnlyAtTheEdgesOfEachBracket()
    {
        var table = Resources.Load<RoyalTittleData>("GameData/RoyalTittleData");
        var sheet = new GameObject("Hero Sheet").AddComponent<MyHeroUI>();
        // The first and last level of brackets, each with its expected index: 4 gives 0 and 5
        // gives 1, and any level from 600 up stays at 36.
        var edges = new (int level, int title)[] { (1, 0), (4, 0), (5, 1), (9, 1), (10, 2), (19, 2), (90, 10), (99, 10), (100, 11),
            (114, 11), (115, 12), (199, 16), (200, 17), (239, 17), (240, 18), (599, 35), (600, 36), (5000, 36) };
        foreach (var edge in edges)
        {
            Assert.Equal(edge.title, sheet.GetIndexFromLvl(edge.level));
            Assert.Equal(edge.title, table.GetIndexFromLvl(edge.level));
        }
        // One title and one colour for each index from 0 to 36.
        Assert.Equal(37, table.tittle.Length);
        Assert.Equal(37, table.color.Length);
    }

    // The game's leaderboard as the service sees it: the scores reported to it
    class ReportedScores : ISocialPlatform
    {
        /// <summary>
        /// Keeps each reported score in call order; the board name and callback are ignored.
        /// </summary>
        public readonly List<long> reported = new List<long>();
        /// <summary>
        /// The local user is Play Games' own, so Authenticate goes through that platform.
        /// </summary>
        public ILocalUser localUser => PlayGamesPlatform.Instance.localUser;
        public void ReportScore(long score, string board, Action<bool> callback) => reported.Add(score);
    }

    [Fact]
    public void CheckScoreReportsOnlyAScoreAboveTheBest()
    {
        var scores = new ReportedScores();
        // Restored in finally so later code sees PlayGamesPlatform as the active platform again.
        Social.Active = scores;
        try
        {
            Social.localUser.Authenticate(null);
            // Sent to Play Games itself rather than to scores, this 500 becomes the best that
            // CheckScore compares with.
            PlayGamesPlatform.Instance.ReportScore(500, "ResourcesLeaderboardID", null);
            var social = new GameObject("SocialManager").AddComponent<SocialManager>();
            // 400 is below and 500 equal to the best, so neither is reported; only 501 is.
            social.CheckScore(400);
            social.CheckScore(500);
            social.CheckScore(501);
            Assert.Equal(new long[] { 501 }, scores.reported);
        }
        finally
        {
            Social.Active = PlayGamesPlatform.Instance;
        }
    }
}
