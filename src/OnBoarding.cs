/*
 * Shows the fingerprint hint whenever the component is enabled and hides it while the primary
 * mouse button is held.
 */
using UnityEngine;

public class OnBoarding : MonoBehaviour
{
    [SerializeField] private GameObject fingerprint;

    public void ActivateOnBoarding()
    {
        fingerprint.SetActive(true);
    }

    private void OnEnable()
    {
        ActivateOnBoarding();
    }

    public void DeactivateOnBoarding()
    {
        fingerprint.SetActive(false);
    }

    private void Update()
    {
        // Checked every frame, so the hint disappears on the first frame the button is down.
        if (Input.GetMouseButton(0))
            DeactivateOnBoarding();
    }
}
