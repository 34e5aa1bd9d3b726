/*
 * Drives one platform from spawn to removal, working on its parent object so the whole group moves
 * and is destroyed together. Start spawns decorations through GameData and colours the target
 * areas. A multiplier trigger calls SetMultiplierHitted to fix the area index and multiplier. The
 * ball's first collision then reports them to GameCore and leaves a blot and a shock wave.
 * DestroyPlatform starts a timed teardown: Crush after 0.5 s breaks the body into physics pieces
 * and lifts the group, and CompleteDestroy at 4 s removes it. InitObstacles spawns cubes and
 * spheres and pushes them in three groups.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class Platform : MonoBehaviour
{
    [SerializeField] private Transform airObstaclesParent;
    [SerializeField] private List<MultiplierTrigger> multiplierTriggers;
    [SerializeField] private GameObject body;
    [SerializeField] private List<GameObject> segments;
    [SerializeField] private GameObject target;
    [SerializeField] private SpriteRenderer[] targetAreas;
    [SerializeField] private Color[] areaColors;
    [SerializeField] private GameObject blot;
    [SerializeField] private Transform decorationsParent;
    /// <summary>
    /// Makes SetMultiplierHitted read FinalPlatformAreaMultipliers instead of
    /// PlatformAreaMultipliers.
    /// </summary>
    [SerializeField] private bool finalPlatform;

    /// <summary>
    /// Filled by CreateObstacles and destroyed in DestroyPlatform.
    /// </summary>
    private List<GameObject> obstacles = new List<GameObject>();

    public bool IsMultiplierDetected { get; set; }

    private GameData gameData;
    private GameCore gameCore;

    private GameObject platformComplex;

    private GameObject myFutureBlot;

    private Collider _collider;
    private Transform _transform;
    public Transform Transform { get => _transform; }

    private bool wasHitted = false;
    /// <summary>
    /// areaTriggeredIndex stays 0 and hittedMultiplier stays 1 until a multiplier trigger reports,
    /// so a hit before any trigger uses area 0 and multiplier 1.
    /// </summary>
    private int areaTriggeredIndex;
    private int hittedMultiplier = 1;

    private void Awake()
    {
        gameData = FindObjectOfType<GameData>();
        gameCore = FindObjectOfType<GameCore>();

        _collider = GetComponent<Collider>();
        _transform = GetComponent<Transform>();

        // Awake needs a parent transform; Destroy, CompleteDestroy and MoveUpCoroutine all act on
        // this parent object.
        platformComplex = _transform.parent.gameObject;
    }

    async void Start()
    {

        await gameData.DecorationsBase.SpawnDecorations(decorationsParent);

        // Fall timers start only if play is already running when the decorations finish spawning.
        if (gameData.isPlaying)
            ActivateDelayedFallDownForDecorations();


        InitTargetColors();
    }

    void InitTargetColors()
    {
        // areaColors needs at least as many entries as targetAreas, since colour i goes to area i.
        for (int i = 0; i < targetAreas.Length; i++)
        {
            targetAreas[i].color = areaColors[i];
        }
    }

    public void Disable()
    {
        body.SetActive(false);
        target.SetActive(false);
    }

    public void Enable()
    {
        body.SetActive(true);
        target.SetActive(true);
    }

    async void OnCollisionEnter(Collision collision)
    {
        // wasHitted makes only the first ball contact count, however often the ball bounces.
        if (collision.gameObject.tag == "Ball" && !wasHitted)
        {
            wasHitted = true;
            gameCore.PlatformWasHitted(hittedMultiplier, areaTriggeredIndex);

            CreateBlot();
            CreateShockWave();
        }
    }

    private void CreateBlot()
    {

        // Parented to this platform, so the blot rises and is destroyed with it.
        myFutureBlot = Instantiate(blot, gameData.Ball.Transform.position, Quaternion.identity, 
            this._transform);

    }

    private void CreateShockWave()
    {
        // The shock wave spawns 2 units above the ball and has no parent, so it stays in place.
        float SHOCKWAVE_YPOS = 2f;
        Instantiate(gameData.PlatformHitShockWave, 
            gameData.Ball.Transform.position + SHOCKWAVE_YPOS * Vector3.up, Quaternion.identity);
    }

    public void ActivateDelayedFallDownForDecorations()
    {
        foreach (Transform decorationTransform in decorationsParent)
        {
            decorationTransform.GetComponent<Decoration> ().StartFallDownTimer();
        }
    }



    public void Destroy()
    {
        Destroy(platformComplex);
    }

    public void DestroyPlatform()
    {
        float invokeCrushTimer = 0.5f;
        float destroyTimer = 4f;

        // Invoke looks the methods up by name, so renaming Crush or CompleteDestroy stops these
        // calls.
        Invoke("Crush", invokeCrushTimer);
        Invoke("CompleteDestroy", destroyTimer);

        foreach (GameObject obstacle in obstacles)
        {
            Destroy(obstacle);
        }

        for (int i = 0; i < segments.Count; i++)
        {
            // Paints every segment with the colour of the area the ball landed in.
            segments[i].GetComponent<MeshRenderer>().material.color = areaColors[areaTriggeredIndex];
        }

        StartCoroutine(ChangeColorCoroutine());

    }


    void CompleteDestroy()
    {
        Destroy(platformComplex);
    }

    /// <summary>
    /// Each step lerps from the current colour with a growing fraction t/timer, so every area
    /// reaches the hit colour by about 1 s.
    /// </summary>
    IEnumerator ChangeColorCoroutine()
    {
        float t = 0f;
        float timer = 1f;

        do
        {
            t += Time.deltaTime;

            for (int i = 0; i < targetAreas.Length; i++)
            {
                SpriteRenderer targetArea = targetAreas[i];
                targetArea.color = Color.Lerp(targetArea.color, areaColors[areaTriggeredIndex], t / timer);

            }
            yield return new WaitForFixedUpdate();
        }
        while (t < timer);
    }

    public async void InitObstacles()
    {
        // Creation finishes before pushing, because PushObstacles copies the obstacles list.
        await CreateObstacles();
        await PushObstacles();
    }

    private async Task PushObstacles()
    {
        // Works on a copy so the removals below leave obstacles intact for DestroyPlatform.
        List<GameObject> cachedObstacles = new List<GameObject> (obstacles);

        // With 10 obstacles, (10-1)/3 = 3 get the strong push, 3 the far push and the remaining 4
        // the weak push. With 0 or 1 obstacles, all are pushed weakly.
        int strongPushAmount = (cachedObstacles.Count - 1) / 3;

        for (int i = 0; i < strongPushAmount; i++)
        {
            GameObject obstacle = cachedObstacles[Random.Range(0, cachedObstacles.Count - 1)];
            obstacle.GetComponent<Rigidbody>().velocity = gameData.RandomObstaclesStrongPushVector;
            obstacle.transform.rotation = Quaternion.Euler(gameData.RandomObstaclesRotationVector);
            cachedObstacles.Remove(obstacle);
        }

        for (int i = 0; i < strongPushAmount; i++)
        {
            GameObject obstacle = cachedObstacles[Random.Range(0, cachedObstacles.Count - 1)];
            obstacle.GetComponent<Rigidbody>().velocity = gameData.RandomObstaclesFarPushVector;
            obstacle.transform.rotation = Quaternion.Euler(gameData.RandomObstaclesRotationVector);
            cachedObstacles.Remove(obstacle);
        }

        for (int i = 0; i < cachedObstacles.Count; i++)
        {
            GameObject obstacle = cachedObstacles[i];
            obstacle.GetComponent<Rigidbody>().velocity = gameData.RandomObstaclesWeakPushVector;
            obstacle.transform.rotation = Quaternion.Euler(gameData.RandomObstaclesRotationVector);
        }
    }

    private async Task CreateObstacles()
    {
        int cubesAmount = gameData.CubesAmount;
        for (int i = 0; i < cubesAmount; i++)
        {
            // Cubes spawn first, then spheres, all at the platform position under
            // airObstaclesParent.
            obstacles.Add(Instantiate(gameData.CurrentCubePrefab, _transform.position, Quaternion.identity, airObstaclesParent));
        }

        for (int i = 0; i < gameData.SpheresAmount; i++)
        {
            obstacles.Add(Instantiate(gameData.CurrentSpherePrefab, _transform.position, Quaternion.identity, airObstaclesParent));
        }
    }

    void MoveUp()
    {
        StartCoroutine(MoveUpCoroutine());
    }

    async void Crush()
    {
        DisablePaint();
        // CrushPlatform and RemoveDecorations contain no awaits, so they finish at once and MoveUp
        // follows 0.5 s later.
        await CrushPlatform();
        await RemoveDecorations();
        Invoke("MoveUp", 0.5f);

    }

    void DisablePaint()
    {
        if (target)
        {
            target.SetActive(false);
            myFutureBlot.SetActive(false);
        }
    }

    private async Task RemoveDecorations()
    {
        foreach (Transform decorationTransform in decorationsParent)
        {
            decorationTransform.GetComponent<Decoration> ().DeathPush();
        }
    }

    async Task CrushPlatform()
    {
        // Turns off the platform's own collider, while each loose segment's collider is turned on
        // below.
        _collider.enabled = false;


        // Each direct child of body must have a Rigidbody and a Collider.
        foreach (Transform trans in body.transform)
        {
            trans.GetComponent<Rigidbody>().isKinematic = false;
            trans.GetComponent<Rigidbody>().velocity += gameData.RandomSegmentCrushVelocity;
            trans.GetComponent<Collider>().enabled = true;
        }
    }

    /// <summary>
    /// Loops until CompleteDestroy removes the parent object, which holds this component. Each
    /// fixed step moves it PlarformDeathMoveUpSpeed units, not scaled by time.
    /// </summary>
    IEnumerator MoveUpCoroutine()
    {
        while (true)
        {
            platformComplex.transform.position += Vector3.up * gameData.PlarformDeathMoveUpSpeed;
            yield return new WaitForFixedUpdate();
        }
    }

    private void DestroyMultipierTriggers()
    {
        for (int i = 0; i < multiplierTriggers.Count; i++)
        {
            multiplierTriggers[i].gameObject.SetActive(false);
        }
    }

    public void SetMultiplierHitted(MultiplierTrigger hitted)
    {
        // Only the first trigger counts. After it, every trigger is deactivated.
        if (!IsMultiplierDetected)
        {
            IsMultiplierDetected = true;
            // The trigger passed in must be in multiplierTriggers, since its position selects both
            // the multiplier and the area colour.
            areaTriggeredIndex = multiplierTriggers.IndexOf(hitted);

            hittedMultiplier = finalPlatform ? gameData.FinalPlatformAreaMultipliers[areaTriggeredIndex]
                : gameData.PlatformAreaMultipliers[areaTriggeredIndex];

            DestroyMultipierTriggers();
        }

    }
}
