using UnityEngine;

/// <summary>
/// Has no logic. Drops are detected in RatSave through the "RatDropArea" tag.
/// </summary>
public class RatSaveDropArea : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
