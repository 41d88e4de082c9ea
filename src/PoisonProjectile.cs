/*
 * Turns a thrown poison projectile into a poison area on impact. Hitting the hunter only prints a
 * message, and the projectile survives. Any other collision spawns area just above the impact
 * point, plays a sound and destroys the projectile.
 */
using calvolor.services;
using UnityEngine;

public class PoisonProjectile : MonoBehaviour
{
    public Transform area;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        
        if (collision.gameObject.GetComponent<RatHunterAI>() != null)
        {
            print("stolk hunter");
        } else { 
            Instantiate(area, transform.position + Vector3.up * 0.25f, Quaternion.Euler(-90f, 0f, 0f));
            var audio = ServiceManager.GetInstance().GetService<AudioService>();
            audio.PlaySound(true, "облако яда", false, 0.5f, audio._clips[19]);
            DestroyObject(gameObject);
        }
    }
}
