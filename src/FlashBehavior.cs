/*
 * On each enable, shows the image and shifts its color from startColor to lerpedColor over
 * duration seconds, one step per fixed update, then hides the image.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class FlashBehavior : MonoBehaviour
{
    [SerializeField] float duration = 1; //must be > 0
    [SerializeField] Color lerpedColor;
    [SerializeField] Color startColor;
    [SerializeField] Image image;

    Transform _transform;

    void Awake()
    {
        _transform = GetComponent<Transform>();
    }

    void OnEnable()
    {
        ShowFlash();
    }

    void ShowFlash()
    {
        image.gameObject.SetActive(true);
        StartCoroutine(ChangeColorCoroutine(startColor, lerpedColor));
    }

    IEnumerator ChangeColorCoroutine(Color currentColor, Color colorNext)
    {
        float t = 0;
        do
        {
            t += Time.deltaTime;
            // On the last step t / duration can pass 1; Color.Lerp clamps it, so the final color
            // is exactly lerpedColor.
            image.color = Color.Lerp(currentColor, colorNext, t / duration);
            yield return new WaitForFixedUpdate();

        } while (t < duration);
        image.gameObject.SetActive(false);
    }
}
