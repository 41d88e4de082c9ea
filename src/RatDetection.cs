using UnityEngine;

/// <summary>
/// An NPC's eyes and ears: reports the rat it sees to the DetectionController and its NPCAI, and
/// draws the NPC to a rat it hears but cannot see.
/// </summary>
public class RatDetection : MonoBehaviour
{
    [SerializeField]
    private float view_distance = 10f;
    /// <summary>
    /// Half-angle of the view cone, in degrees from forward.
    /// </summary>
    [SerializeField]
    private float view_angle = 60f;
    [SerializeField]
    private float hear_distance = 4f;
    [SerializeField]
    private float eye_height = 1f;

    public bool was_in_view;

    private Rat rat;
    private DetectionController detection;
    private NPCAI npc;
    private Vector3 last_seen;
    private bool was_heard;

    void Start()
    {
        rat = FindObjectOfType<Rat>();
        detection = FindObjectOfType<DetectionController>();
        npc = GetComponent<NPCAI>();
    }

    void Update()
    {
        Vector3 rat_pos = rat.transform.position;
        float dist = Vector3.Distance(transform.position, rat_pos);

        if (dist <= view_distance
            && Vector3.Angle(transform.forward, rat_pos - transform.position) <= view_angle
            && SeesRat(rat_pos))
        {
            last_seen = rat_pos;
            if (!was_in_view)
            {
                was_in_view = true;
                detection.AddDetect();
                detection.OnEnterDetection(rat_pos);
            }
            detection.OnStayDetection(rat_pos);
            // During the hunt the hunter takes over the chase.
            if (!detection.is_detected)
            {
                npc.SetRatTarget(rat_pos);
            }
        }
        else
        {
            if (was_in_view)
            {
                was_in_view = false;
                detection.DelDetect();
                detection.OnExitDetection(last_seen);
            }
            if (dist <= hear_distance && !was_heard)
            {
                was_heard = true;
                npc.SetNoiseTarget(rat_pos);
            }
        }

        // The rat is heard again only after it has left the hearing range.
        if (dist > hear_distance)
        {
            was_heard = false;
        }
    }

    /// <summary>
    /// True when a ray from the eyes reaches the rat before anything else, so walls hide it.
    /// </summary>
    private bool SeesRat(Vector3 rat_pos)
    {
        Vector3 eye = transform.position + Vector3.up * eye_height;
        RaycastHit hit;
        return Physics.Raycast(eye, rat_pos - eye, out hit, view_distance)
            && hit.transform.GetComponentInParent<Rat>() == rat;
    }
}
