/*
 * Entry points for the menu buttons. Each forwards the action to MainCore, then reports the same
 * press to AnalyticsManager.
 */
using UnityEngine;

public class MenuInput : MonoBehaviour
{
    private MainCore mainCore;
    private AnalyticsManager analyticsManager;

    private void Awake()
    {
        mainCore = FindObjectOfType<MainCore>();
        analyticsManager = FindObjectOfType<AnalyticsManager>();
    }

    public void PlayButtonPressed()
    {
        mainCore.StartGame();
        analyticsManager.PlayButtonPressed();
    }

    public void ShopButtonPressed()
    {
        mainCore.ShopButtonPressed();
        analyticsManager.ShopButtonPressed();
    }

    public void VibroButtonPressed()
    {
        mainCore.VibroButtonPressed();
        analyticsManager.VibroButtonPressed();
    }
}
