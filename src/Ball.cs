/*
 * Drives the player's ball: it caches its components, spawns the current skin model as a child
 * with a Rotator, and reshapes its Rigidbody velocity in response to steering, pushes and tagged
 * collisions. Move, PushThere and BounceFromDecoration change only the horizontal velocity and
 * keep the vertical one, so gravity and StartPush govern the fall. Tail and pulse emission rates
 * build up through IncreaseParticleRateOverTime until ResetParticleRateOverTime sets them back to
 * zero. Update raises the miss game over once the ball sinks a set distance below the current
 * platform.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    [SerializeField] private ParticleSystem tail;
    [SerializeField] private ParticleSystem pulse;
    [SerializeField] private Vector3 spawnOffset;
    [SerializeField] private float particleTailIncreaseAmount = 25f;
    [SerializeField] private float particlePulseIncreaseAmount = 1f;

    private float particleTailRateOverTime;
    private float particlePulseRateOverTime;
    private GameData gameData;
    private GameCore gameCore;
    private GameObject skin;
    private Rotator rotator;
    private Collider _collider;
    private Transform _transform;
    private Rigidbody _rigidbody;
    private Renderer _renderer;
    private Vector3 moveVector;
    private Vector3 previousVelocity;
    private float changeVectorSpeed;
    private ParticleSystem.EmissionModule tailEmission;
    private ParticleSystem.EmissionModule pulseEmission;
    public Transform Transform { get => _transform; }
    public Renderer Renderer { get => _renderer; }

    private void Awake()
    {
        gameCore = FindObjectOfType<GameCore>();
        gameData = FindObjectOfType<GameData>();
        _collider = GetComponent<Collider>();
        _transform = GetComponent<Transform>();
        _rigidbody = GetComponent<Rigidbody>();
        tailEmission = tail.emission;
        pulseEmission = pulse.emission;
        transform.position += spawnOffset;
    }

    private void Start()
    {
        // InitSkin must run first because the Rotator exists only once the skin has been
        // instantiated.
        InitSkin();
        rotator.ChangeRotationVector();
    }

    private void InitSkin()
    {
        skin = Instantiate(gameData.CurrentBallModel, _transform.position, Quaternion.identity, _transform);
        rotator = skin.AddComponent<Rotator>();
        ParticleSystem.ColorOverLifetimeModule col = tail.colorOverLifetime;
        col.color = gameData.CurrentBallTailGradient;
    }

    private void Update()
    {
        // Fires once the ball is more than PlarformGameOverTriggerYOffset below the current
        // platform; the isGameOver check stops a second report.
        if(!gameData.isGameOver && _transform.position.y < gameData.CurrentPlatform.Transform.position.y - gameData.PlarformGameOverTriggerYOffset)
        {
            gameCore.BallMissGameOver();
            Destroy(gameObject, 5f);
            // Removing this component at once stops Update from repeating the check during the
            // five seconds before the object is destroyed.
            Destroy(GetComponent<Ball>());
        }
    }

    private void FixedUpdate()
    {
        // Keeps the last non-zero velocity, so a collision that stops the ball can still restore
        // its motion.
        previousVelocity = _rigidbody.velocity.magnitude > Mathf.Epsilon ? _rigidbody.velocity : previousVelocity;
    }

    public void StartPush()
    {
        _rigidbody.velocity += Vector3.down * gameData.BallStartPushPower;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag == "MultiplierTrigger")
        {
            // By this point the collision has already changed the velocity; restoring the value
            // from the last physics step lets the ball pass the multiplier without losing speed or
            // direction.
            _rigidbody.velocity = previousVelocity;
        }

        if (collision.gameObject.tag == "Decoration")
        {
            BounceFromDecoration();
            rotator.ChangeRotationVector();
        }

        if(collision.gameObject.tag == "Platform")
        {
            rotator.ChangeRotationVector();
        }
    }

    public void BounceFromDecoration()
    {
        // Reverses horizontal motion and cuts it to a tenth while keeping the fall speed, e.g.
        // (20, -8, -10) becomes (-2, -8, 1).
        float y = _rigidbody.velocity.y;
        float x = -_rigidbody.velocity.x / 10f;
        float z = -_rigidbody.velocity.z / 10f;
        _rigidbody.velocity = new Vector3(x, y, z);
    }

    public void SetMoveVector(Vector3 newMoveVector, float speedMoveVectorChanging)
    {
        moveVector = newMoveVector;
        changeVectorSpeed = speedMoveVectorChanging;
        Move();
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

    public void DelayedDestroyOnLevelPassed()
    {
        // Calls the public Destroy method by name after one second, so renaming that method breaks
        // this call without a compile error.
        Invoke("Destroy", 1f);
    }

    private void Move()
    {
        // Only the horizontal part is steered and clamped; e.g. velocity (3, -5, 4), moveVector
        // (1, 0, 0), BallMoveSpeed 2 and BallMaxMoveSpeed 4 give (5, 0, 4), which is clamped from
        // length 6.4 to (3.12, 0, 2.5), then y is restored to give (3.12, -5, 2.5).
        float previousYVelocity = _rigidbody.velocity.y;
        _rigidbody.velocity = new Vector3(_rigidbody.velocity.x, 0f, _rigidbody.velocity.z);
        _rigidbody.velocity += moveVector * gameData.BallMoveSpeed;
        _rigidbody.velocity = Vector3.ClampMagnitude(_rigidbody.velocity, gameData.BallMaxMoveSpeed);
        _rigidbody.velocity = new Vector3(_rigidbody.velocity.x, previousYVelocity, _rigidbody.velocity.z);
    }

    public void PushThere(Vector3 target)
    {
        Vector3 position = target - _transform.position;
        float previousYVelocity = _rigidbody.velocity.y;
        // Replaces the horizontal velocity with BallPushPower toward the target's x and z; a
        // target straight above or below normalizes to zero and stops horizontal motion.
        _rigidbody.velocity = new Vector3(position.x, 0f, position.z).normalized * gameData.BallPushPower;
        _rigidbody.velocity = new Vector3(_rigidbody.velocity.x, previousYVelocity, _rigidbody.velocity.z);
    }

    public void IncreaseParticleRateOverTime()
    {
        // Rates grow by a fixed step on each call, e.g. three calls give a tail rate of 75 and a
        // pulse rate of 3 with the defaults.
        particleTailRateOverTime += particleTailIncreaseAmount;
        particlePulseRateOverTime += particlePulseIncreaseAmount;
        UpdateParticles();
    }

    public void ResetParticleRateOverTime()
    {
        particleTailRateOverTime = 0f;
        particlePulseRateOverTime = 0f;
        tail.Clear();
        pulse.Clear();
        UpdateParticles();
    }

    public void UpdateParticles()
    {
        tailEmission.rateOverTime = particleTailRateOverTime;
        pulseEmission.rateOverTime = particlePulseRateOverTime;
    }
}
