/*
 * Reports the first ball collision to the sibling Platform under the same parent. Later hits are
 * ignored once the platform has a detected multiplier.
 */
using UnityEngine;

public class MultiplierTrigger : MonoBehaviour
{
    private Platform platform;
    
    private void Awake()
    {
        platform = transform.parent.GetComponentInChildren<Platform>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Ball" && !platform.IsMultiplierDetected)
            platform.SetMultiplierHitted(this);
    }
}
