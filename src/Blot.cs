/*
 * Shows a splat sprite in the ball's colour: it picks a random sprite, lays it flat with a random
 * spin, and grows it from zero to its authored scale over 0.3 seconds.
 */
using System.Collections;
using UnityEngine;

public class Blot : MonoBehaviour 
{
    [SerializeField] private Sprite[] blotSprites;

    private GameData gameData;
    private Transform _transform;
    private SpriteRenderer _spriteRenderer;
    private Vector3 baseScale;

    private void Awake()
    {
        gameData = FindObjectOfType<GameData>();
        _transform = GetComponent<Transform>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        baseScale = _transform.localScale;
        // The authored scale is saved in baseScale before the blot is hidden, so the grow-in has a
        // target.
        _transform.localScale = Vector3.zero;
    }

    private void Start()
    {
        ChooseShapeAndColor();
        RandomRotation();
        StartCoroutine(IncreaseSize());
    }

    private async void ChooseShapeAndColor()
    {
        _spriteRenderer.sprite = blotSprites[Random.Range(0, blotSprites.Length)];
        _spriteRenderer.color = gameData.CurrentBallColor;
    }

    private void RandomRotation()
    {
        _transform.rotation = Quaternion.Euler(90f, Random.Range(0, 360), Random.Range(0, 360));
    }

    private IEnumerator IncreaseSize()
    {
        float t = 0f;
        float timer = 0.3f;

        do
        {
            t += Time.deltaTime;
            // Lerp clamps the fraction, so the last step lands exactly on baseScale even when t
            // overshoots 0.3.
            _transform.localScale = Vector3.Lerp(Vector3.zero, baseScale, t / timer);
            yield return new WaitForFixedUpdate();
        }
        while (t < timer);
    }
}
