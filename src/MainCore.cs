/*
 * Caps the frame rate and connects menu actions to the game. Starting play hands off to GameCore
 * and hides the menu, the shop button loads scene index 1, and the vibration button toggles the
 * setting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainCore : MonoBehaviour
{
    private GameCore gameCore;
    private MenuUI menuUI;
    private GameData gameData;
    
    private void Awake()
    {
        // vSync is turned off so that the 60 fps targetFrameRate takes effect.
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 0;
        
        gameCore = FindObjectOfType<GameCore>();
        menuUI = FindObjectOfType<MenuUI>();
        gameData = FindObjectOfType<GameData>();
    }

    public void StartGame()
    {
        gameCore.StartGame();
        menuUI.DeactivateMenuLayer();
    }

    public void ShopButtonPressed()
    {
        SceneManager.LoadScene(1);
    }

    public void VibroButtonPressed()
    {
        gameData.CanVibrate = !gameData.CanVibrate;

        // Vibrates once only when the setting is switched on, as feedback.
        if (gameData.CanVibrate)
            Vibration.VibrateSmall();
        
        menuUI.UpdateVibroButton();
    }
}
