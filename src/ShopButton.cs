/*
 * Represents one skin button in the shop. A click sends its index and price to
 * ShopCore.SkinClicked, and ShopCore then puts the button in one of three visual states.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopButton : MonoBehaviour
{
    /// <summary>
    /// Must match this button's position in ShopCore.skinButtons and in GameData.OpenedSkins.
    /// </summary>
    [SerializeField] private int myIndex;
    [SerializeField] private int price;
    [SerializeField] private Text priceText;

    [SerializeField] private GameObject priceField;
    [SerializeField] private GameObject availableStroke;
    [SerializeField] private GameObject pickedStroke;
    [SerializeField] private GameObject skinImage;
    [SerializeField] private GameObject lockedImage;

    private ShopCore shopCore;

    void Awake()
    {
        shopCore = FindObjectOfType<ShopCore> ();
    }

    void Start()
    {
        UpdatePrice();
    }

    public void ButtonClicked()
    {
        shopCore.SkinClicked(myIndex, price);
    }

    private void UpdatePrice()
    {
        priceText.text = price.ToString();
    }

    public void SetAvailable()
    {
        availableStroke.SetActive(true);
        pickedStroke.SetActive(false);
        priceField.SetActive(false);
        skinImage.SetActive(true);
        lockedImage.SetActive(false);
    }

    /// <summary>
    /// Same as SetAvailable, but also shows pickedStroke.
    /// </summary>
    public void SetPicked()
    {
        availableStroke.SetActive(true);
        pickedStroke.SetActive(true);
        priceField.SetActive(false);
        skinImage.SetActive(true);
        lockedImage.SetActive(false);
    }

    /// <summary>
    /// Shows the price field and the lock image and hides the skin.
    /// </summary>
    public void SetLocked()
    {
        availableStroke.SetActive(true);
        pickedStroke.SetActive(false);
        priceField.SetActive(true);
        skinImage.SetActive(false);
        lockedImage.SetActive(true);
    }

}
