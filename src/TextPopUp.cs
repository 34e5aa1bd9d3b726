/*
 * Plays a pulse on the object's scale. It grows from the size recorded in Awake to scaleMultiplier
 * times that size over timerIncreaseScale, then shrinks back over timerDecreaseScale. With the
 * defaults (1.1, 0.1 s), the object is about 1.05 times its size at t = 0.05.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextPopUp : MonoBehaviour
{
    [SerializeField] private float scaleMultiplier = 1.1f;
    [SerializeField] private float timerIncreaseScale = 0.1f;
    [SerializeField] private float timerDecreaseScale = 0.1f;

    private Transform _transform;
    private Vector3 startScale;

    private void Awake()
    {
        _transform = GetComponent<Transform>();

        startScale = _transform.localScale;
    }

    public void PopUp()
    {
        // Calls are skipped while the object is inactive, because coroutines cannot start on an
        // inactive object.
        if (gameObject.activeInHierarchy)
            StartCoroutine(IncreaseScale());
    }

    IEnumerator IncreaseScale()
    {
        float t = 0f;
        float regularMult = 1f;

        do
        {
            t += Time.deltaTime;

            _transform.localScale = startScale * Mathf.Lerp(regularMult, scaleMultiplier, t / timerIncreaseScale);
            yield return new WaitForFixedUpdate();
        }
        while (t < timerIncreaseScale);

        // The shrink phase starts only after the grow phase finishes.
        StartCoroutine(DecreaseScale());
    }

    IEnumerator DecreaseScale()
    {

        float t = 0f;
        float regularMult = 1f;

        do
        {
            t += Time.deltaTime;

            _transform.localScale = startScale * Mathf.Lerp(scaleMultiplier, regularMult, t / timerDecreaseScale);
            yield return new WaitForFixedUpdate();
        }
        while (t < timerDecreaseScale);

        // Sets the scale back to exactly the size recorded in Awake.
        _transform.localScale = startScale;
    }

}
