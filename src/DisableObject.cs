/*
 * Deactivates its own GameObject as soon as it awakes.
 */
using UnityEngine;

public class DisableObject : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(false);
    }
}
