/*
 * Shows the current level, prefixed with levelPrefix, and the orb count from GameData. Other
 * methods refresh these texts or toggle the level label.
 */
using UnityEngine;
using UnityEngine.UI;

public class IndicatorUI : MonoBehaviour
{
    [SerializeField] private string levelPrefix = "LEVEL ";
    [SerializeField] private Text orbsText;
    [SerializeField] private Text levelText;

    private GameData gameData;

    private void Awake()
    {
        gameData = FindObjectOfType<GameData>();
    }

    // Called in start, to be sure every variable will be loaded
    private void Start()
    {
        UpdateIndicators();
    }

    public void UpdateIndicators()
    {
        UpdateLevel();
        UpdateOrbs();
    }

    public void UpdateLevel()
    {
        // With the default prefix, level 3 reads "LEVEL 3".
        levelText.text = levelPrefix + gameData.Level;
    }

    public void UpdateOrbs()
    {
        orbsText.text = gameData.Orbs.ToString();
    }

    public void ShowLevel()
    {
        levelText.gameObject.SetActive(true);
    }

    public void HideLevel()
    {
        levelText.gameObject.SetActive(false);
    }
}
