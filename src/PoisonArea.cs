using UnityEngine;

public class PoisonArea : MonoBehaviour
{
    public float acting_time;

    // Start is called before the first frame update
    void Start()
    {
        // The cloud removes itself after acting_time seconds.
        Destroy(gameObject, acting_time);        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        Rat rat = other.GetComponent<Rat>();
        // The is_dead check stops a second kill on an already dead rat.
        if(rat != null && !rat.is_dead)
        {
            print("poison");
            rat.Die();
        }
    }
}
