/*
 * Makes a collectible orb. On its first trigger contact with the ball it adds orbs and score
 * through GameCore and disables its collider. It then shrinks to zero over 0.25 s while moving
 * toward the ball over 0.3 s. The move coroutine destroys the object when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SphereBehavior : MonoBehaviour
{
    [SerializeField] private Animator haloAnimator;

    private GameData gameData;
    private GameCore gameCore;
    private Collider _collider;
    private Transform _transform;

    private Vector3 baseScale;

    private Transform ballTransform;
    /// <summary>
    /// Stops the same orb from being counted twice.
    /// </summary>
    private bool collected;
    private float timerScale = 0.25f;

    private float timerMove = 0.3f;

    private void Awake()
    {
        gameData = FindObjectOfType<GameData>();
        gameCore = FindObjectOfType<GameCore>();

        _collider = GetComponent<Collider>();
        _transform = GetComponent<Transform>();

        baseScale = _transform.localScale;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!collected && other.gameObject.tag == "Ball")
        {
            collected = true;
            gameCore.IncreaseOrbsAndCurrentScoreCount();

            ballTransform = other.transform;
            _collider.enabled = false;

            AnimateCollection();

        }
    }

    void AnimateCollection()
    {
        haloAnimator.SetTrigger("HaloDecreaseSize");
        StartCoroutine(ProcessTriggerMove());
        StartCoroutine(ProcessTriggerScale());
    }

    IEnumerator ProcessTriggerMove()
    {
        float t = 0f;

        do
        {
            t += Time.deltaTime;
            // Lerps from the current position with a growing fraction, so the orb catches the
            // moving ball and reaches it once t hits 0.3.
            _transform.position = Vector3.Lerp(_transform.position, ballTransform.position, t / timerMove);
            yield return new WaitForFixedUpdate();
        }
        while (t < timerMove && ballTransform);

        Destroy(this.gameObject);
    }

    IEnumerator ProcessTriggerScale()
    {
        float t = 0f;

        do
        {
            t += Time.deltaTime;
            // At t = 0.125 the orb is at half its original scale.
            _transform.localScale = Vector3.Lerp(baseScale, Vector3.zero, t / timerScale);
            yield return new WaitForFixedUpdate();
        }
        while (t < timerScale && ballTransform);
    }
}
