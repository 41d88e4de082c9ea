/*
 * Pulses a UI element's uniform scale. StartScale arms the pulse unless one is running or cooling
 * down. Update grows the scale at speed per second past max_size, reverses and shrinks back to the
 * starting scale. It then snaps to it, restores the speed sign and waits time_cd before another
 * pulse is allowed. With initial scale 1, max_size 2 and speed 5, each half of the pulse takes
 * about 0.2s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ElementScaler : MonoBehaviour
{
    private float init_scale;
    [SerializeField]
    private float max_size = 2f;
    [SerializeField]
    private float speed = 5f;

    private bool can_scale = true;
    private float time_cd = 1.5f;
    private bool scaling = false;

    // Start is called before the first frame update
    void Start()
    {
        init_scale = transform.localScale.x;
    }

    // Update is called once per frame
    void Update()
    {
        if (scaling)
        {
            DoScale();
        }
    }


    public void StartScale()
    {
        if (scaling || !can_scale) return;
        scaling = true;
        can_scale = false;
    }

    public void DoScale()
    {
   
        transform.localScale += Vector3.one * speed * Time.deltaTime;
        if (transform.localScale.x > max_size)
        {
            speed = -speed;
            // Steps back one and a half frames' worth so the scale drops under max_size now,
            // keeping the next frame from reversing again.
            transform.localScale += Vector3.one * 1.5f * speed * Time.deltaTime;
        } else if(transform.localScale.x < init_scale)
        {
            scaling = false;
            StartCoroutine(CdScaling());
            transform.localScale = Vector3.one* init_scale;
            // Restores the positive speed for the next pulse.
            speed = -speed;
        }

    }

    IEnumerator CdScaling()
    {
        yield return new WaitForSeconds(time_cd);
        can_scale = true;
    }
}
