using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The hunter: waits at its post, follows the rat during a hunt and throws its bottle of poison
/// at the seen rat.
/// </summary>
public class RatHunterAI : MonoBehaviour
{
    [SerializeField]
    private Bottle bottle;
    [SerializeField]
    private float throw_delay = 0.5f;
    [SerializeField]
    private float throw_cooldown = 3f;

    public bool following;

    private NavMeshAgent agent;
    private Vector3 post;
    private Rat rat;
    private float next_throw_time;

    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        post = transform.position;
        rat = FindObjectOfType<Rat>();
        if (bottle == null)
        {
            bottle = GetComponentInChildren<Bottle>();
        }
    }

    public void StartHunt()
    {
        following = true;
        agent.SetDestination(rat.transform.position);
    }

    /// <summary>
    /// Follows the seen rat and throws at it, the first time at once, then once per throw_cooldown.
    /// </summary>
    public void OnStayDetection(Vector3 target)
    {
        if (!following)
        {
            return;
        }
        agent.SetDestination(target);
        if (Time.time >= next_throw_time)
        {
            bottle.DropPoison(throw_delay, target);
            next_throw_time = Time.time + throw_cooldown;
        }
    }

    /// <summary>
    /// Heads for the last seen position.
    /// </summary>
    public void OnExitDetection(Vector3 target)
    {
        if (following)
        {
            agent.SetDestination(target);
        }
    }

    public void StopHunt()
    {
        following = false;
        agent.SetDestination(post);
    }
}
