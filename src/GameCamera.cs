/*
 * Makes the camera follow the ball. MoveAfterBall first flies the camera from its current position
 * to the ball plus an offset over startMoveToBallTimer. It then hands off to a loop that pulls the
 * camera toward the ball horizontally and matches its height on every physics step, until
 * StopMovingAfterBall clears the flag. moveAfterBallCoroutine holds the fly-in and then the follow
 * loop, and GameCore is told when the fly-in ends.
 */
using System.Collections;
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    [SerializeField] private Vector3 ballTransformOffset;
    [SerializeField] private Vector3 ballRotationOffset;
    [SerializeField] private float startMoveToBallTimer = 1f;

    private GameData gameData;
    private GameCore gameCore;
    private Transform _transform;
    private bool moveAfterBall;
    private Coroutine moveAfterBallCoroutine;

    private void Awake()
    {
        gameCore = FindObjectOfType<GameCore>();
        gameData = FindObjectOfType<GameData>();
        _transform = GetComponent<Transform>();
    }

    private void Start()
    {

    }

    public void MoveAfterBall()
    {
        moveAfterBall = true;
        moveAfterBallCoroutine = StartCoroutine(StartMoveToBall());
    }

    public void MoveToStartPosition()
    {
        _transform.position = gameData.CameraStartPosition.position;
    }

    public void StopMovingAfterBall()
    {
        moveAfterBall = false;
        // Until the fly-in ends, the handle holds the fly-in, so stopping early cancels it.
        StopCoroutine(moveAfterBallCoroutine);
    }

    private IEnumerator StartMoveToBall()
    {
        Vector3 startPos = _transform.position;
        float t = 0f;

        do
        {
            // Steps by the fixed timestep because each iteration waits for a physics step; the
            // target is read again on each step, so the fly-in tracks a moving ball.
            t += Time.fixedDeltaTime;
            _transform.position = Vector3.Lerp(startPos, gameData.Ball.Transform.position + ballTransformOffset, t / startMoveToBallTimer);
            yield return new WaitForFixedUpdate();
        }
        while (t < startMoveToBallTimer);

        moveAfterBallCoroutine = StartCoroutine(MoveAfterBallCoroutine());
        gameCore.CameraConnectedToBall();
    }

    private IEnumerator MoveAfterBallCoroutine()
    {
        do
        {
            Vector3 cameraPosOnXandZ = new Vector3(_transform.position.x, 0f, _transform.position.z);
            Vector3 ballPosOnXandZ = new Vector3(gameData.Ball.Transform.position.x, 0f, gameData.Ball.Transform.position.z);

            if (Vector3.Distance(cameraPosOnXandZ, ballPosOnXandZ) != gameData.CamMoveRadius)
            {
                // Lerping from ball to camera leaves the camera at CamLerpModifier times its
                // horizontal distance, e.g. 0.9 turns 10 units into 9; MoveAfterByY replaces the
                // zero height before the step yields.
                _transform.position = Vector3.Lerp(ballPosOnXandZ, cameraPosOnXandZ, gameData.CamLerpModifier);
            }

            MoveAfterByY();
            yield return new WaitForFixedUpdate();
        }
        while (moveAfterBall);
    }

    
    private void MoveAfterByY()
    {
        // The camera's height follows the ball plus the offset's y, and its rotation is set to a
        // fixed angle rather than turned toward the ball.
        _transform.position = new Vector3(_transform.position.x, gameData.Ball.Transform.position.y + ballTransformOffset.y, _transform.position.z);
        _transform.rotation = Quaternion.Euler(ballRotationOffset);
    }
}
