/*
 * Tests the game's rules and the Talritix SDK facade by driving a headless Game harness. The
 * facade is reached through Talritix.CREATOR and covers prefs, cooldowns, ad gating by mode and
 * frequency, and logged events. GameData checks cover level tiers, progress, colour gammas,
 * scoring, rewards and profile loading. Each test builds its own Game in a using declaration, so
 * its state is disposed when the test ends. Side effects are checked through the text the harness
 * records, either all at once (Output) or for a single call (Printed).
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that play rests on, and the SDK facade.
/// </summary>
public class RulesTests
{
    /// <summary>
    /// Records every ad callback as a string so a test can compare their exact order. Both ad kinds
    /// write "shown" into the same list, so Heard is cleared between shows.
    /// </summary>
    private class Listener : IRewardedVideoAdListener, IInterstitialAdListener
    {
        public readonly List<string> Heard = new List<string>();
        public void onRewardedVideoShown() => Heard.Add("shown");
        public void onRewardedVideoFinished(double amount, string name) => Heard.Add("finished");
        public void onRewardedVideoClosed(bool finished) => Heard.Add("closed " + finished);
        public void onInterstitialShown() => Heard.Add("shown");
        public void onInterstitialClosed() => Heard.Add("closed");
    }

    [Fact]
    public void TheSdkFacadeKeepsPrefsDataAndCooldownsAndSendsEvents()
    {
        using var game = new Game();
        Talritix.Talritix sdk = Talritix.CREATOR.GetTalritix();
        sdk.SavePrefData("name", "ball");
        sdk.SavePrefData("volume", 7);
        sdk.SavePrefData("music", true);
        Assert.Equal("ball", sdk.GetPrefStringData("name"));
        Assert.Equal(7, sdk.GetPrefIntData("volume"));
        Assert.True(sdk.GetPrefBoolData("music"));
        sdk.SaveUserData("profile", new UserData { orbs = 5, level = 3 });
        Assert.Equal(3, sdk.GetUserData("profile", new UserData()).level);
        sdk.NotifyRewardReceived();
        // The reward cooldown restarts at 7200 seconds; the range allows a few seconds to pass
        // between the notify and the read.
        Assert.InRange(sdk.GetSecondsToReward(), 7195, 7200);
        var music = new GameObject("Music").AddComponent<AudioSource>();
        Assert.False(sdk.ToggleSound(music));
        sdk.EnableSound(music, true);
        Assert.False(music.mute);
        sdk.NavigateToStorePage();
        sdk.NavigateToFacebookPage();
        sdk.FireErrorEvent("broken");
        string output = game.Output;
        // Store and Facebook navigation are checked only through the OpenURL lines they log. The
        // error event is expected to reach both GameAnalytics and Facebook.
        Assert.Contains("[Application] OpenURL " + TalritixAppConfig.RATE_URL, output);
        Assert.Contains("[Application] OpenURL " + TalritixAppConfig.FB_URL, output);
        Assert.Contains("[GameAnalytics] error Error broken", output);
        Assert.Contains("[Facebook] broken", output);
        // Both ad kinds report loaded in a fresh harness; the death-screen test switches rewarded
        // off to change that.
        Assert.True(sdk.GetRewardedLoaded());
        Assert.True(sdk.GetInterstitialLoaded());
    }

    /// <summary>
    /// Level 5 gets no cubes, level 20 four to six, and level 51 seven to thirteen. The property is
    /// read twenty times so any variation between reads stays inside the tier.
    /// </summary>
    [Theory]
    [InlineData(5, 0, 0)]
    [InlineData(20, 4, 6)]
    [InlineData(51, 7, 13)]
    public void CubesGrowByLevelTier(int level, int min, int max)
    {
        using var game = new Game();
        game.GameData.Level = level;
        for (int i = 0; i < 20; i++)
        {
            Assert.InRange(game.GameData.CubesAmount, min, max);
        }
    }

    /// <summary>
    /// The bar switches between levels 9 and 10, from ProgressBar 2 with one section to ProgressBar
    /// 3 with two; level 30 gets ProgressBar 5 with four sections.
    /// </summary>
    [Theory]
    [InlineData(9, 1, "ProgressBar 2")]
    [InlineData(10, 2, "ProgressBar 3")]
    [InlineData(30, 4, "ProgressBar 5")]
    public void TheLevelChoosesTheBarAndSections(int level, int sections, string bar)
    {
        using var game = new Game();
        game.GameData.Level = level;
        Assert.Equal(bar, game.GameData.AppropriateProgressBar.name);
        Assert.Equal(sections, game.GameData.CountOfSections);
    }

    [Fact]
    public void LevelProgressSplitsTheLevelIntoWholePercents()
    {
        using var game = new Game();
        // Play is started first so DistanceFromBallToPlatform is read from a running level.
        game.Do("tap play", "wait 0.1");
        GameData data = game.GameData;
        data.CountOfSections = 2;
        data.CurrentSectionIndex = 1;
        // Setting the base to twice the current distance puts the ball halfway through the
        // section; with these fields the expected progress is 49.5.
        data.BaseDistanceToFinishSection = data.DistanceFromBallToPlatform * 2;
        Assert.Equal(49.5f, data.LevelProgress, 2);
    }

    [Theory]
    [InlineData(10, 9)]
    [InlineData(11, 0)]
    [InlineData(23, 2)]
    public void ColourGammasWrapEveryTenLevels(int level, int gamma)
    {
        using var game = new Game();
        game.GameData.Level = level;
        // Setting Level alone does not update the gamma here, so it is recalculated explicitly.
        game.GameData.CalculateCurrentGamma();
        Assert.Equal(gamma, game.GameData.CurrentGammaIndex);
    }

    [Fact]
    public void APlatformMultipliesTheFallsScore()
    {
        // With a level-2 profile, three falls raise CurrentScore to 6. IncreaseScore(3) then turns
        // that into 24 points of Score and resets CurrentScore to zero.
        using var game = new Game(profile: "{\"level\":2}");
        game.Do("tap play", "wait 0.1");
        var core = Game.Find<GameCore>();
        for (int i = 0; i < 3; i++)
        {
            core.IncreaseOrbsAndCurrentScoreCount();
        }
        Assert.Equal(6, game.GameData.CurrentScore);
        core.IncreaseScore(3);
        Assert.Equal(24, game.GameData.Score);
        Assert.Equal(0, game.GameData.CurrentScore);
    }

    [Fact]
    public void RewardsAddOneOrThreeMoreCopiesOfTheEarnedOrbs()
    {
        using var game = new Game();
        GameData data = game.GameData;
        var core = Game.Find<GameCore>();
        // Each reward adds copies of EarnedOrbs to both counters. X2 adds one copy, so 10 becomes
        // 20. X4 then adds three copies of 20, so 20 + 60 = 80.
        data.NEXT_GAME_IS = -1;
        data.Orbs = 10;
        data.EarnedOrbs = 10;
        core.RewardedGetX2();
        Assert.Equal(20, data.Orbs);
        Assert.Equal(20, data.EarnedOrbs);
        core.RewardedGetX4();
        Assert.Equal(80, data.Orbs);
        Assert.Equal(80, data.EarnedOrbs);
    }

    [Fact]
    public void LoadingTheProfileOpensTheFirstSkinAndKeepsMissingDefaults()
    {
        // The profile lists only a level and skins. The first skin is opened even though it is
        // stored false, and CanVibrate takes its default of true. The gamma is computed during
        // load (level 7 gives 6).
        using var game = new Game(profile: "{\"level\":7,\"openedSkins\":[false,true]}");
        Assert.Equal(7, game.GameData.Level);
        Assert.Equal(new[] { true, true }, game.GameData.OpenedSkins);
        Assert.True(game.GameData.CanVibrate);
        Assert.Equal(6, game.GameData.CurrentGammaIndex);
    }

    [Fact]
    public void AnInvalidFailReasonKeepsTheLastOne()
    {
        using var game = new Game();
        game.GameData.SetFailReason(GameData.FAIL_CUBE_COLLISION);
        Assert.Equal("cube_collision", game.GameData.GetFailReason());
        // Reason 7 is rejected with a printed message, and the previous reason stays in place.
        Assert.Contains("Fail Reason Set Invalid", game.Printed(() => game.GameData.SetFailReason(7)));
        Assert.Equal("cube_collision", game.GameData.GetFailReason());
        game.GameData.SetFailReason(GameData.FAIL_TARGET_MISS);
        Assert.Equal("target_miss", game.GameData.GetFailReason());
    }

    [Fact]
    public void CooldownsRunOutAndReadZeroOnBadValues()
    {
        using var game = new Game();
        Talritix.Talritix sdk = Talritix.CREATOR.GetTalritix();
        sdk.NotifyChallengePlayed();
        // The challenge cooldown restarts at 43200 seconds and the sync cooldown at 18000.
        Assert.InRange(sdk.GetSecondsToChallenge(), 43195, 43200);
        sdk.NotifyPositionSync();
        Assert.InRange(sdk.GetSecondsToSync(), 17995, 18000);
        // A reward three hours old gives 7200 - 10800 = -3600; the remaining time is not clamped
        // at zero.
        sdk.SavePrefData("time_last_reward", (SUtils.GetSeconds(DateTime.Now) - 3 * 3600).ToString());
        Assert.InRange(sdk.GetSecondsToReward(), -3605, -3595);
        // A stored value that is not numeric reads as zero seconds.
        sdk.SavePrefData("time_last_reward", "soon");
        Assert.Equal(0, sdk.GetSecondsToReward());
    }

    [Fact]
    public void AdsFollowTheModeAndTheFrequency()
    {
        using var game = new Game();
        Talritix.Talritix sdk = Talritix.CREATOR.GetTalritix();
        // The private banner timestamp is set 11 seconds back so the first banner passes the
        // frequency check. The second call, made right after, shows nothing.
        typeof(AppodealUtils).GetField("lastBannerAppearanceTimestamp", BindingFlags.NonPublic | BindingFlags.Static)
            .SetValue(null, SUtils.GetSeconds(DateTime.Now) - 11);
        Assert.Contains("[Appodeal] show banner_bottom", game.Printed(() => sdk.ShowBanner()));
        Assert.DoesNotContain("show", game.Printed(() => sdk.ShowBanner()));
        var listener = new Listener();
        sdk.ShowRewardedVideo(listener);
        // In the default mode a rewarded video reports shown, finished and closed with true, while
        // an interstitial reports only closed.
        Assert.Equal(new[] { "shown", "finished", "closed True" }, listener.Heard);
        listener.Heard.Clear();
        sdk.ShowInterstitial(listener);
        Assert.Equal(new[] { "closed" }, listener.Heard);

        // Switching to no-ads hides the banner and stores the mode under ads_mode. Rewarded videos
        // still play in full in that mode.
        Assert.Contains("[Appodeal] hide banner_bottom", game.Printed(() => sdk.ChangeAdsMode(AppodealUtils.MODE_NO_ADS)));
        Assert.Equal(AppodealUtils.MODE_NO_ADS, sdk.GetPrefIntData("ads_mode"));
        listener.Heard.Clear();
        sdk.ShowRewardedVideo(listener);
        Assert.Equal(3, listener.Heard.Count);

        sdk.ChangeAdsMode(AppodealUtils.MODE_NO_ADS_EXTENDED);
        listener.Heard.Clear();
        // The extended no-ads mode shows nothing and only reports closed with false.
        Assert.DoesNotContain("show", game.Printed(() => sdk.ShowRewardedVideo(listener)));
        Assert.Equal(new[] { "closed False" }, listener.Heard);
    }

    [Fact]
    public void OnlyAStoredOneReadsAsTrue()
    {
        using var game = new Game();
        Talritix.Talritix sdk = Talritix.CREATOR.GetTalritix();
        // A stored 2 reads as false; only 1 counts as true.
        sdk.SavePrefData("flag", 2);
        Assert.False(sdk.GetPrefBoolData("flag"));
        sdk.SavePrefData("flag", 1);
        Assert.True(sdk.GetPrefBoolData("flag"));
        sdk.SavePrefData("flag", false);
        Assert.False(sdk.GetPrefBoolData("flag"));
    }

    [Fact]
    public void ExactlyEnoughOrbsBuyASkin()
    {
        using var game = new Game(profile: "{\"orbs\":20}");
        // Twenty orbs buy skin1 exactly, leaving zero orbs and making it the selected skin.
        game.Do("tap shop", "wait 0.05", "tap skin1");
        Assert.Equal(0, game.Saved.orbs);
        Assert.Equal(1, game.Saved.skinIndex);
    }

    [Fact]
    public void WithoutALoadedAdDeathGoesToTheOrbsScreen()
    {
        using var game = new Game();
        // With no rewarded ad loaded, a fall away from the platform leads to a death screen
        // offering only the x1 button, with a score of 0.
        Appodeal.SetLoaded(Appodeal.REWARDED_VIDEO, false);
        game.Do("tap play");
        game.Fall(away: true);
        Assert.Equal("death-x1", game.Buttons);
        Assert.Contains("text DeathScreen/Score/ScoreText: 0", game.Do("look"));
    }
}
