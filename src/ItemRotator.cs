using UnityEngine;

/// <summary>
/// Rotates an object relative to the world, around the world X, Y or Z axis.
/// </summary>
public class ItemRotator : MonoBehaviour
{
    private enum Direction { X, Y, Z };

    [SerializeField]
    private Direction direction;
    [SerializeField]
    private float speed = 120;

    private Vector3 vec = Vector3.one;

    private void Start()
    {
        // Read only once, so changing the direction later has no effect.
        switch (direction)
        {
            case Direction.X:
                vec = Vector3.right;
                break;
            case Direction.Y:
                vec = Vector3.up;
                break;
            case Direction.Z:
                vec = Vector3.forward;
                break;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Scaling by deltaTime makes speed degrees per second; 120 at a 0.02 s frame turns 2.4
        // degrees.
        this.transform.Rotate(vec * Time.deltaTime * speed, Space.World);
    }
}
