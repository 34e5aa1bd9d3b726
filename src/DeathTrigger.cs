/*
 * Ends the game when a ball-tagged object hits it: it reports the cube-collision game over, spawns
 * the death particle at the ball's position and destroys the ball.
 */
using UnityEngine;

public class DeathTrigger : MonoBehaviour
{
    private GameData gameData;
    private GameCore gameCore;
    private Collider _collider;

    private void Awake()
    {
        gameData = FindObjectOfType<GameData>();
        gameCore = FindObjectOfType<GameCore>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag == "Ball")
        {
            gameCore.BallCubeCollisionGameOver();
            Instantiate(gameData.BallDeathPaticle, collision.transform.position, Quaternion.identity);
            Destroy(collision.gameObject);
        }
    }
}
