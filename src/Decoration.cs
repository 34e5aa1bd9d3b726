/*
 * Animates a level decoration. On start it takes a random rotation and rises into place from
 * thousands of units below. Later it can be made dynamic and pushed down or up every physics step,
 * knocked down by the ball, sent away by DeathPush, or reset for reuse. The child's local position
 * is saved in Awake and restored in OnDisable, so deactivation through ResetDecoration undoes any
 * displacement. moveCoroutine holds the running push so that the ball collision, DeathPush and
 * ResetDecoration can stop it.
 */
using System.Collections;
using UnityEngine;

public class Decoration : MonoBehaviour
{
    [SerializeField] private float ballTouchPush = 100f;
    [SerializeField] private Vector3 rotationVector = Vector3.up;
    [SerializeField] private Vector3 staticRotation;
    [SerializeField] private Vector3 staticChildPosition;

    private GameData gameData;
    private float fallDownTimerMin;
    private float fallDownTimerMax = 2f;
    private Transform _transform;
    private Rigidbody _rigidBody;
    private Coroutine moveCoroutine;

    private void Awake()
    {
        gameData = FindObjectOfType<GameData>();
        _rigidBody = GetComponentInChildren<Rigidbody>();
        _transform = GetComponent<Transform>();
        staticChildPosition = _transform.GetChild(0).localPosition;
    }

    private void Start()
    {
        Init();
    }

    private void OnDisable()
    {
        _transform.GetChild(0).localPosition = staticChildPosition;
    }

    public void Init()
    {
        RotateRandomly();
        ImitateMovingOnStartPosition();
    }

    private void RotateRandomly()
    {
        // Adds a random whole angle from 0 to 359 degrees about rotationVector to the fixed
        // staticRotation offset.
        _transform.rotation = Quaternion.Euler(rotationVector * Random.Range(0, 360) + staticRotation);
    }

    private void ImitateMovingOnStartPosition()
    {
        Vector3 distination = _transform.position;
        // The decoration starts 3000 to 5999 units below its placed position and returns there in
        // 0.5 seconds.
        _transform.position += Vector3.down * Random.Range(3000, 6000);
        StartCoroutine(MoveUp(distination));
    }

    private IEnumerator MoveUp(Vector3 distination)
    {
        float t = 0f;
        float timer = 0.5f;
        Vector3 startPos = _transform.position;

        do
        {
            t += Time.deltaTime;
            _transform.position = Vector3.Lerp(startPos, distination, t / timer);
            yield return new WaitForFixedUpdate();
        }
        while (t < timer);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Ball")
        {
            // Making the body dynamic lets the ball's hit and the downward push take effect.
            _rigidBody.isKinematic = false;
            _rigidBody.velocity += Vector3.down * ballTouchPush;
            StopGoUp();
        }
    }

    public void ChooseFallDownOrGoUp()
    {
        _rigidBody.isKinematic = false;
        if (Random.value > 0.5f)
        {
            FallDown();
        }
        else
        {
            GoUp();
        }
    }

    private void FallDown()
    {
        moveCoroutine = StartCoroutine(PushDown());
    }

    private void GoUp()
    {
        moveCoroutine = StartCoroutine(PushUp());
    }

    public void StartFallDownTimer()
    {
        // The delay is drawn between fallDownTimerMin, which is zero by default, and 2 seconds.
        StartCoroutine(WaitForFallDown(Random.Range(fallDownTimerMin, fallDownTimerMax)));
    }

    private IEnumerator WaitForFallDown(float time)
    {
        yield return new WaitForSeconds(time);
        ChooseFallDownOrGoUp();
    }

    private IEnumerator PushUp()
    {
        while (true)
        {
            // Adds one unit per second of upward velocity on every physics step with no end, so it
            // runs until StopCoroutine or deactivation halts it.
            _rigidBody.velocity += Vector3.up * 1f;
            yield return new WaitForFixedUpdate();
        }
    }

    private IEnumerator PushDown()
    {
        while (true)
        {
            _rigidBody.velocity += Vector3.down * 1f;
            yield return new WaitForFixedUpdate();
        }
    }

    public void DeathPush()
    {
        StopGoUp();
        _rigidBody.useGravity = true;
        _rigidBody.velocity = Vector3.down * gameData.PlarformDeathDecorationsMoveDownSpeed;
    }

    private void StopGoUp()
    {
        if (moveCoroutine != null)
            StopCoroutine(moveCoroutine);
    }                                                                                                                              

    public void ResetDecoration()
    {
        if (moveCoroutine != null)
            StopCoroutine(moveCoroutine);
        _rigidBody.isKinematic = true;
        _rigidBody.useGravity = false;
        // Deactivating runs OnDisable, which puts the child back at its saved local position.
        gameObject.SetActive(false);
    }
}
