/*
 * Spawns the next platform below a reference point, which is the current platform, or the ball
 * spawn point when there is no ball, or the ball. RandomPlatformPosition is subtracted from that
 * point, the new Platform is stored in GameData.CurrentPlatform, and then the old platform starts
 * its DestroyPlatform teardown. Spawning only happens between StartSpawningPlatforms and
 * StopSpawningPlatforms.
 */
using UnityEngine;

public class PlatformSpawner : MonoBehaviour
{
    [SerializeField] private Transform platformsParent;

    

    private GameCore gameCore;
    private GameData gameData;

    private Platform oldPlatform;

    /// <summary>
    /// Starts false, so nothing spawns until StartSpawningPlatforms is called.
    /// </summary>
    private bool isSpawning;

    private void Awake()
    {
        gameData = FindObjectOfType<GameData> ();
        gameCore = FindObjectOfType<GameCore>();
    }

    void Start()
    {
    }

    public void StartSpawningPlatforms()
    {
        isSpawning = true;
    }

    public void StopSpawningPlatforms()
    {
        isSpawning = false;
    }




    public void SpawnPlatform()
    {


        if (isSpawning)
        {

            // Read before CurrentPlatform is replaced, so the previous platform can still be torn
            // down.
            oldPlatform = gameData.CurrentPlatform;

            // Unity's bool conversion is false for both null and destroyed objects.
            if (oldPlatform)
            {
                // The prefab root is the platform group, and the Platform component sits on a
                // child, which matches Platform.Awake taking its parent.
                gameData.CurrentPlatform = Instantiate(gameData.CurrentPlatformPrefab,
                    oldPlatform.transform.position - gameData.RandomPlatformPosition,
                    Quaternion.identity, platformsParent).GetComponentInChildren<Platform>();

                // Teardown starts only after the new platform is current.
                oldPlatform.DestroyPlatform();

            }
            else if (gameData.Ball == null)
            {
                gameData.CurrentPlatform = Instantiate(gameData.CurrentPlatformPrefab,
                    gameData.BallSpawnPosition.position - gameData.RandomPlatformPosition,
                    Quaternion.identity, platformsParent).GetComponentInChildren<Platform>();
            }
            else
            {
                gameData.CurrentPlatform = Instantiate(gameData.CurrentPlatformPrefab,
                    gameData.Ball.transform.position - gameData.RandomPlatformPosition,
                    Quaternion.identity, platformsParent).GetComponentInChildren<Platform>();
            }



        }


    }

    /// <summary>
    /// Works exactly like SpawnPlatform, but uses the final-platform prefab.
    /// </summary>
    public void SpawnFinalPlatform()
    {
        if (isSpawning)
        {
            oldPlatform = gameData.CurrentPlatform;

            if (oldPlatform)
            {
                gameData.CurrentPlatform = Instantiate(gameData.CurrentFinalPlatformPrefab,
                    oldPlatform.transform.position - gameData.RandomPlatformPosition,
                    Quaternion.identity, platformsParent).GetComponentInChildren<Platform>();

                oldPlatform.DestroyPlatform();

            }
            else if (gameData.Ball == null)
            {
                gameData.CurrentPlatform = Instantiate(gameData.CurrentFinalPlatformPrefab,
                    gameData.BallSpawnPosition.position - gameData.RandomPlatformPosition,
                    Quaternion.identity, platformsParent).GetComponentInChildren<Platform>();
            }
            else
            {
                gameData.CurrentPlatform = Instantiate(gameData.CurrentFinalPlatformPrefab,
                    gameData.Ball.transform.position - gameData.RandomPlatformPosition,
                    Quaternion.identity, platformsParent).GetComponentInChildren<Platform>();
            }
        }
    }


}
