using UnityEngine;

public class PickUp : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Pick Ups"))
        {
            // Deactivated, not destroyed, so the object stays in the scene and could be enabled
            // again.
            other.gameObject.SetActive(false);
        }
    }

}
