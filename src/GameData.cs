/*
 * Holds the game's tuning values, scene references and saved player progress in one component that
 * other scripts find in the scene. Inspector fields are exposed through getters. Player state
 * (level, orbs, best score, skins, vibration, round number) lives in a UserData object, and each
 * of its setters saves it at once through the Talritix object. Awake creates that object, loads
 * saved data and then derives the gamma index from the level; the gamma index selects the level's
 * platform, final platform, sphere, cube and background assets, and the ball color and tail
 * gradient. Several getters return a fresh random vector on each read for spawns, pushes and crush
 * effects. Progress getters combine the ball-to-platform distance with the section index, and fail
 * reasons are stored as codes and reported as strings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Talritix;

public class GameData : MonoBehaviour
{
    #region PROGRAMMER ONLY

    [SerializeField] private GameObject[] platformPrefabs = null;
    [SerializeField] private GameObject ballPrefab = null;
    [SerializeField] private GameObject[] ballSkins = null;
    [SerializeField] private Gradient[] tailGradients = null;
    [SerializeField] private int ballSkinIndex = 0;
    [SerializeField] private GameObject[] finalPlatformPrefabs = null;
    [SerializeField] private GameObject[] spheresPrefabs = null;
    [SerializeField] private GameObject[] cubesPrefabs = null;
    [SerializeField] private GameObject playerPrefab = null;
    [SerializeField] private GameObject platformHitShockWave = null;
    [SerializeField] private GameObject ballDeathPaticle = null;
    [Header("Prefabs")]
    [SerializeField] private int constLevelTest = 1;


    /// <summary>
    /// Number of color gammas the levels cycle through. CalculateCurrentGamma wraps the level into
    /// 0..9 with it, so each per-gamma array (ball colors, tail gradients, platform, final
    /// platform, sphere and cube prefabs, background materials) needs that many entries.
    /// </summary>
    public int ColorGammasAmount { get; } = 10;
    [Header("Materials/Colors")]
    [SerializeField] private Color[] ballColors = null;
    [SerializeField] private Material[] backgroundMaterials = null;

    [Header("Scene References")]
    [SerializeField] private PlatformSpawner platformSpawner = null;
    [SerializeField] private DecortionsBase decortionsBase = null;
    [SerializeField] private Transform cameraStartPosition = null;
    [SerializeField] private Transform ballSpawnPosition = null;
    [SerializeField] private BackgroundBehavior background = null;
    [SerializeField] private FallParticleManager fallParticleManager = null;
    [SerializeField] private PerfectProcessor perfectProcessor = null;

    [SerializeField] private int score = 0;
    [SerializeField] private int currentScore = 0;

    [SerializeField] private int currentSectionIndex = 0;

    [Header("Progress Bars")]
    [SerializeField] private GameObject[] progressBars = null;

    /// <summary>
    /// Its initial values act as defaults: LoadUserData copies stored fields over them one at a
    /// time, so fields missing from an older save keep these values.
    /// </summary>
    [SerializeField] private UserData userData = new UserData();
    /// <summary>
    /// Stamped into every save by SaveUserData; LoadUserData compares the stored value against 1
    /// and 2 to decide which fields an older save contains.
    /// </summary>
    int USER_DATA_VERSION = 3;

    [Header("Variables")]
    [SerializeField] private float joystickFreeRadius = 1f;
    [SerializeField] private float ballMoveRadius = 10f;
    [SerializeField] private float camMoveRadius = 5f;
    [SerializeField] private float moveSpeedIncreaserModifier = 1f;
    [SerializeField] private float ballMoveSpeed = 1f;
    [SerializeField] private float ballMaxMoveSpeed = 10f;
    [SerializeField] private float camLerpModifier = 0.85f;
    [SerializeField] private float inputVectorMultiplier = 10f;
    [SerializeField] private float ballPushPower = 30f;
    [SerializeField] private float plarformDeathMoveUpSpeed = 5f;
    [SerializeField] private float plarformDeathDecorationsMoveDownSpeed = 2000f;
    [SerializeField] private float plarformGameOverTriggerYOffset = 5f;
    [SerializeField] private float ballStartPushPower = 20f;
    [SerializeField] private Vector3 ballSpawnPositionOffset = new Vector3(0, 100f, 0);

    [SerializeField] private int spheresAmount = 50;
    [SerializeField]
    //txt = 0    ,10    ,15   ,20
    private float[] cubesAmountPercentage = new float[] {0    ,10    ,15   ,20};
    /// <summary>
    /// A level at or below border i uses percentage i. Levels past the last border use the extra
    /// final percentage, so the percentage array must be one entry longer than this one.
    /// </summary>
    [SerializeField]
    private int[] cubesAmountLevelBorders = new int[] {     5,   20,  50     };
    /// <summary>
    /// Largest random deviation, in percent, that CubesAmount applies to the computed cube count,
    /// up or down.
    /// </summary>
    [SerializeField] private float cubesAmountPercantageRandomizer = 30f;

    [SerializeField] private float x4Percent = 0.7f;

    [Header("Strong Push")]
    [Header("Push Obstackles")]
    [SerializeField] private float obstaclesStrongPushYPowerMin = 50f;
    [SerializeField] private float obstaclesStrongPushYPowerMax = 75f;
    [SerializeField] private float obstaclesStrongPushXPowerMin = 10f;
    [SerializeField] private float obstaclesStrongPushXPowerMax = 20f;
    [SerializeField] private float obstaclesStrongPushZPowerMin = 10f;
    [SerializeField] private float obstaclesStrongPushZPowerMax = 20f;

    [Header("Weak Push")]
    [SerializeField] private float obstaclesWeakPushYPowerMin = 50f;
    [SerializeField] private float obstaclesWeakPushYPowerMax = 75f;
    [SerializeField] private float obstaclesWeakPushXPowerMin = 10f;
    [SerializeField] private float obstaclesWeakPushXPowerMax = 20f;
    [SerializeField] private float obstaclesWeakPushZPowerMin = 10f;
    [SerializeField] private float obstaclesWeakPushZPowerMax = 20f;

    [Header("Far Push")]
    [SerializeField] private float obstaclesFarPushYPowerMin = 50f;
    [SerializeField] private float obstaclesFarPushYPowerMax = 75f;
    [SerializeField] private float obstaclesFarPushXPowerMin = 10f;
    [SerializeField] private float obstaclesFarPushXPowerMax = 20f;
    [SerializeField] private float obstaclesFarPushZPowerMin = 10f;
    [SerializeField] private float obstaclesFarPushZPowerMax = 20f;

    [Header("Obstacles Rotation")]
    [SerializeField] private float obstaclesAxixRotationMin = 50f;
    [SerializeField] private float obstaclesAxixRotationMax = 75f;

    [Header("Platform Pieces Crush Impulse Power")]
    [SerializeField] private float segmentMinPushPower = 10f;
    [SerializeField] private float segmentMaxPushPower = 20f;

    [Header("Platform Spawn Offset")]
    [SerializeField] private float platformSpawnYOffsetMin = 50f;
    [SerializeField] private float platformSpawnYOffsetMax = 75f;
    [SerializeField] private float platformSpawnXOffsetMin = 10f;
    [SerializeField] private float platformSpawnXOffsetMax = 20f;
    [SerializeField] private float platformSpawnZOffsetMin = 10f;
    [SerializeField] private float platformSpawnZOffsetMax = 20f;

    [Header("Regarded to Score")]
    [SerializeField] private int[] platformAreaMultipliers = new int[] {1, 3, 5, 10};
    [SerializeField] private int[] finalPlatformAreaMultipliers = new int[] {1, 3, 5, 10, 20, 50};

    [Header("Regarded to Level")]
    [SerializeField] private int countOfSections = 4;

    [Header("Decorations")]
    [SerializeField] private int decorationsAmount = 128;
    [SerializeField] private int decorationPosYMin = 1000;
    [SerializeField] private int decorationPosYMax = 1500;
    [SerializeField] private int decorationPosXZMin = 10;
    [SerializeField] private int decorationPosXZMax = 100;

    public int REWARED_INDEX { get; set; }
    public const int REWARDED_CONTINUE = 0;
    public const int REWARDED_X2 = 1;
    public const int REWARDED_X4 = 2;

    /// <summary>
    /// GameInput sets this to NEXT_GAME_IS_NEXT_LEVEL before the x2 and x4 rewarded buttons, and to
    /// NEXT_GAME_IS_RESTART before their death-screen variants.
    /// </summary>
    public int NEXT_GAME_IS { get; set; }
    public const int NEXT_GAME_IS_RESTART = 0;
    public const int NEXT_GAME_IS_NEXT_LEVEL = 1;

    /// <summary>
    /// Looked up in the scene on the first Score read or write, then cached.
    /// </summary>
    private ProtectedScore protectedScore;

    public float X4Percent
    {
        get
        {
            return x4Percent;
        }
    }
    public Ball Ball { get; set; }
    public GameObject BallPrefab
    {
        get
        {
            return ballPrefab;
        }
    }
    /// <summary>
    /// Setting it saves immediately. CurrentBallModel indexes ballSkins with this value rather than
    /// with the gamma index, so it must stay within that array.
    /// </summary>
    public int SkinIndex
    {
        get
        {
            return userData.skinIndex;
        }
        set
        {
            userData.skinIndex = value;
            SaveUserData();
        }
    }
    public GameObject CurrentBallModel
    {
        get
        {
            return ballSkins[SkinIndex];
        }
        }
    public Gradient CurrentBallTailGradient
    {
        get
        {
            return tailGradients[CurrentGammaIndex];
        }
    }
    /// <summary>
    /// The getter returns the stored array itself, so changing one element does not save; assign
    /// the whole array through the setter to persist it.
    /// </summary>
    public bool[] OpenedSkins
    {
        get
        {
            return userData.openedSkins;
        }
        set
        {
            userData.openedSkins = value;
            SaveUserData();
        }
    }
    public Color CurrentBallColor
    {
        get
        {
            return ballColors[CurrentGammaIndex];
        }
    }
    public PlatformSpawner PlatformSpawner
    {
        get
        {
            return platformSpawner;
        }
    }
    public DecortionsBase DecorationsBase
    {
        get
        {
            return decortionsBase;
        }
    }
    public ProgressBar ProgressBar { get; set; }
    public BackgroundBehavior Background
    {
        get
        {
            return background;
        }
    }
    public Platform CurrentPlatform {get; set;}
    public FallParticleManager FallParticleManager
    {
        get
        {
            return fallParticleManager;
        }
    }
    public PerfectProcessor PerfectProcessor
    {
        get
        {
            return perfectProcessor;
        }
    }
    public GameObject CurrentPlatformPrefab
    {
        get
        {
            return platformPrefabs[CurrentGammaIndex];
        }
    }
    public GameObject CurrentFinalPlatformPrefab
    {
        get
        {
            return finalPlatformPrefabs[CurrentGammaIndex];
        }
    }
    public GameObject CurrentSpherePrefab
    {
        get
        {
            return spheresPrefabs[CurrentGammaIndex];
        }
    }
    public GameObject CurrentCubePrefab
    {
        get
        {
            return cubesPrefabs[CurrentGammaIndex];
        }
    }
    public Material CurrentBackgroundMaterial
    {
        get
        {
            return backgroundMaterials[CurrentGammaIndex];
        }
    }
    public GameObject PlatformHitShockWave
    {
        get
        {
            return platformHitShockWave;
        }
    }
    public GameObject BallDeathPaticle
    {
        get
        {
            return ballDeathPaticle;
        }
    }
    public Transform CameraStartPosition
    {
        get
        {
            return cameraStartPosition;
        }
    }
    public Transform BallSpawnPosition
    {
        get
        {
            return ballSpawnPosition;
        }
    }
    public Vector3 BallSpawnPositionOffset
    {
        get
        {
            return ballSpawnPositionOffset;
        }
    }
    /// <summary>
    /// Each bound gets its own random sign. With the defaults, X therefore falls between 10 and 20,
    /// between -20 and -10, or between a pair such as 10 and -20. Y is always positive, from 50 to
    /// 75.
    /// </summary>
    public Vector3 RandomPlatformPosition
    {
        get
        {
            return new Vector3(Random.Range(platformSpawnXOffsetMin * RandomSignFloat, platformSpawnXOffsetMax * RandomSignFloat) , Random.Range(platformSpawnYOffsetMin, platformSpawnYOffsetMax) , Random.Range(platformSpawnZOffsetMin * RandomSignFloat, platformSpawnZOffsetMax * RandomSignFloat));
        }
    }
    /// <summary>
    /// Uses the same scheme as RandomPlatformPosition with the strong push ranges; the far and weak
    /// push vectors below follow it with their own ranges.
    /// </summary>
    public Vector3 RandomObstaclesStrongPushVector
    {
        get
        {
            return new Vector3(Random.Range(obstaclesStrongPushXPowerMin * RandomSignFloat, obstaclesStrongPushXPowerMax * RandomSignFloat) , Random.Range(obstaclesStrongPushYPowerMin, obstaclesStrongPushYPowerMax) , Random.Range(obstaclesStrongPushZPowerMin * RandomSignFloat, obstaclesStrongPushZPowerMax * RandomSignFloat));
        }
    }
    public Vector3 RandomObstaclesFarPushVector
    {
        get
        {
            return new Vector3(Random.Range(obstaclesFarPushXPowerMin * RandomSignFloat, obstaclesFarPushXPowerMax * RandomSignFloat) , Random.Range(obstaclesFarPushYPowerMin, obstaclesFarPushYPowerMax) , Random.Range(obstaclesFarPushZPowerMin * RandomSignFloat, obstaclesFarPushZPowerMax * RandomSignFloat));
        }
    }
    public Vector3 RandomObstaclesWeakPushVector
    {
        get
        {
            return new Vector3(Random.Range(obstaclesWeakPushXPowerMin * RandomSignFloat, obstaclesWeakPushXPowerMax * RandomSignFloat) , Random.Range(obstaclesWeakPushYPowerMin, obstaclesWeakPushYPowerMax) , Random.Range(obstaclesWeakPushZPowerMin * RandomSignFloat, obstaclesWeakPushZPowerMax * RandomSignFloat));
        }
    }
    /// <summary>
    /// All three axes draw separate signs and values from the one shared rotation range, so with
    /// the defaults each axis lies somewhere between -75 and 75.
    /// </summary>
    public Vector3 RandomObstaclesRotationVector
    {
        get
        {
            return new Vector3(Random.Range(obstaclesAxixRotationMin * RandomSignFloat, obstaclesAxixRotationMax * RandomSignFloat), Random.Range(obstaclesAxixRotationMin * RandomSignFloat, obstaclesAxixRotationMax * RandomSignFloat), Random.Range(obstaclesAxixRotationMin * RandomSignFloat, obstaclesAxixRotationMax * RandomSignFloat));
        }
    }
    /// <summary>
    /// Each axis is +1 or -1 and is scaled by a single magnitude, so the vector points along one of
    /// eight diagonals. With a magnitude of 15, for example, its length is about 26 (15 times the
    /// square root of 3).
    /// </summary>
    public Vector3 RandomSegmentCrushVelocity
    {
        get
        {
            return new Vector3(RandomSignFloat, RandomSignFloat, RandomSignFloat) * UnityEngine.Random.Range(segmentMinPushPower, segmentMaxPushPower);
        }
    }
    public float JoystickFreeRadius
    {
        get
        {
            return joystickFreeRadius;
        }
    }
    public float BallStartPushPower
    {
        get
        {
            return ballStartPushPower;
        }
    }
    public float MoveSpeedIncreaserModifier
    {
        get
        {
            return moveSpeedIncreaserModifier;
        }
    }
    public float BallMoveSpeed
    {
        get
        {
            return ballMoveSpeed;
        }
    }
    public float BallMaxMoveSpeed
    {
        get
        {
            return ballMaxMoveSpeed;
        }
    }
    public float CamMoveRadius
    {
        get
        {
            return camMoveRadius;
        }
    }
    public float CamLerpModifier
    {
        get
        {
            return camLerpModifier;
        }
    }
    public float InputVectorMultiplier
    {
        get
        {
            return inputVectorMultiplier;
        }
    }
    public float BallPushPower
    {
        get
        {
            return ballPushPower;
        }
    }
    public float PlarformDeathMoveUpSpeed
    {
        get
        {
            return plarformDeathMoveUpSpeed;
        }
    }
    public float PlarformDeathDecorationsMoveDownSpeed
    {
        get
        {
            return plarformDeathDecorationsMoveDownSpeed;
        }
    }
    public float PlarformGameOverTriggerYOffset
    {
        get
        {
            return plarformGameOverTriggerYOffset;
        }
    }
    /// <summary>
    /// Reads and writes are passed through to the ProtectedScore component, which is located
    /// lazily. This requires one to exist in the scene when Score is first used.
    /// </summary>
    public int Score {
        get
        {
            if (protectedScore == null)
            {
                protectedScore = FindObjectOfType<ProtectedScore>();
            }
            return protectedScore.Score;
        }
        set
        {
            if (protectedScore == null)
            {
                protectedScore = FindObjectOfType<ProtectedScore>();
            }
            protectedScore.Score = value;
        }
    }
    public int BestScore
    {
        get
        {
            return userData.bestScore;
        }
        set
        {
            userData.bestScore = value;
            SaveUserData();
        }
    }
    public int RoundNumber
    {
        get
        {
            return userData.roundNumber;
        }
        set
        {
            userData.roundNumber = value;
            SaveUserData();
        }
    }
    public int Orbs
    {
        get
        {
            return userData.orbs;
        }
        set
        {
            userData.orbs = value;
            SaveUserData();
        }
    }
    public int CurrentScore
    {
        get
        {
            return currentScore;
        }
        set
        {
            currentScore = value;
        }
    }
    public int Level
    {
        get
        {
            return userData.level;
        }
        set
        {
            userData.level = value;
            SaveUserData();
        }
    }
    public bool CanVibrate
    {
        get
        {
            return userData.canVibrate;
        }
        set
        {
            userData.canVibrate = value;
            SaveUserData();
        }
    }
    public int[] PlatformAreaMultipliers
    {
        get
        {
            return platformAreaMultipliers;
        }
    }
    public int[] FinalPlatformAreaMultipliers
    {
        get
        {
            return finalPlatformAreaMultipliers;
        }
    }
    /// <summary>
    /// Gives 0 while no ball exists. Once a ball is set, CurrentPlatform must be set too, because
    /// its position is read.
    /// </summary>
    public float DistanceFromBallToPlatform
    {
        get
        {
            if (Ball == null)
            {
                return 0;
            }
            return Vector3.Distance(Ball.Transform.position, CurrentPlatform.Transform.position);
        }
    }
    public float BaseDistanceToFinishSection { get; set; }
    /// <summary>
    /// With a base distance of 100 and the ball 25 away, the result is 1 - 0.25 = 0.75. At or
    /// beyond the base distance it is 0. BaseDistanceToFinishSection must be set before this is
    /// read.
    /// </summary>
    public float SectionProgress
    {
        get
        {
            return 1 - Mathf.Clamp01(DistanceFromBallToPlatform / BaseDistanceToFinishSection);
        }
    }
    /// <summary>
    /// The level is split into CountOfSections + 1 equal parts, using integer division. With 4
    /// sections each part is 100 / 5 = 20, so section index 2 at 0.5 progress gives 40 + 10 = 50.
    /// With 2 sections each part is 33.
    /// </summary>
    public float LevelProgress
    {
        get
        {
            float progressInPercents = 100 / (CountOfSections + 1);
            return (currentSectionIndex * progressInPercents + SectionProgress * progressInPercents);
        }
    }
    public int CountOfSections
    {
        get
        {
            return countOfSections;
        }
        set
        {
            countOfSections = value;
        }
    }
    public int CurrentSectionIndex
    {
        get
        {
            return currentSectionIndex;
        }
        set
        {
            currentSectionIndex = value;
        }
    }
    public int DecorationsAmount
    {
        get
        {
            return decorationsAmount;
        }
    }
    public int EarnedOrbs { get; set; }
    public int OrbsCollectedInCurrentFall { get; set; }

    /// <summary>
    /// Besides choosing a bar, this sets CountOfSections, which LevelProgress reads, so read it
    /// before showing progress. Every bar except the last covers ten levels: with four bars, level
    /// 25 gets bar 2 and 3 sections. Level 35 passes all three checks and gets the last bar and 4
    /// sections.
    /// </summary>
    public GameObject AppropriateProgressBar
    {
        get
        {
            int stepLevelAmount = 10;
            int progressLevelStep = stepLevelAmount;
            for(int progressIndex = 0; progressIndex < progressBars.Length-1; progressIndex++)
            {
                if(Level < progressLevelStep)
                {
                    CountOfSections = progressIndex + 1;
                    return progressBars[progressIndex];
                }
                progressLevelStep += stepLevelAmount;
            }

            CountOfSections = 4;
            return progressBars[progressBars.Length - 1];
        }
    }

    public Talritix.Talritix Talritix { get; set; }

    public int SpheresAmount
    {
        get
        {
            return spheresAmount;
        }
    }

    /// <summary>
    /// With 50 spheres: level 3 falls under border 5 and gets 0%, so 0 cubes. Level 10 gets 10%, so
    /// 5 cubes. Level 30 gets 15%, so 7 cubes. Above the last border, the percentage at index
    /// borders.Length (the fourth tier, 20%, so 10 cubes) is used.
    /// </summary>
    public int CubesAmount
    {
        get
        {
            int realCubesAmount = 0;
            // Level 50 still enters the loop and matches border 50, giving 15%. Level 51 takes the
            // else branch, which reads the percentage one index past the last border.
            if(Level <= cubesAmountLevelBorders[cubesAmountLevelBorders.Length - 1])
            {
                for(int cubeSpawnerIndex = 0; cubeSpawnerIndex < cubesAmountLevelBorders.Length; cubeSpawnerIndex++)
                {
                    if(Level <= cubesAmountLevelBorders[cubeSpawnerIndex])
                    {
                        realCubesAmount = (int)(spheresAmount * (cubesAmountPercentage[cubeSpawnerIndex]/100));
                        break;
                    }
                }
            }
            else
            {
                realCubesAmount = (int) (spheresAmount * (cubesAmountPercentage[cubesAmountLevelBorders.Length] / 100));
            }
            // The cast truncates the signed product toward zero. With 10 cubes and a random 25%,
            // the shift is 2.5, which becomes 2 or -2, giving 12 or 8. A count of 0 stays 0.
            realCubesAmount += (int)(realCubesAmount * (UnityEngine.Random.Range(0, cubesAmountPercantageRandomizer) / 100) * RandomSignFloat);
            return realCubesAmount;
        }
    }

    public int CurrentGammaIndex
    {
        get;
        set;
    }
    #endregion

    /// <summary>
    /// Each read draws a new random value, so an expression that uses it several times gets
    /// independent signs.
    /// </summary>
    public float RandomSignFloat
    {
        get
        {
            return (UnityEngine.Random.value > 0.5f) ? 1 : -1;
        }
    }
    public int RandomSignInt
    {
        get
        {
            return (UnityEngine.Random.value > 0.5f) ? 1 : -1;
        }
    }

    public bool isGameOver
    {
        get;
        set;
    }

    public bool isPlaying
    {
        get;
        set;
    }

    /// <summary>
    /// Talritix must exist before LoadUserData, which loads through it. CalculateCurrentGamma must
    /// run after loading, because it reads the loaded Level.
    /// </summary>
    private void Awake()
    {
        Talritix = global::Talritix.CREATOR.GetTalritix();
        LoadUserData();
        CalculateCurrentGamma();
    }

    private void Singleton()
    {
        var objs = FindObjectsOfType<GameData>();
        if (objs.Length > 1)
        {
            foreach (var g in objs)
            {
                if (g != this) Destroy(g.gameObject);
            }
            return;
        }
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Subtracting 10 repeatedly acts like a modulo on Level - 1: level 1 gives 0, level 10 gives
    /// 9, level 11 gives 0 and level 23 gives 2. A Level below 1 skips the loop and leaves a
    /// negative index.
    /// </summary>
    public void CalculateCurrentGamma ()
    {
        int currentLevel = Level - 1;
        for(; currentLevel >= ColorGammasAmount; currentLevel -= ColorGammasAmount) { }
        CurrentGammaIndex = currentLevel;
    }

    /// <summary>
    /// Writes the current version number into the data first, so that the next load can tell which
    /// fields the save holds.
    /// </summary>
    private void SaveUserData()
    {
        userData.dataVersion = USER_DATA_VERSION;
        Talritix.SaveUserData(UserData.USER_DATA_KEY, userData);
    }
    /// <summary>
    /// The current userData is passed as the default value. A null result keeps every default, and
    /// loading itself never saves.
    /// </summary>
    private void LoadUserData()
    {
        UserData loadedUserData = Talritix.GetUserData(UserData.USER_DATA_KEY, userData);

        if (loadedUserData == null)
        {
            return;
        }

        var loadedDataVersion = loadedUserData.dataVersion;
        userData.orbs = loadedUserData.orbs;
        userData.level = loadedUserData.level;
        userData.bestScore = loadedUserData.bestScore;
        if (USER_DATA_VERSION != 0)
        {
            // A save without a skin array keeps the default array. Slot 0 is then forced open, so
            // the first skin is always available.
            userData.openedSkins = loadedUserData.openedSkins ?? userData.openedSkins;
            userData.skinIndex = loadedUserData.skinIndex;
            userData.openedSkins[0] = true;
            // Vibration is read only from saves of version 2 or later, and round number only from
            // version 3 or later; older saves keep the defaults for those fields.
            if (loadedDataVersion > 1)
            {
                userData.canVibrate = loadedUserData.canVibrate;
                if (loadedDataVersion > 2)
                {
                    userData.roundNumber = loadedUserData.roundNumber;
                }
            }    
        }
    }

    public const string PlatformTag = "Platform";
    public const string BallTag = "Ball";
    public const string DecorationTag = "Decoration";
    public const string MultiplierTriggerTag = "MultiplierTrigger";
    #region FAIL REASONS

    public const int FAIL_TARGET_MISS = 0;
    public const int FAIL_CUBE_COLLISION = 1;
    const string FAIL_TARGET_MISS_STRING = "target_miss";
    const string FAIL_CUBE_COLLISION_STRING = "cube_collision";
    private int failReasonIndex = FAIL_TARGET_MISS;

    /// <summary>
    /// Unknown codes are only logged, and the previously stored reason stays in place.
    /// </summary>
    public void SetFailReason(int reason)
    {
        switch (reason)
        {
            case FAIL_TARGET_MISS:
                failReasonIndex = FAIL_TARGET_MISS;
                break;
            case FAIL_CUBE_COLLISION:
                failReasonIndex = FAIL_CUBE_COLLISION;
                break;
            default:
                Debug.Log("Fail Reason Set Invalid");
                break;
        }
    }
    /// <summary>
    /// Maps the stored code to its string form; an unknown code is logged and gives null.
    /// </summary>
    public string GetFailReason()
    {
        switch (failReasonIndex)
        {
            case FAIL_TARGET_MISS:
                return FAIL_TARGET_MISS_STRING;
            case FAIL_CUBE_COLLISION:
                return FAIL_CUBE_COLLISION_STRING;
            default:
                Debug.Log("Fail Reason Get Invalid");
                return null;
        }
    }
    #endregion
}
