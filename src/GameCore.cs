/*
 * Runs one gameplay session: it sets up the scene, starts a round, scores platform hits and
 * collected orbs, and ends the round as a pass or a game over. It then pays out rewarded-video
 * bonuses and moves on to a restart, the next level or a continue. Every component is found once
 * in Awake, and most shared state lives in GameData, which the other components also read. A round
 * always follows InitScene, then StartGame, then repeated PlatformWasHitted calls, until
 * LevelPassed or GameOver. After that, NextGame or RewardedContinue rebuilds the scene.
 */
using System.Collections;
using UnityEngine;

public class GameCore : MonoBehaviour
{
    // Controllers:
    private MainCore mainCore;
    /// <summary>
    /// Holds the state shared by every method here: score, orbs, level, section counters, flags,
    /// and the current ball and platform.
    /// </summary>
    private GameData gameData;
    private GameInput gameInput;
    private GameUI gameUI;
    private IndicatorUI indicatorUI;
    private GameCamera gameCamera;

    // Video:
    private RewardedProcessor rewardedProcessor;

    // Analytics:
    private AnalyticsManager analyticsManager;

    private void Awake()
    {
        // Lookups run in Awake so that InitScene, called from Start, finds every reference already
        // set.
        mainCore = FindObjectOfType<MainCore>();
        gameData = FindObjectOfType<GameData>();
        gameInput = FindObjectOfType<GameInput>();
        gameUI = FindObjectOfType<GameUI>();
        indicatorUI = FindObjectOfType<IndicatorUI>();
        gameCamera = FindObjectOfType<GameCamera>();
        rewardedProcessor = FindObjectOfType<RewardedProcessor>();
        analyticsManager = FindObjectOfType<AnalyticsManager>();
    }

    private void Start()
    {
        InitScene();
    }

    private void InitScene()
    {
        gameData.Background.Recolor();
        gameCamera.MoveToStartPosition();
        gameData.PlatformSpawner.StartSpawningPlatforms();
        // The first platform is spawned but disabled, and StartGame enables it.
        gameData.PlatformSpawner.SpawnPlatform();
        gameData.CurrentPlatform.Disable();
        gameData.isGameOver = false;
    }

    private void InitSceneOnContinue()
    {
        gameCamera.MoveToStartPosition();
        gameData.PlatformSpawner.StartSpawningPlatforms();

        // The current section gets the final platform when none remain after it; otherwise it gets
        // a regular one. With 5 sections, index 5 spawns the final platform and index 3 a regular
        // one. An index above the count spawns nothing.
        if (gameData.CurrentSectionIndex <= gameData.CountOfSections)
        {
            if (gameData.CountOfSections - gameData.CurrentSectionIndex == 0)
            {
                gameData.PlatformSpawner.SpawnFinalPlatform();
            }
            else
            {
                gameData.PlatformSpawner.SpawnPlatform();
            }
        }
    }

    // выполняется при возвращении обратно в игру и проигрывании рекламного ролика
    public void RewardedGetX2()
    {
        // Orbs already counted EarnedOrbs once while collecting, so adding them once more gives a
        // doubled total. With 10 earned, Orbs gains 10 and EarnedOrbs shows 20.
        gameData.Orbs += gameData.EarnedOrbs;
        gameData.EarnedOrbs *= 2;
        indicatorUI.UpdateOrbs();
        PlayAddMoneyAnim();
    }

    private void PlayAddMoneyAnim()
    {
        // Only the restart and next-level states update a screen; any other value leaves the UI
        // unchanged.
        switch (gameData.NEXT_GAME_IS)
        {
            case GameData.NEXT_GAME_IS_RESTART:
                gameUI.UpdateDeathScreen();
                gameUI.DisableDeathXButtons();
                gameUI.DeathPlayXXEarnedOrbsAnim();
                break;

            case GameData.NEXT_GAME_IS_NEXT_LEVEL:
                gameUI.UpdateLevelPassedScreen();
                gameUI.DisableLevelPassedXButtons();
                gameUI.LevelPassedPlayXXEarnedOrbsAnim();
                break;
        }
    }

    public void RewardedGetX4()
    {
        // Adding 3× on top of the orbs already collected gives 4× in total. With 10 earned, Orbs
        // gains 30 and EarnedOrbs becomes 40.
        gameData.Orbs += gameData.EarnedOrbs * 3;
        gameData.EarnedOrbs *= 4;
        indicatorUI.UpdateOrbs();
        PlayAddMoneyAnim();
    }

    public void NextGame()
    {
        switch (gameData.NEXT_GAME_IS)
        {
            case GameData.NEXT_GAME_IS_RESTART: Restart(); break;
            case GameData.NEXT_GAME_IS_NEXT_LEVEL: NextLevel(); break;
        }
    }



    public void RewardedContinue()
    {
        StartCoroutine(RewardedContinueCoroutine());
    }

    IEnumerator RewardedContinueCoroutine()
    {
        // 1. clear scene
        ClearSceneOnContinue();

        // 2. init scene
        InitSceneOnContinue();

        // 3. start game
        StartGameOnContinue();
        yield return new WaitForSecondsRealtime(0f);
    }

    public void ShowRewardedX2()
    {
        // Stores which reward this video is for in gameData before the video is requested.
        gameData.REWARED_INDEX = GameData.REWARDED_X2;
        analyticsManager.RewardedStarted();
        gameData.Talritix.ShowRewardedVideo(rewardedProcessor);
    }

    public void ShowRewardedX4()
    {
        gameData.REWARED_INDEX = GameData.REWARDED_X4;
        analyticsManager.RewardedStarted();
        gameData.Talritix.ShowRewardedVideo(rewardedProcessor);
    }

    public void ShowRewardedContinue()
    {
        gameData.REWARED_INDEX = GameData.REWARDED_CONTINUE;
        analyticsManager.RewardedStarted();
        gameData.Talritix.ShowRewardedVideo(rewardedProcessor);
    }



    private void ClearScene()
    {
        gameInput.DeactivateController();
        gameData.PlatformSpawner.StopSpawningPlatforms();
        DestroyGameObjects();
        gameUI.DeactivateProgressBar();
        gameUI.HideDeathTab();
        gameUI.DeactivateGameUILayer();
        // Looked up on each call, because MenuUI is not cached in Awake.
        FindObjectOfType<MenuUI>().ActivateMenuLayer();
        gameData.FallParticleManager.StopEmissionAndClearParticles();
    }

    private void ClearSceneOnContinue()
    {
        // Unlike ClearScene, a continue keeps the game UI, progress bar and menu state as they
        // are, so the round resumes in place.
        DestroyGameObjects();
        gameInput.DeactivateController();
        gameUI.HideDeathTab();
        gameData.FallParticleManager.StopEmissionAndClearParticles();
    }

    private void ResetSessionProgress()
    {
        gameData.Score = 0;
        gameData.CurrentScore = 0;
        gameData.EarnedOrbs = 0;
    }

    /// <summary>
    /// Score is kept, so it builds up across levels; only Restart clears it.
    /// </summary>
    private void ResetSessionProgressOnNextLevel()
    {
        gameData.CurrentScore = 0;
        gameData.EarnedOrbs = 0;
    }

    private void DestroyGameObjects()
    {
        // Unity's bool conversion is false for destroyed objects. The references are nulled so
        // that later null checks, such as in WaitUntilPlatformInitAndInitIt, see them as gone.
        if (gameData.Ball)
        {
            gameData.Ball.Destroy();
            gameData.Ball = null;
        }

        if (gameData.CurrentPlatform)
        {
            gameData.CurrentPlatform.Destroy();
            gameData.CurrentPlatform = null;
        }
    }

    public void StartGame()
    {
        analyticsManager.RoundStart();

        UpdateSectionProgress();
        gameData.isPlaying = true;
        gameUI.ActivateGameUILayer();
        gameUI.ActivateProgressBar();
        gameInput.ConnectController();
        SpawnBall();

        // Needs the platform that InitScene created; without it this line throws.
        gameData.CurrentPlatform.Enable();
        gameData.CurrentPlatform.InitObstacles();
        gameCamera.MoveAfterBall();
        gameData.CurrentPlatform.ActivateDelayedFallDownForDecorations();
        gameData.FallParticleManager.DelayedPlay();
    }

    public void StartGameOnContinue()
    {
        SpawnBall();
        UpdateSectionProgress();
        gameData.ProgressBar.ContinueShowingProgressOnContinue();
        gameUI.ActivateGameUILayer();
        gameInput.ConnectController();
        gameCamera.MoveAfterBall();
        // The platform for the continue may not exist yet, so its obstacles are set up through a
        // coroutine that polls every frame.
        StartCoroutine(WaitUntilPlatformInitAndInitIt());
        gameData.FallParticleManager.DelayedPlay();
        gameData.isPlaying = true;
        gameData.isGameOver = false;
    }

    private IEnumerator WaitUntilPlatformInitAndInitIt()
    {
        var done = false;
        do
        {
            // Obstacles are set up once, on the first frame the platform reference is present; the
            // loop then ends after that frame.
            if (gameData.CurrentPlatform != null)
            {
                gameData.CurrentPlatform.InitObstacles();
                gameData.CurrentPlatform.ActivateDelayedFallDownForDecorations();
                done = true;
            }
            yield return new WaitForEndOfFrame();
        } while (!done);
    }

    public void CameraConnectedToBall()
    {
    }

    private void UpdateSectionProgress()
    {
        gameData.OrbsCollectedInCurrentFall = 0;
        gameData.BaseDistanceToFinishSection = gameData.DistanceFromBallToPlatform;
        StartCoroutine(UpdateSectionProgressCoroutine());
    }

    private void SpawnBall()
    {
        gameData.Ball = Instantiate(gameData.BallPrefab, gameData.BallSpawnPosition.position + gameData.BallSpawnPositionOffset, Quaternion.identity).GetComponent<Ball>();
        gameData.Ball.StartPush();
    }

    // Корутина прогресса проёденного расстояния
    private IEnumerator UpdateSectionProgressCoroutine()
    {
        do
        {
            // BaseDistanceToFinishSection is raised while the distance keeps growing, and reset to
            // 0 when it does not. For example, with a start base of 20 and a distance of 20, the
            // base becomes 0. The next frame reads 18, which is above 0, so it continues and the
            // base becomes 18. A following reading of 16 is not above 18, so the loop stops.
            if (gameData.DistanceFromBallToPlatform > gameData.BaseDistanceToFinishSection)
            {
                gameData.BaseDistanceToFinishSection = gameData.DistanceFromBallToPlatform;
            }
            else
            {
                gameData.BaseDistanceToFinishSection = 0;
            }

            yield return new WaitForEndOfFrame();
        } while (gameData.DistanceFromBallToPlatform > gameData.BaseDistanceToFinishSection);
    }



    public void PlatformWasHitted(int platformMultiplier, int areaIndex)
    {
        analyticsManager.PlatformHitted(gameData.OrbsCollectedInCurrentFall, platformMultiplier);

        if (gameData.CanVibrate)
        {
            Vibration.VibrateSmash();
        }

        IncreaseScore(platformMultiplier);
        gameData.PerfectProcessor.SpawnPerfect(areaIndex);
        gameData.FallParticleManager.StopEmissionAndClearParticles();

        // With 5 sections, index 4 spawns the final platform, indexes below 4 spawn regular ones,
        // and index 5 passes the level.
        if (gameData.CurrentSectionIndex < gameData.CountOfSections)
        {
            if (gameData.CountOfSections - gameData.CurrentSectionIndex == 1)
            {
                gameData.PlatformSpawner.SpawnFinalPlatform();
            }
            else
            {
                gameData.PlatformSpawner.SpawnPlatform();
            }

            // Relies on the spawner having already replaced CurrentPlatform with the new platform,
            // so that the ball is pushed toward it.
            gameData.CurrentPlatform.InitObstacles();
            UpdateSectionProgress();
            gameData.ProgressBar.MoveToNextSection();
            gameData.Ball.PushThere(gameData.CurrentPlatform.transform.position);
            gameData.FallParticleManager.DelayedPlay();
        }
        else
        {
            gameData.ProgressBar.SetCurrentSectionPassed();
            gameData.ProgressBar.StopShowingProgress();
            LevelPassed();
        }

        // Runs in both branches; on a level pass the ball still exists here because its
        // destruction is delayed.
        gameData.Ball.ResetParticleRateOverTime();
    }

    private void LevelPassed()
    {
        gameInput.DeactivateController();
        gameCamera.StopMovingAfterBall();
        gameData.PlatformSpawner.StopSpawningPlatforms();
        gameData.Ball.DelayedDestroyOnLevelPassed();
        gameData.isPlaying = false;
        // Invoke takes the method name as a string, so renaming DelayedShowLevelPassed stops the
        // call without a compile error.
        Invoke("DelayedShowLevelPassed", 2.2f);
    }

    private void DelayedShowLevelPassed()
    {
        gameUI.HideInGameUI();
        // The best score is updated before the screen is shown, so the screen can display the new
        // value.
        CalculateBestScore();
        gameUI.ShowLevelPassed();
    }

    public void NextLevel()
    {
        analyticsManager.RoundCompleted();
        // Level is incremented before CalculateCurrentGamma so the new level's value is used.
        gameData.Level++;
        gameData.CalculateCurrentGamma();
        indicatorUI.UpdateIndicators();
        gameUI.HideLevelPassed();
        ClearScene();
        // EarnedOrbs is reported before ResetSessionProgressOnNextLevel sets it to zero.
        analyticsManager.EarnedOrbs(gameData.EarnedOrbs);
        ResetSessionProgressOnNextLevel();
        InitScene();
    }

    public void Restart()
    {
        analyticsManager.RoundFailed();
        indicatorUI.UpdateIndicators();
        gameUI.HideDeathTab();
        ClearScene();
        analyticsManager.EarnedOrbs(gameData.EarnedOrbs);
        ResetSessionProgress();
        InitScene();
    }

    private void CalculateBestScore()
    {
        if (gameData.Score > gameData.BestScore)
        {
            gameData.BestScore = gameData.Score;
        }
    }

    public void PlatformWasSpawned()
    {
    }

    public void BallMissGameOver()
    {
        gameData.SetFailReason(GameData.FAIL_TARGET_MISS);
        GameOver();
    }

    public void BallCubeCollisionGameOver()
    {
        gameData.SetFailReason(GameData.FAIL_CUBE_COLLISION);
        GameOver();
    }

    public void GameOver()
    {
        if (gameData.CanVibrate)
        {
            Vibration.VibrateSeries();
        }

        // The ball and platform stay in the scene so the death screen can offer a continue.
        // ClearScene or ClearSceneOnContinue removes them later.
        gameData.isGameOver = true;
        gameData.isPlaying = false;
        gameData.ProgressBar.StopShowingProgress();
        gameInput.DeactivateController();
        gameCamera.StopMovingAfterBall();
        gameData.PlatformSpawner.StopSpawningPlatforms();
        gameUI.HideInGameUI();
        gameUI.ShowDeathScreenContinue();
        gameData.FallParticleManager.StopEmissionAndClearParticles();
    }

    private void Reload()
    {
        ClearScene();
        ResetSessionProgress();
        InitScene();
    }

    public void IncreaseOrbsAndCurrentScoreCount()
    {
        if (gameData.CanVibrate)
        {
            Vibration.VibrateSmall();
        }

        gameData.Orbs++;
        gameData.EarnedOrbs++;
        gameData.OrbsCollectedInCurrentFall++;
        // Each orb adds the level number to CurrentScore; at level 3, four orbs give 12.
        gameData.CurrentScore += gameData.Level;
        gameUI.UpdateCurrentScore();
        indicatorUI.UpdateOrbs();
        gameData.Ball.IncreaseParticleRateOverTime();
    }

    public void IncreaseScore(int platformMultiplier)
    {
        // The hit adds one more Level before the multiplier is applied. At level 3 with 12 pending
        // and a multiplier of 2, the pending score becomes 15, Score gains 30, and the pending
        // score resets to 0.
        gameData.CurrentScore += gameData.Level;
        gameUI.UpdateCurrentScore();
        gameData.Score += gameData.CurrentScore * platformMultiplier;
        gameUI.SetCurrentScoreFinishAmount(gameData.CurrentScore * platformMultiplier);
        gameData.CurrentScore = 0;
    }
}
