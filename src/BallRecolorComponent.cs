/*
 * Tints the material of each listed renderer with the current ball colour when the object starts;
 * ChangeColor can be called again to reapply the colour.
 */
using UnityEngine;

public class BallRecolorComponent : MonoBehaviour
{
    [SerializeField] private Renderer[] objectsToChangeColor;

    private GameData gameData;

    private void Awake()
    {
        gameData = FindObjectOfType<GameData>();
    }

    private void Start()
    {
        ChangeColor();
    }

    public void ChangeColor()
    {
        foreach (var renderer in objectsToChangeColor)
        {
            renderer.material.color = gameData.CurrentBallColor;
        }
    }
}
