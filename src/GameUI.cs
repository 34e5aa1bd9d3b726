/*
 * Drives the in-game HUD and the two end-of-round screens, level complete and death, filling their
 * texts from GameData and toggling their buttons. The score text and a spawned CurrentScore widget
 * are read through lazy properties. Reading CurrentScore instantiates the prefab when none exists,
 * and reading ScoreText pops the score animation whenever the game UI layer is active, so even
 * hide and show calls trigger the pop. End screens show a x1 button and, when a rewarded ad is
 * loaded, one randomly chosen x2 or x4 button. The death screen first offers a continue button if
 * a rewarded ad is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
    [SerializeField] private GameObject deathScreen;
    [SerializeField] private GameObject levelCompleteScreen;
    [SerializeField] private Text bestScoreText;  
    [SerializeField] private Text scoreCompleteText;
    [SerializeField] private Text earnedOrbsText;
    [SerializeField] private GameObject earnedOrbsComplex;
    [SerializeField] private GameObject getX1Button;
    [SerializeField] private GameObject getX2Button;
    [SerializeField] private GameObject getX4Button;

    [SerializeField] private GameObject deathBestScoreComplex;
    [SerializeField] private Text deathBestScoreText;

    [SerializeField] private GameObject deathScoreComplex;
    [SerializeField] private Text deathScoreCompleteText;
    
    [SerializeField] private GameObject deathEarnedOrbsComplex;
    [SerializeField] private Text deathEarnedOrbsText;
    
    [SerializeField] private GameObject deathGetX1Button;
    [SerializeField] private GameObject deathGetX2Button;
    [SerializeField] private GameObject deathGetX4Button;
    [SerializeField] private GameObject deathContinueButton;
    
    [SerializeField] private Text deathLevelProgressText;
    
    [SerializeField] private GameObject nextLevelButton;
    [SerializeField] private GameObject gameUILayer;

    [SerializeField] private Text scoreText;
    [SerializeField] private TextPopUp scoreTextPopUp;

    [SerializeField] private RectTransform currentScoreSpot;
    [SerializeField] private Transform currentScoreParent;
    [SerializeField] private GameObject currentScorePrefab;
    [SerializeField] private CurrentScore currentScore;

    private GameCore gameCore;
    private GameData gameData;
    /// <summary>
    /// The value shown by ProcessCurrentScoreAnim; reset to 1 each time a new widget is spawned.
    /// </summary>
    private int currentScoreFinishAmount = 1; 

    private CurrentScore CurrentScore
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed widget as null, so a destroyed
            // one is replaced by a fresh spawn.
            if(currentScore == null) 
                SpawnCurrentScore();
            return currentScore;
        }
        set => currentScore = value;
    }

    private Text ScoreText
    {
        get
        {
            // Every read pops the score while the layer is active, including reads made only to
            // hide or show the text.
            if(gameUILayer.activeSelf)
                scoreTextPopUp.PopUp();
            return scoreText;
        }
        set => scoreText = value;
    }

    private void Awake()
    {
        gameCore = FindObjectOfType<GameCore>();
        gameData = FindObjectOfType<GameData>();
        
        // The layer starts hidden; ActivateGameUILayer shows it and refreshes the HUD.
        DeactivateGameUILayer();
    }

    public void ActivateGameUILayer()
    {
        gameUILayer.SetActive(true);
        UpdateUI();
    }

    public void UpdateUI()
    {
        ShowInGameUI();
        UpdateCurrentScore();
        UpdateScore();
    }

    public void HideInGameUI()
    {
        ScoreText.gameObject.SetActive(false);
        CurrentScore.gameObject.SetActive(false);
    }

    public void ShowInGameUI()
    {
        ScoreText.gameObject.SetActive(true);
        CurrentScore.gameObject.SetActive(true);
    }

    public void ShowLevelPassed()
    {
        ActivateLevelPassedElements();
        
        UpdateLevelPassedScreen();

        ChooseX2OrX4AndActivateIt();
    }

    private void ActivateLevelPassedElements()
    {
        levelCompleteScreen.SetActive(true);
        earnedOrbsComplex.gameObject.SetActive(true);
        getX1Button.SetActive(true);
    }

    private void ChooseX2OrX4AndActivateIt()
    {
        if (gameData.Talritix.GetRewardedLoaded())
        {
            // Random.value lies in [0,1], so with X4Percent at 0.3 the x4 button appears about 70%
            // of the time and the x2 button about 30%.
            if (Random.value > gameData.X4Percent)
                getX4Button.SetActive(true);
            else
                getX2Button.SetActive(true);            
        }
    }

    public void ShowDeathScreenContinue()
    {
        deathScreen.SetActive(true);
        
        deathBestScoreComplex.SetActive(false);
        deathScoreComplex.SetActive(false);
        
        // Progress is truncated to a whole percent, so 57.9 reads 57%.
        deathLevelProgressText.text = (int) gameData.LevelProgress + "%";

        // With a rewarded ad available the player is offered a continue; otherwise the screen goes
        // straight to the score and orb reward view.
        if (gameData.Talritix.GetRewardedLoaded())
            deathContinueButton.SetActive(true);
        else
            ShowDeathScreenXOrbs();
    }

    public void ShowDeathScreenXOrbs()
    {
        ActivateDeathScreenElements();
        
        UpdateDeathScreen();
        
        ChooseX2OrX4DeathAndActivateIt();
    }

    private void ChooseX2OrX4DeathAndActivateIt()
    {
        if (gameData.Talritix.GetRewardedLoaded())
        {
            if (Random.value > gameData.X4Percent)
                deathGetX4Button.SetActive(true);
            else
                deathGetX2Button.SetActive(true);            
        }
    }

    private void ActivateDeathScreenElements()
    {
        deathBestScoreComplex.SetActive(true);
        deathScoreComplex.SetActive(true);
        deathEarnedOrbsComplex.gameObject.SetActive(true);
        deathGetX1Button.SetActive(true);
    }

    public void DisableDeathXButtons()
    {
        deathGetX1Button.SetActive(false);
        deathGetX2Button.SetActive(false);
        deathGetX4Button.SetActive(false);
    }

    /// <summary>
    /// OrbComplex waits one second before animating, and the end of its animation calls
    /// GameCore.NextGame.
    /// </summary>
    public void DeathPlayXXEarnedOrbsAnim()
    {
        deathEarnedOrbsComplex.GetComponent<OrbComplex>().StartAnimation();
    }

    public void UpdateDeathScreen()
    {
        deathBestScoreText.text = gameData.BestScore.ToString();
        deathScoreCompleteText.text = gameData.Score.ToString();
        deathEarnedOrbsText.text = gameData.EarnedOrbs.ToString();
    }

    public void DisableLevelPassedXButtons()
    {
        getX1Button.SetActive(false);
        getX2Button.SetActive(false);
        getX4Button.SetActive(false);
    }

    public void LevelPassedPlayXXEarnedOrbsAnim()
    {
        earnedOrbsComplex.GetComponent<OrbComplex>().StartAnimation();
    }

    public void UpdateLevelPassedScreen()
    {
        bestScoreText.text = gameData.BestScore.ToString();
        scoreCompleteText.text = gameData.Score.ToString();
        earnedOrbsText.text = gameData.EarnedOrbs.ToString();
    }

    /// <summary>
    /// Turns off every button that either branch of ShowLevelPassed may have enabled, before hiding
    /// the screen.
    /// </summary>
    public void HideLevelPassed()
    {
        getX1Button.SetActive(false);
        getX2Button.SetActive(false);
        getX4Button.SetActive(false);
        
        earnedOrbsComplex.gameObject.SetActive(false);
        
        levelCompleteScreen.SetActive(false);
    }

    /// <summary>
    /// Also hides the continue button that ShowDeathScreenContinue may have enabled.
    /// </summary>
    public void HideDeathTab()
    {
        deathGetX1Button.SetActive(false);
        deathGetX2Button.SetActive(false);
        deathGetX4Button.SetActive(false);
        
        deathEarnedOrbsComplex.gameObject.SetActive(false);

        deathContinueButton.SetActive(false);
        
        deathScreen.SetActive(false);
    }

    public void DeactivateGameUILayer()
    {
        gameUILayer.SetActive(false);
    }

    public void UpdateCurrentScore()
    {
        // A score of zero or less clears the text with null instead of showing 0.
        CurrentScore.Text = gameData.CurrentScore > 0 ? gameData.CurrentScore.ToString() : null;
    }

    public void SetCurrentScoreFinishAmount(int amount)
    {
        currentScoreFinishAmount = amount;
    }

    /// <summary>
    /// Called by PerfectText when its fly-in ends; shows the stored finish amount on the widget and
    /// plays its finish animation.
    /// </summary>
    public void ProcessCurrentScoreAnim()
    {
        CurrentScore.Text = currentScoreFinishAmount.ToString();
        CurrentScore.ProcessFinishAnimation();
    }

    private void SpawnCurrentScore()
    {
        currentScoreFinishAmount = 1;
        currentScore = Instantiate(currentScorePrefab, currentScoreSpot.position, Quaternion.identity, currentScoreParent)
            .GetComponent<CurrentScore>();
        // Reading ScoreText here also pops the score text if the layer is active.
        currentScore.Initialize(ScoreText.rectTransform);
    }

    public void UpdateScore()
    {
        // As with the current score, zero or less leaves the text empty.
        ScoreText.text = gameData.Score > 0 ? gameData.Score.ToString() : null;
    }

    public void ActivateProgressBar()
    {
        // Stores the chosen bar back into GameData, so DeactivateProgressBar later works on the
        // same instance.
        gameData.ProgressBar = gameData.AppropriateProgressBar.GetComponent<ProgressBar>();
        gameData.ProgressBar.gameObject.SetActive(true);
        
        gameData.ProgressBar.EraseSections();
        gameData.ProgressBar.StartShowingProgress();
    }

    public void DeactivateProgressBar()
    {
        // Resets the section index before stopping, so the next activation starts from the first
        // section.
        gameData.CurrentSectionIndex = 0;
        gameData.ProgressBar.StopShowingProgress();
        gameData.ProgressBar.Deactivate();
    }
}
