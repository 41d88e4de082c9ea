/*
 * Swings a door open when a rat, the hunter or an NPC enters its trigger, then closes it two
 * seconds later. DoOpen rotates the door around the world Y axis through pivot, which is position
 * plus offset and is fixed at Start. is_opened stays true through opening, the pause and closing,
 * so entries during the cycle are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Door : MonoBehaviour
{
    [SerializeField]
    private Vector3 offset;
    [SerializeField]
    private float angle;
    [SerializeField]
    private float speed;

    private Vector3 pivot;

    private bool is_opened;

    private int direction;

    // Start is called before the first frame update
    void Start()
    {
        pivot = transform.position + offset;
        is_opened = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        Rat rat = other.GetComponent<Rat>();
        RatHunterAI hunter = other.GetComponent<RatHunterAI>();
        NPCAI npc = other.GetComponent<NPCAI>();

        if (!is_opened)
        {
            if (rat != null || hunter != null || npc != null)
            {
                // The sign of the entrant's right vector picks the swing side. WaitForClose reuses
                // the stored direction, negated, to swing back.
                direction = other.transform.right.x > 0 ? 1 : -1;
                StartCoroutine(DoOpen(direction, true));
            }
        }
    }

    private IEnumerator DoOpen(int dir, bool close)
    {
        is_opened = true;
        float rotated = 0;
        float rot_per_frame = 0.015f;
        // Each tick turns speed × 0.015 degrees and waits 0.015s. With speed 100 and angle 90,
        // that is 1.5° per tick, 60 ticks and about 0.9s. The loop stops once the total reaches
        // angle, so it can pass it by up to one tick.
        while (Mathf.Abs(rotated) < angle)
        {
            rotated += dir * speed * rot_per_frame;
            transform.RotateAround(pivot, new Vector3(0f, 1f, 0f), dir*speed*rot_per_frame);
            yield return new WaitForSeconds(rot_per_frame);
        }

        if (close)
        {
            StartCoroutine(WaitForClose());
        }
        else
        {
            // Only the closing pass clears the flag, re-arming the trigger.
            is_opened = false;
        }

    }

    private IEnumerator WaitForClose()
    {
        yield return new WaitForSeconds(2f);
        StartCoroutine(DoOpen(-direction, false));
        
    }
}
