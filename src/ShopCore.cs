/*
 * Controls the shop scene. UpdateButtons maps GameData.OpenedSkins onto the buttons. The chosen
 * SkinIndex is shown as picked, other opened skins as available, and the rest as locked.
 * SkinClicked picks an opened skin, buys a locked one if the orbs cover its price, or otherwise
 * vibrates when vibration is allowed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopCore : MonoBehaviour
{
    [SerializeField] private ShopButton[] skinButtons;

    private GameData gameData;
    private AnalyticsManager analyticsManager;
    private IndicatorUI indicatorUI;
    private bool AVAILABLE = true;
    private bool UNAVAILABLE;

    void Awake()
    {
        gameData = FindObjectOfType<GameData>();
        indicatorUI = FindObjectOfType<IndicatorUI>();
        analyticsManager = FindObjectOfType<AnalyticsManager>();
    }

    void Start()
    {
        UpdateButtons();
    }

    private void UpdateButtons()
    {
        // skinButtons needs at least as many entries as OpenedSkins.
        for (int i = 0; i < gameData.OpenedSkins.Length; i++)
        {

            if (gameData.OpenedSkins[i])
            {

                if (gameData.SkinIndex == i)
                {
                    skinButtons[i].SetPicked();
                }
                else
                {
                    skinButtons[i].SetAvailable();
                }
            }
            else
            {
                skinButtons[i].SetLocked();
            }
        }
    }

    public void SkinClicked(int index, int price)
    {
        if (gameData.OpenedSkins[index] == AVAILABLE)
        {
            PickSkin(index);
        }
        else if (gameData.Orbs >= price)
        {
            BuySkin(index, price);

        }
        else
        {
            PickingFailed();
        }
    }

    private void PickSkin(int index)
    {
        gameData.SkinIndex = index;
        analyticsManager.ShopSkinPicked(index);
        UpdateButtons();
    }

    private void BuySkin(int index, int price)
    {
        // Orbs are deducted and the skin marked opened before PickSkin refreshes the buttons, so
        // the new skin shows as picked.
        gameData.Orbs -= price;
        analyticsManager.ShopSkinBought(index, price);

        gameData.OpenedSkins[index] = true;
        PickSkin(index);
        indicatorUI.UpdateOrbs();
    }

    private void PickingFailed()
    {
        if (gameData.CanVibrate)
        {
            Vibration.VibrateSmash();
        }
    }

    public void BackButtonPressed()
    {
        analyticsManager.ShopBackButtonPressed();
        // Loads the scene at build index 0.
        SceneManager.LoadScene(0);
    }
    

}
