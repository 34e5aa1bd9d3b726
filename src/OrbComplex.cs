/*
 * Plays the orb reward animation one second after StartAnimation. When the animation calls
 * AnimationFinished, GameCore moves on to the next game.
 */
using UnityEngine;

public class OrbComplex : MonoBehaviour
{
    private GameCore gameCore;
    private GameData gameData;

    private void Awake()
    {
        gameCore = FindObjectOfType<GameCore>();
        gameData = FindObjectOfType<GameData>();
    }
    
    // Called by animation
    public void AnimationFinished()
    {
        gameCore.NextGame();
    }

    public void StartAnimation()
    {
        // Invoke finds PlayAnimation by its string name, so renaming the method breaks the delayed
        // call.
        Invoke("PlayAnimation", 1f);
    }

    private void PlayAnimation()
    {
        GetComponent<Animator>().SetTrigger("XXX");
    }
}
