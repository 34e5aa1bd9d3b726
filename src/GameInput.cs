/*
 * Turns mouse or touch drags into ball movement and forwards result-screen button presses to
 * GameCore and AnalyticsManager. While the controller is activated, Update records where the press
 * began and where the pointer is now, in viewport coordinates. FixedUpdate sends the ball the
 * movement since the last physics step and then re-centers, so each step sends only new drag.
 */
using UnityEngine;

public class GameInput : MonoBehaviour
{
    #region variables

    private GameCore gameCore;
    private GameData gameData;

    private AnalyticsManager analyticsManager;

    private Vector2 joystickCenterPosition;
    private Vector2 joystickCurrentPosition;
    private Vector3 previousMoveVector;
    private bool touchStart;
    private bool activated;
    [SerializeField]
    private float timer = 0.15f;
    float t = 0;

    [SerializeField]
    float distance;

    #endregion
    public void Awake()
    {
        gameCore = FindObjectOfType<GameCore>();
        gameData = FindObjectOfType<GameData>();
        analyticsManager = FindObjectOfType<AnalyticsManager>();
    }
    private void Start()
    {
    }

    public void ConnectController ()
    {
        activated = true;
    }

    /// <summary>
    /// Does nothing while no ball exists, so input stays active in that case.
    /// </summary>
    public void DeactivateController()
    {
        if (gameData.Ball != null)
        {
            activated = false;
            touchStart = false;
        }
    }

    /// <summary>
    /// Input is sampled here each frame and read by FixedUpdate, which sends it to the ball at
    /// physics rate. Releasing the press stops sending movement.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && activated)
        {
            touchStart = true;
            joystickCenterPosition = GetMousePositionOnScreen();
        }
        if (Input.GetMouseButton(0) && activated)
        {
            joystickCurrentPosition = GetMousePositionOnScreen();
        }
        if (Input.GetMouseButtonUp(0) && activated)
        {
            touchStart = false;
            previousMoveVector = Vector3.zero;
        }
    }
    private void FixedUpdate()
    {
        if (touchStart && gameData.Ball != null)
        {
            // In viewport units a full-screen drag spans 1. With the default multiplier of 10, a
            // step that moves 0.05 passes a strength of 0.5. Screen y maps onto world z.
            Vector2 vector = joystickCurrentPosition - joystickCenterPosition;
            distance = (joystickCurrentPosition - joystickCenterPosition).magnitude;

            Vector3 newMoveVector = new Vector3(vector.x, 0, vector.y);
            if (newMoveVector.magnitude >= Mathf.Epsilon)
            {
                gameData.Ball.SetMoveVector(newMoveVector, distance * gameData.InputVectorMultiplier);
                t = 0;
            }
            // Re-centering makes each step's vector only the movement since the last step, so a
            // finger held still sends nothing.
            joystickCenterPosition = joystickCurrentPosition;
        }
    }
    /// <summary>
    /// Viewport coordinates run from 0 to 1, so drag distances do not depend on the screen
    /// resolution.
    /// </summary>
    private Vector3 GetMousePositionOnScreen()
    {
        return Camera.main.ScreenToViewportPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.transform.position.z));
    }

    public void NextLevelButtonPressed ()
    {
        analyticsManager.GetX1ButtonPressed();
        gameCore.NextLevel();
    }

    public void RestartButtonPressed()
    {
        analyticsManager.GetX1ButtonPressed();
        gameCore.Restart();
    }

    public void RewardedConinueButtonPressed()
    {
        analyticsManager.ContinueButtonPressed();
        gameCore.ShowRewardedContinue();
    }

    /// <summary>
    /// NEXT_GAME_IS is set before the rewarded call so GameData already holds the follow-up choice
    /// when that call runs.
    /// </summary>
    public void RewardedX2ButtonPressed()
    {
        gameData.NEXT_GAME_IS = GameData.NEXT_GAME_IS_NEXT_LEVEL;
        analyticsManager.GetX2ButtonPressed();
        gameCore.ShowRewardedX2();
    }

    public void RewardedX4ButtonPressed()
    {
        gameData.NEXT_GAME_IS = GameData.NEXT_GAME_IS_NEXT_LEVEL;
        analyticsManager.GetX4ButtonPressed();
        gameCore.ShowRewardedX4();
    }

    public void RewardedDeathX2ButtonPressed()
    {
        gameData.NEXT_GAME_IS = GameData.NEXT_GAME_IS_RESTART;
        analyticsManager.GetX2ButtonPressed();
        gameCore.ShowRewardedX2();
    }

    public void RewardedDeathX4ButtonPressed()
    {
        gameData.NEXT_GAME_IS = GameData.NEXT_GAME_IS_RESTART;
        analyticsManager.GetX4ButtonPressed();
        gameCore.ShowRewardedX4();
    }
}
