using UnityEngine;

/// <summary>
/// Plays the fall particles after a delay; stopping cancels a play still pending.
/// </summary>
public class FallParticleManager : MonoBehaviour
{
    [SerializeField] private ParticleSystem fallParticles = null;
    [SerializeField] private float delay;

    public void DelayedPlay()
    {
        Invoke(nameof(PlayFallParticles), delay);
    }

    public void StopEmissionAndClearParticles()
    {
        CancelInvoke(nameof(PlayFallParticles));
        fallParticles.Stop();
        fallParticles.Clear();
    }

    private void PlayFallParticles()
    {
        fallParticles.Play();
    }
}
