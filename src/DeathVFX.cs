/*
 * Tints the particle renderer's material with the current ball colour as soon as the effect is
 * created.
 */
using UnityEngine;

public class DeathVFX : MonoBehaviour
{
    private GameData gameData;

    private void Awake()
    {
        gameData = FindObjectOfType<GameData>();
        ChangeColor();
    }

    private void ChangeColor()
    {
        GetComponent<ParticleSystemRenderer>().material.color = gameData.CurrentBallColor; 
    }
}
