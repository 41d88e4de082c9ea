using UnityEngine;

/// <summary>
/// Holds the number of points that wins the level.
/// </summary>
public class Generator : MonoBehaviour
{
    public int total_count;
}
