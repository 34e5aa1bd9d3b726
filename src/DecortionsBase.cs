/*
 * Scatters decorations around the current platform: SpawnDecorations instantiates
 * decorationsAmount copies under a parent, each taken from one of three type arrays at the current
 * gamma index. The count is split into three bands by type. Within a band, each item is placed a
 * little farther out and higher than the last, and the offsets reset for the next type. Items that
 * land closer horizontally than decorationPosXZMin are pushed out to that distance.
 */
using System.Threading.Tasks;
using UnityEngine;

public class DecortionsBase : MonoBehaviour
{
    [SerializeField] private GameObject[] decorationsA;
    [SerializeField] private GameObject[] decorationsB;
    [SerializeField] private GameObject[] decorationsC;
    [SerializeField] private GameObject[] decorationArrayFirst = new GameObject[50];
    [SerializeField] private GameObject[] decorationArraySecond = new GameObject[50];
    [SerializeField] private int DECORATIONS_ARRAY_IN_USE = 1;
    [SerializeField] private int DECORATIONS_ARRAY_TO_POOL = 1;
    private bool arrayWasPooled = true;

    /// <summary>
    /// Maps type index 0, 1 and 2 to decorationsA, B and C; each of those arrays needs an entry for
    /// every gamma index in use.
    /// </summary>
    private GameObject[][] decorationsData = new GameObject[3][];


    [Header("DecorationsSpawnPos")]
    [SerializeField] private int decorationsAmount = 128;
    [SerializeField] private float decorationPosYMin = 1000f;
    [SerializeField] private float decorationPosYMax = 1500f;
    [SerializeField] private float decorationPosXZMin = 10f;
    [SerializeField] private float decorationPosXZMax = 100f;
    [SerializeField] private float decorationPosYModifier = 0.01f;
    [SerializeField] private float decorationPosXZModifier = 0.01f;

    private GameData gameData;
    private int typesAmount = 3;
    private const int FIRST_ARRAY = 1;
    private const int SECOND_ARRAY = 2;
    private const int START_NULL_ARRAY = 0;

    private float RandomY => Random.Range(decorationPosYMin, decorationPosYMax);
    /// <summary>
    /// Each bound is multiplied by its own read of RandomSignFloat, so the range can lie on either
    /// side of zero or span it.
    /// </summary>
    private float RandomXZ => Random.Range(decorationPosXZMin * gameData.RandomSignFloat, decorationPosXZMax * gameData.RandomSignFloat);
    private Vector3 RandomRotation => Vector3.up * Random.Range(0, 360);

    private void Awake()
    {
        gameData = FindObjectOfType<GameData>();
        InitDecorationsManually();
    }

    private void InitDecorationsManually()
    {
        decorationsData[START_NULL_ARRAY] = decorationsA;
        decorationsData[FIRST_ARRAY] = decorationsB;
        decorationsData[SECOND_ARRAY] = decorationsC;
    }

    public async Task SpawnDecorations(Transform parent)
    {
        switch (DECORATIONS_ARRAY_IN_USE)
        {
            case START_NULL_ARRAY:
                DECORATIONS_ARRAY_IN_USE = FIRST_ARRAY;
                break;
            case FIRST_ARRAY:
                DECORATIONS_ARRAY_IN_USE = SECOND_ARRAY;
                break;
            case SECOND_ARRAY:
                DECORATIONS_ARRAY_IN_USE = FIRST_ARRAY;
                break;
        }

        // With the default 128 and three types this is 42. Items 0–42 use type 0, items 43–84 type
        // 1 and items 85–127 type 2, because the switch happens after the item at each step is
        // placed.
        int amountPerType = decorationsAmount / typesAmount;
        int step = amountPerType;
        int currType = 0;

        float yModifier = 1;
        float xzModifier = 1;
        for (int i = 0; i < decorationsAmount; i++)
        {
            Vector3 randomOffset = new Vector3(RandomXZ * xzModifier, RandomY * yModifier, RandomXZ * xzModifier);
            Vector3 decorationInitPosition = gameData.CurrentPlatform.Transform.position + randomOffset;
            Vector3 platformPositionWithYAsDecorationPos = new Vector3(decorationInitPosition.x, gameData.CurrentPlatform.Transform.position.y, decorationInitPosition.z);

            // Measures horizontal distance only, because the second point has the decoration's x
            // and z at the platform's height; e.g. a distance of 4 with a minimum of 10 scales the
            // offset by 1.5 and moves the decoration out to 10.
            if (Vector3.Distance(gameData.CurrentPlatform.Transform.position, platformPositionWithYAsDecorationPos) < decorationPosXZMin)
            {
                // Scales the horizontal offset up to decorationPosXZMin, pushing close decorations
                // outward.
                decorationInitPosition += (platformPositionWithYAsDecorationPos - gameData.CurrentPlatform.Transform.position) * (decorationPosXZMin / Vector3.Distance(gameData.CurrentPlatform.Transform.position, platformPositionWithYAsDecorationPos) - 1);
            }

            xzModifier += decorationPosXZModifier;
            // The k-th item after a reset, counting from zero, uses modifiers of 1 + 0.01k with
            // the defaults, e.g. 1.09 for the tenth.
            yModifier += decorationPosYModifier;
            Instantiate(decorationsData[currType][gameData.CurrentGammaIndex], decorationInitPosition, Quaternion.identity, parent);
            if (i >= step)
            {
                xzModifier = yModifier = 1;
                step += amountPerType;
                currType++;
                if (currType >= typesAmount)
                {
                    // With the defaults, currType reaches 3 at i = 126 and is stepped back to 2,
                    // so the remaining items keep the last type.
                    if(i < decorationsAmount)
                    {
                        currType--;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
    }
}
