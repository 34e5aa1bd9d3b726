/*
 * Plays the game end to end through Game, which starts the example host on a temporary profile
 * folder, types commands such as tap, press, move, release, wait and look, and captures what the
 * game prints. Most facts open their own Game with a using declaration, so its Dispose runs when
 * the fact ends: it checks that no exception was printed and deletes the folder. Game redirects
 * the process-wide console and the host is static, so the facts run one at a time. The assertions
 * read the game three ways: the lines printed by look, analytics and vibration, objects found
 * through FindObjectOfType, and the profile as saved in PlayerPrefs.
 */
using System.IO;
using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's features, each played through the example host as a player does.
/// </summary>
public class GameplayTests
{
    [Fact]
    public void LaunchShowsTheMenuAndHiddenFirstPlatform()
    {
        using var game = new Game();
        string look = game.Do("look");
        Assert.Contains("text LevelText: LEVEL 1", look);
        Assert.Contains("text OrbsText: 0", look);
        Assert.Contains("VibroSpot: vibro_on", look);
        Assert.DoesNotContain("BestScoreText", look);
        Assert.Equal("play shop vibro", game.Buttons);
        Platform platform = game.GameData.CurrentPlatform;
        // The body is shown only once play is tapped, as PlayStartsTheRound checks.
        Assert.False(Child(platform.transform, "Body").activeSelf);
        Assert.Equal("background 0", Game.Find<BackgroundBehavior>().GetComponent<SpriteRenderer>().material.name);
        Assert.Equal(new Vector3(0, 140, 0), Camera.main.transform.position);
    }

    [Fact]
    public void PlayStartsTheRound()
    {
        using var game = new Game();
        string output = game.Do("tap play");
        Assert.Contains("[GameAnalytics] progression Start 1", output);
        Assert.Contains("[GameAnalytics] design first_game_start", output);
        // The first play on a fresh profile stores round 1 in the saved profile.
        Assert.Equal(1, game.Saved.roundNumber);
        // An empty list means no menu or screen button can be tapped while the round runs.
        Assert.Equal("", game.Buttons);
        Assert.Contains("image GameUILayer/ProgressBar 2/Section 1: fill 0.00", game.Do("look"));
        Ball ball = game.GameData.Ball;
        // A precision of 0 rounds both values to whole units, so 99.6 passes as 100 but 99.4
        // fails.
        Assert.Equal(100, ball.transform.position.y, 0);
        // The ball starts with a fast downward speed instead of falling from rest.
        Assert.True(ball.GetComponent<Rigidbody>().velocity.y < -19);
        Assert.True(Child(game.GameData.CurrentPlatform.transform, "Body").activeSelf);
        Assert.Equal(50, Object.FindObjectsOfType<SphereBehavior>().Length);
        // Level 1 has no cubes; TouchingACubeEndsTheRound needs level 51 to get them.
        Assert.Empty(Object.FindObjectsOfType<DeathTrigger>());
        game.Do("wait 1.1");
        // After 1.1 seconds the camera follows 30 units above the ball.
        Assert.Equal(ball.transform.position.y + 30, Camera.main.transform.position.y, 0);
        Assert.True(Object.FindObjectsOfType<ParticleSystem>().First(p => p.name == "FallParticles").isPlaying);
        Assert.Equal(128, Child(game.GameData.CurrentPlatform.transform.parent, "Decorations").transform.Cast<Transform>().Count());
    }

    [Fact]
    public void DraggingSteersTheBallHorizontally()
    {
        using var game = new Game();
        game.Do("tap play", "wait 0.5");
        Rigidbody body = game.GameData.Ball.GetComponent<Rigidbody>();
        // The drag is 270 of 1080 pixels, a quarter of the screen width; Game.Fall uses the same
        // scale of 20 units of speed per screen width, so 270 × 20 / 1080 gives the 5 checked
        // below.
        game.Do("press 540 960", "wait 0.05", "move 810 960", "wait 0.1");
        Assert.Equal(5, body.velocity.x, 1);
        Assert.True(body.velocity.y < -20);
        // A drag of 4460 pixels would give about 83 units by that scale, so a horizontal speed of
        // 10 shows a cap.
        game.Do("move 5000 960", "wait 0.03");
        Assert.Equal(10, new Vector3(body.velocity.x, 0, body.velocity.z).magnitude, 1);
    }

    [Fact]
    public void TheBallCollectsOrbsAndTheMagnetPullsThem()
    {
        using var game = new Game();
        game.Do("tap play", "wait 0.5");
        var orbs = Object.FindObjectsOfType<SphereBehavior>();
        Transform ball = game.GameData.Ball.transform;
        // The orb 1.5 below the ball is collected in the next 0.05 seconds; the one 6 below is
        // still out of reach then and is counted only after the extra second, so it was pulled in.
        orbs[0].transform.position = ball.position + Vector3.down * 1.5f;
        orbs[1].transform.position = ball.position + Vector3.down * 6f;
        string output = game.Do("wait 0.05");
        Assert.Contains("[Vibration] small", output);
        // One orb raises the wallet, the saved profile and the round's earned count together.
        Assert.Equal(1, game.GameData.Orbs);
        Assert.Equal(1, game.Saved.orbs);
        Assert.Equal(1, game.GameData.EarnedOrbs);
        Assert.Equal("1", game.Text("OrbsText"));
        Assert.Equal("1", game.Text("GameUILayer/CurrentScore(Clone)"));
        game.Do("wait 1");
        Assert.Equal(2, game.GameData.Orbs);
        // The collected orbs are destroyed, and a destroyed Object converts to false.
        Assert.False(orbs[0]);
        Assert.False(orbs[1]);
    }

    [Fact]
    public void HittingAPlatformScoresAndSpawnsTheNext()
    {
        using var game = new Game();
        game.Do("tap play");
        Platform first = game.GameData.CurrentPlatform;
        // Fall aims at the platform's centre, which scores 10 and shows PERFECT.
        game.Fall();
        Assert.Equal(10, game.GameData.Score);
        Platform next = game.GameData.CurrentPlatform;
        // The next platform spawns at least 49 units lower.
        Assert.True(next.transform.position.y < first.transform.position.y - 49);
        // A level-1 round has one section before the final platform, so the second platform is
        // already the final one.
        Assert.Contains("FinalPlatformComplex", next.transform.parent.name);
        Assert.Equal(1, game.GameData.CurrentSectionIndex);
        Rigidbody ball = game.GameData.Ball.GetComponent<Rigidbody>();
        Assert.Equal(30, new Vector3(ball.velocity.x, 0, ball.velocity.z).magnitude, 0);
        Assert.Contains("text PerfectText(Clone): PERFECT", game.Do("look"));
        Assert.Single(Object.FindObjectsOfType<Blot>());
        Assert.Contains("image GameUILayer/ProgressBar 2/Section 0: fill 1.00", game.Do("wait 2", "look"));
        Assert.Equal("10", game.Text("GameUILayer/ScoreText"));
        // The first platform is destroyed within five seconds of being hit.
        game.Do("wait 3");
        Assert.False(first);
    }

    [Fact]
    public void TheFinalPlatformPassesTheLevel()
    {
        using var game = new Game();
        game.Do("tap play");
        game.Fall();
        game.Fall();
        // Landing on the final platform stops the round at once, but the buttons show up only
        // later.
        Assert.False(game.GameData.isPlaying);
        game.Do("wait 2");
        Assert.Equal("", game.Buttons);
        // After 2.3 seconds in all the ball is gone and the level-complete screen shows its
        // buttons.
        game.Do("wait 0.3");
        Assert.False(game.GameData.Ball);
        int score = game.GameData.Score;
        // The first platform gave 10, so the final one gave at least 50.
        Assert.True(score >= 60);
        Assert.Equal(score.ToString(), game.Text("LevelCompleteScreen/BestScoreText"));
        Assert.Equal(score.ToString(), game.Text("LevelCompleteScreen/ScoreText"));
        Assert.Equal(game.GameData.EarnedOrbs.ToString(), game.Text("LevelCompleteScreen/EarnedOrbs/EarnedOrbsText"));
        // The second button is x2 or x4, which X2OrX4MultipliesTheEarnedOrbsThenGoesOn reads
        // before tapping it.
        Assert.Matches("^x1 x[24]$", game.Buttons);
    }

    [Fact]
    public void X1GoesToTheNextLevelKeepingTheScore()
    {
        using var game = new Game();
        game.Do("tap play");
        game.PassLevel();
        int score = game.GameData.Score;
        string output = game.Do("tap x1");
        Assert.Contains("[GameAnalytics] design first_game_completed", output);
        Assert.Contains("[Facebook] round_win round=1", output);
        Assert.Contains($"[GameAnalytics] progression Complete 1 0 score={score}", output);
        Assert.Equal(2, game.Saved.level);
        Assert.Equal("LEVEL 2", game.Text("LevelText"));
        Assert.Equal("play shop vibro", game.Buttons);
        // x1 keeps the running score but clears the orbs earned in the round.
        Assert.Equal(score, game.GameData.Score);
        Assert.Equal(0, game.GameData.EarnedOrbs);
        Assert.False(Child(game.GameData.CurrentPlatform.transform, "Body").activeSelf);
    }

    [Fact]
    public void X2OrX4MultipliesTheEarnedOrbsThenGoesOn()
    {
        using var game = new Game();
        game.Do("tap play", "wait 0.5");
        var orbs = Object.FindObjectsOfType<SphereBehavior>();
        // An orb placed just under the ball makes earned at least 1, so the multiplied amount
        // differs from the plain one.
        orbs[0].transform.position = game.GameData.Ball.transform.position + Vector3.down;
        game.PassLevel();
        int earned = game.GameData.EarnedOrbs;
        int score = game.GameData.Score;
        // The buttons read like "x1 x2", so the second word is the multiplier shown.
        string button = game.Buttons.Split(' ')[1];
        int times = button == "x2" ? 2 : 4;
        string output = game.Do("tap " + button);
        Assert.Contains("[Appodeal] show rewarded_video", output);
        Assert.Contains($"[Facebook] multiplier_clicked currency={earned} multiplier={times}", output);
        // Collected orbs are already in the wallet, so the multiplier adds the rest: with 1 earned
        // and x2 the wallet holds 2, not 1 + 2.
        Assert.Equal(earned * times, game.GameData.Orbs);
        Assert.Equal((earned * times).ToString(), game.Text("LevelCompleteScreen/EarnedOrbs/EarnedOrbsText"));
        Assert.Equal("", game.Buttons);
        game.Do("wait 2.1");
        Assert.Equal("LEVEL 2", game.Text("LevelText"));
        Assert.Equal(earned * times, game.Saved.orbs);
    }

    [Fact]
    public void MissingThePlatformEndsTheRound()
    {
        using var game = new Game();
        game.Do("tap play");
        // Dragging away from the platform makes the ball miss it.
        game.Fall(away: true);
        Assert.Contains("[Vibration] series", game.Output);
        Assert.Equal("target_miss", game.GameData.GetFailReason());
        Assert.Equal("continue skip", game.Buttons);
        // The regex takes one of 10% to 49%, as the level was left before its first platform.
        Assert.Matches("^[1-4][0-9]%$", game.Text("DeathScreen/LevelProgressText"));
    }

    [Fact]
    public void TouchingACubeEndsTheRound()
    {
        // A saved level of 51 makes the round spawn cubes.
        using var game = new Game(profile: "{\"level\":51}");
        game.Do("tap play", "wait 1.1");
        Ball ball = game.GameData.Ball;
        var cubes = Object.FindObjectsOfType<DeathTrigger>();
        Assert.InRange(cubes.Length, 7, 13);
        // Two units under the falling ball, the cube is hit within the next 0.05 seconds.
        cubes[0].transform.position = ball.transform.position + Vector3.down * 2;
        game.Do("wait 0.05");
        Assert.False(ball);
        Assert.Equal("cube_collision", game.GameData.GetFailReason());
        // The death effect takes the colour of the ball.
        Assert.Equal(game.GameData.CurrentBallColor, Game.Find<DeathVFX>().GetComponent<ParticleSystemRenderer>().material.color);
        Assert.Equal("continue skip", game.Buttons);
        game.Do("tap continue", "wait 0.5");
        Object.FindObjectsOfType<DeathTrigger>()[0].transform.position = game.GameData.Ball.transform.position + Vector3.down * 2;
        game.Do("wait 0.05");
        // Continue is offered again after a second death in the same round.
        Assert.Equal("continue skip", game.Buttons);
        Vector3 camera = Camera.main.transform.position;
        game.Do("wait 1");
        // After death the camera stays where it was.
        Assert.Equal(camera, Camera.main.transform.position);
    }

    [Fact]
    public void ContinueResumesTheSection()
    {
        using var game = new Game();
        game.Do("tap play");
        game.Fall();
        // Dying at the final platform, after the first one was hit.
        game.Fall(away: true);
        string output = game.Do("tap continue");
        Assert.Contains("[GameAnalytics] design rewarded_started_continue", output);
        Assert.True(game.GameData.Ball);
        // Continue brings the ball back at the section it died in, not at the start.
        Assert.Equal(1, game.GameData.CurrentSectionIndex);
        Assert.Contains("FinalPlatformComplex", game.GameData.CurrentPlatform.transform.parent.name);
        Assert.Equal("", game.Buttons);
        game.Fall();
        game.Do("wait 2.3");
        Assert.Matches("^x1 x[24]$", game.Buttons);
    }

    [Fact]
    public void DeathButtonsRestartTheLevel()
    {
        using var game = new Game();
        game.Do("tap play", "wait 0.5");
        // An orb is collected first so the death screen has earned orbs to multiply.
        Object.FindObjectsOfType<SphereBehavior>()[0].transform.position = game.GameData.Ball.transform.position + Vector3.down;
        game.Fall();
        game.Fall(away: true);
        game.Do("tap skip");
        string button = game.Buttons.Split(' ')[1];
        // The death screen's buttons read like "death-x1 death-x2"; the second word is the
        // multiplier.
        int times = button == "death-x2" ? 2 : 4;
        int earned = game.GameData.EarnedOrbs;
        int score = game.GameData.Score;
        Assert.Equal(earned.ToString(), game.Text("DeathScreen/EarnedOrbs/EarnedOrbsText"));
        game.Do("tap " + button);
        Assert.Equal(earned * times, game.GameData.Orbs);
        string output = game.Do("wait 2.1");
        // The Fail event is printed only after the 2.1-second wait, with the score from before the
        // restart.
        Assert.Contains($"[GameAnalytics] progression Fail 1 target_miss score={score}", output);
        // Failing restarts the same level from a score of 0.
        Assert.Equal(0, game.GameData.Score);
        Assert.Equal("LEVEL 1", game.Text("LevelText"));
        game.Do("tap play");
        game.Fall(away: true);
        game.Do("tap skip");
        // death-x1 also reports the failure and leads straight back to the menu.
        Assert.Contains("progression Fail 1 target_miss", game.Do("tap death-x1"));
        Assert.Equal("play shop vibro", game.Buttons);
    }

    [Fact]
    public void VibroTogglesAndIsRemembered()
    {
        using var game = new Game();
        string output = game.Do("tap vibro");
        Assert.Contains("design vibro_button_pressed_off", output);
        // Turning vibration off doesn't vibrate; turning it on vibrates once as feedback.
        Assert.DoesNotContain("[Vibration]", output);
        Assert.False(game.Saved.canVibrate);
        Assert.Contains("VibroSpot: vibro_off", game.Do("look"));
        // Restart starts the host again on the same folder, so the saved setting is read back.
        game.Restart();
        Assert.Contains("VibroSpot: vibro_off", game.Do("look"));
        output = game.Do("tap vibro");
        Assert.Contains("[Vibration] small", output);
        Assert.Contains("design vibro_button_pressed_on", output);
    }

    [Fact]
    public void TheShopSellsAndPicksSkins()
    {
        // The saved profile starts with 50 orbs.
        using var game = new Game(profile: "{\"orbs\":50}");
        game.Do("tap shop", "wait 0.05");
        string look = game.Do("look");
        Assert.Contains("image SkinButton 0/PickedStroke", look);
        Assert.Contains("image SkinButton 1/LockedImage: lock", look);
        Assert.Contains("text SkinButton 1/PriceField/PriceText: 20", look);
        // skin3 is not bought: the balance is still 50 when skin2 then costs 40, leaving the 10
        // checked below.
        Assert.Contains("[Vibration] smash", game.Do("tap skin3"));
        string output = game.Do("tap skin2");
        Assert.Contains("[GameAnalytics] resource Sink currency=Money amount=40 itemType=Shop itemId=SkinBought", output);
        Assert.Contains("[GameAnalytics] design skin_bought value=2", output);
        Assert.Equal("10", game.Text("OrbsText"));
        Assert.True(game.Saved.openedSkins[2]);
        Assert.Contains("image SkinButton 2/PickedStroke", game.Do("look"));
        // Tapping an owned skin picks it without charging.
        game.Do("tap skin0");
        Assert.Equal(0, game.Saved.skinIndex);
        game.Do("tap skin2", "tap back", "wait 0.05");
        Assert.Contains("shop_back_button_pressed", game.Output);
        // The skin last picked is the one the ball wears in the next round.
        Assert.Contains("skin: Skin 2(Clone)", game.Do("tap play", "look"));
    }

    [Fact]
    public void TheProfileSurvivesARestart()
    {
        using var game = new Game();
        game.Do("tap play");
        game.PassLevel();
        game.Do("tap x1", "tap vibro");
        int best = game.GameData.BestScore;
        // Level, best score and the vibration setting survive, while the round count read back is
        // 1.
        game.Restart();
        Assert.Contains("text LevelText: LEVEL 2", game.Do("look"));
        Assert.Equal(best.ToString(), game.Text("Menu/BestScore/BestScoreText"));
        Assert.False(game.GameData.CanVibrate);
        Assert.Equal(1, game.GameData.RoundNumber);
    }

    [Fact]
    public void AnalyticsReachBothSdks()
    {
        using var game = new Game();
        game.Do("tap play");
        game.Fall(away: true);
        // The skip then death-x1 path on a score of 0 sends each event to both analytics outputs.
        string output = game.Do("tap skip", "tap death-x1");
        Assert.Contains("[GameAnalytics] progression Fail 1 target_miss score=0", output);
        Assert.Contains("[Facebook] round_failed level=1 reason=target_miss score=0", output);
        Assert.Contains("[Facebook] round_failed round=1 score=0 reason=target_miss", output);
        // A level failed with no orbs still reports a Source of 0.
        Assert.Contains("[GameAnalytics] resource Source currency=Money amount=0 itemType=Game itemId=LevelPassed", output);
        Assert.Contains("[Facebook] Source action=Source currency=Money amount=0 itemType=Game itemId=LevelPassed", output);
        Assert.Contains("[GameAnalytics] design get_x1_button_pressed", output);
        Assert.Contains("[Facebook] get_x1_button_pressed", output);
        Assert.Contains("[Facebook] round_start", game.Output);
    }

    /// <summary>
    /// Looks at direct children only; First throws if none has the name, which fails the fact.
    /// </summary>
    private static GameObject Child(Transform parent, string name)
    {
        return parent.Cast<Transform>().First(t => t.name == name).gameObject;
    }

    [Fact]
    public void LoadingAsksForTheConsentSceneFirst()
    {
        using var game = new Game();
        // Reset and AddScene leave only the loading scene in the build, so each scene it asks for
        // next fails to load and prints an error, which Dispose allows, as it rejects only
        // exceptions.
        Engine.Reset();
        Engine.AddScene("loading", () => new GameObject("Loading").AddComponent<loading>());
        SceneManager.LoadScene(0);
        // Without a stored result_gdpr the loading scene asks for the consent scene.
        Assert.Contains("[Error] Scene 'GDPR' couldn't be loaded", game.Do("wait 0.1"));
        // With a stored result it asks for the demo scene instead.
        PlayerPrefs.SetInt("result_gdpr", 1);
        SceneManager.LoadScene("loading");
        Assert.Contains("[Error] Scene 'AppodealDemo' couldn't be loaded", game.Do("wait 0.1"));
    }

    [Fact]
    public void TheDigitValidatorTakesDigitsOnly()
    {
        var validator = new TMPro.TMP_DigitValidator();
        string text = "";
        int pos = 0;
        // A digit is returned and the caret moves one place.
        Assert.Equal('7', validator.Validate(ref text, ref pos, '7'));
        Assert.Equal(1, pos);
        // Anything else gives the zero character and leaves the caret where it was.
        Assert.Equal((char)0, validator.Validate(ref text, ref pos, 'x'));
        Assert.Equal(1, pos);
    }

    [Fact]
    public void SceneEffectsPlay()
    {
        using var game = new Game();
        // The fingerprint hint is on the menu until the first press.
        Assert.Contains("image Menu/Fingerprint", game.Do("look"));
        Transform decoration = Child(game.GameData.CurrentPlatform.transform.parent, "Decorations").transform.GetChild(0);
        float low = decoration.position.y;
        game.Do("wait 0.6");
        // In 0.6 seconds the decorations rise by more than 2900 units.
        Assert.True(decoration.position.y > low + 2900);
        Vector3 platform = game.GameData.CurrentPlatform.transform.position;
        Assert.All(decoration.parent.Cast<Transform>(), d =>
        {
            Vector3 offset = d.position - platform;
            // Each decoration ends 1000 to 2200 above the platform and about 10 units or more away
            // from it sideways.
            Assert.InRange(offset.y, 1000, 2200);
            Assert.True(new Vector3(offset.x, 0, offset.z).magnitude > 9.99f);
        });
        Transform background = Game.Find<BackgroundBehavior>().transform;
        // The background sits 990 units in front of the camera with a height scale of 1188.
        Assert.Equal(Camera.main.transform.position + Vector3.forward * 990, background.position);
        Assert.Equal(1188, background.localScale.y, 0);
        game.Do("press 540 960", "wait 0.05");
        Assert.DoesNotContain("Fingerprint", game.Do("look"));
        game.Do("release", "tap play", "wait 2.1");
        // Two seconds into the round the decorations no longer ignore physics.
        Assert.False(decoration.GetComponent<Rigidbody>().isKinematic);
        Ball ball = game.GameData.Ball;
        // The ball's third child is the skin, coloured like the ball.
        Transform skin = ball.transform.GetChild(2);
        Assert.Equal(game.GameData.CurrentBallColor, skin.GetComponent<MeshRenderer>().material.color);
        Vector3 turned = skin.rotation.eulerAngles;
        Transform halo = Game.Find<PermanentRotation>().transform;
        Vector3 haloTurned = halo.rotation.eulerAngles;
        game.Do("wait 0.1");
        // Both the skin and the halo keep turning while the round runs.
        Assert.NotEqual(turned, skin.rotation.eulerAngles);
        Assert.NotEqual(haloTurned, halo.rotation.eulerAngles);
        game.Fall();
        Blot blot = Game.Find<Blot>();
        // The blot left by a hit starts below half size and grows to full size within 0.4 seconds.
        Assert.True(blot.transform.localScale.x < 0.5f);
        game.Do("wait 0.4");
        Assert.Equal(Vector3.one, blot.transform.localScale);
        game.Do("wait 0.2");
        // Gravity is on for the decorations by then.
        Assert.True(decoration.GetComponent<Rigidbody>().useGravity);
        Assert.Equal(game.GameData.CurrentBallColor, blot.GetComponent<SpriteRenderer>().color);
        game.Fall(away: true);
        Assert.Contains("image DeathScreen/Flash", game.Do("look"));
        // The death flash is gone 0.6 seconds after death.
        Assert.DoesNotContain("image DeathScreen/Flash", game.Do("wait 0.6", "look"));
    }
}
