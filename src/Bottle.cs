/*
 * Drops a poison projectile after a delay: DropPoison starts DoDrop, which waits time seconds,
 * spawns proj at the bottle and pushes it toward target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bottle : MonoBehaviour
{
    public float angle;
    public Transform proj;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void DropPoison(float time, Vector3 target)
    {
        StartCoroutine(DoDrop(time, target));
    }

    public IEnumerator DoDrop(float time, Vector3 target)
    {
        yield return new WaitForSeconds(time);
        Transform transform = Instantiate(proj, this.transform.position, Quaternion.identity);
        Vector3 direction = target - this.transform.position;
        // The direction is not normalized, so the force grows with distance to the target; proj
        // needs a Rigidbody.
        transform.GetComponent<Rigidbody>().AddForce(direction * 10);
    }
}
