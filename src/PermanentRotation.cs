/*
 * Spins its GameObject every frame by rotationVector scaled by rotationSpeed, applied as Euler
 * degrees in local space.
 */
using UnityEngine;

public class PermanentRotation : MonoBehaviour
{
    [SerializeField] private Vector3 rotationVector;
    private Transform _transform;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
    }

    void Update()
    {
        Rotate();
    }

    [SerializeField] private float rotationSpeed = 1;
    void Rotate()
    {
        // The turn is per frame: (0,2,0) at speed 1 adds 2 degrees of Y rotation each frame.
        _transform.Rotate(rotationVector * rotationSpeed);
    }
}
