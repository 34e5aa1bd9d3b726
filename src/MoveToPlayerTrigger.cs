/*
 * Makes the parent object fly toward the ball once the ball enters this trigger, then keeps it on
 * the ball.
 */
using System.Collections;
using UnityEngine;

public class MoveToPlayerTrigger : MonoBehaviour
{
    private Collider _collider;
    private Transform _transform;

    private float timer = 0.15f;
    
    private Transform ball;

    private bool moving;
    
    private void Awake()
    {
        _collider = GetComponent<Collider>();
        // Stores the parent transform, so the parent moves and not this trigger object.
        _transform = GetComponent<Transform>().parent;
    }

    private void OnTriggerEnter(Collider other)
    {
        // The moving flag stops a second entry from starting another coroutine.
        if (!moving && other.gameObject.tag == "Ball")
        {
            moving = true;
            ball = other.transform;
            StartCoroutine(MoveToBall());
        }
    }

    private IEnumerator MoveToBall()
    {
        var t = 0f;
        while (true)
        {
            t += Time.deltaTime;
            // t grows each step, so each Lerp covers a larger share of the remaining gap. Once t
            // reaches 1, Lerp clamps and the parent sits on the ball every physics step.
            _transform.position = Vector3.Lerp(_transform.position, ball.position, t);
            yield return new WaitForFixedUpdate();
        }
    }
}
