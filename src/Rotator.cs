/*
 * Spins the object on every frame around a random axis. ChangeRotationVector picks a speed between
 * minRotateSpeed and maxRotateSpeed, and a value of 0.1 to 1 with a random sign for each axis. The
 * rotation is not scaled by time, and speed is 0 until ChangeRotationVector first runs.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    [SerializeField] private Vector3 currentRotationVector;

    [SerializeField] private float minRotateSpeed = 2;
    [SerializeField] private float maxRotateSpeed = 8;

    private Transform _transform;
    private GameData gameData;

    private float speed;

    private void Awake()
    {
        gameData = FindObjectOfType<GameData>();
        _transform = GetComponent<Transform>();
    }

    public void ChangeRotationVector()
    {
        speed = Random.Range(minRotateSpeed, maxRotateSpeed);

        currentRotationVector = new Vector3(Random.Range(0.1f, 1f) * gameData.RandomSignFloat,
                Random.Range(0.1f, 1f) * gameData.RandomSignFloat,
                Random.Range(0.1f, 1f) * gameData.RandomSignFloat);
    }

    void Update()
    {
        Rotate();
    }

    void Rotate()
    {
        _transform.Rotate(currentRotationVector * speed);
    }
}
