/*
 * Shows and hides the main menu layer. It sets the vibration icon from GameData.CanVibrate and
 * shows the best score only once it is above zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuUI : MonoBehaviour
{
    [SerializeField] private GameObject menuLayer;
    
    [SerializeField] private GameObject bestScoreComplex;
    [SerializeField] private Text bestScoreText;

    [Header("Vibrp")]
    [SerializeField] private Image vibroSpot;
    [SerializeField] private Sprite vibroOn;
    [SerializeField] private Sprite vibroOff;         
    
    private GameData gameData;

    private void Awake()
    {
        gameData = FindObjectOfType<GameData>();
    }

    private void Start()
    {
        // The menu is shown as soon as the scene starts.
        ActivateMenuLayer();
    }

    public void DeactivateMenuLayer()
    {
        HideBestScore();
        menuLayer.SetActive(false);
    }

    public void ActivateMenuLayer()
    {
        menuLayer.SetActive(true);
        UpdateVibroButton();
        ShowBestScore();
    }

    public void UpdateVibroButton()
    {
        vibroSpot.sprite = gameData.CanVibrate ? vibroOn : vibroOff;
    }

    public void ShowBestScore()
    {
        // A zero best score enables nothing here; DeactivateMenuLayer turns the panel off through
        // HideBestScore.
        if (gameData.BestScore > 0)
        {
            bestScoreComplex.SetActive(true);
            bestScoreText.text = gameData.BestScore.ToString();
        }
    }

    public void HideBestScore()
    {
        bestScoreComplex.SetActive(false);
    }
}
