/*
 * Moves a navigation agent with a three-state machine: wandering between random waypoints, walking
 * to a reported noise, and chasing a reported position. Other components switch states through
 * SetNoiseTarget, SetRatTarget and StopChase, and Update runs the current state's handler each
 * frame. Arrival compares the remaining distance with the stopping distance, which is 0 for noises
 * and 3 while chasing. A child camera aims at the chase position and is reset when the chase ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NPCAI : MonoBehaviour {
    enum State
    {
        MovingAround,
        NoiseResponse,
        ChasingRat
    }

    State state;

    NavMeshAgent agent;
    [SerializeField]
    Transform[] targets;

    Vector3 noise_target;
    Vector3 rat_target;

    [SerializeField]
    float speed;

    public float dist_to_approx;

    RatDetection detection;
    NPCCamera cam;
    int ind_point;
    bool first_seen = false;
    /// <summary>
    /// Set on each waypoint pick and cleared two seconds later, so arrival checks within that
    /// window choose no further waypoint.
    /// </summary>
    bool locked = false;
    Animator animator;

    void Start () {
        agent = GetComponent<NavMeshAgent>();
        ind_point = 0;
        agent.speed = speed;
        state = State.MovingAround;
        agent.Warp(targets[Random.Range(0,targets.Length)].position);
        NextInd();
        agent.SetDestination(targets[ind_point].position);
        detection = GetComponent<RatDetection>();
        cam = GetComponentInChildren<NPCCamera>();
        cam.enabled = true;
        animator = GetComponent<Animator>();
        // Scales the animation speed parameter by the move speed, so a speed of 5.5 gives 2.
        animator.SetFloat("Speed", speed/2.75f);
    }
	
	void Update () {
        switch (state)
        {
            case State.MovingAround:
                UpdateMovingAround();
                break;
            case State.NoiseResponse:
                UpdateNoiseResponse();
                break;
            case State.ChasingRat:
                UpdateChasingRat();
                break;
            default:
                break;
        }
	}

    void UpdateMovingAround()
    {
        if (Arrived() && !locked)
        {
            NextInd();
            locked = true;
            agent.SetDestination(targets[ind_point].position);
            StartCoroutine(SetNextLocation());
        }
    }
    /// <summary>
    /// Draws random indexes until one differs from the current waypoint, so the same waypoint is
    /// never picked twice in a row.
    /// </summary>
    void NextInd()
    {
        int temp;
        do
        {
            temp = Random.Range(0, targets.Length);
        }
        while (temp == ind_point);
        ind_point = temp;
    }

    IEnumerator SetNextLocation()
    {
        yield return new WaitForSeconds(2);
        locked = false;
    }

    public void SetNoiseTarget(Vector3 _target)
    {
        noise_target = _target;
        agent.stoppingDistance = 0f;
        state = State.NoiseResponse;
    }

    public void SetRatTarget(Vector3 _target)
    {
        // Only the first sighting in this component's lifetime halts the agent and plays the scare
        // animation. first_seen is never cleared, and the agent resumes after 1.2 seconds.
        if (!first_seen)
        {
            agent.Stop();
            animator.SetTrigger("Scary");
            first_seen = true;
            StartCoroutine(WaitAfterScaring());
        }

        rat_target = _target;
        cam.SetTarget(rat_target);
        agent.stoppingDistance = 3f;
        state = State.ChasingRat;
    }

    IEnumerator WaitAfterScaring()
    {
        yield return new WaitForSeconds(1.2f);
        agent.Resume();
    }

    void UpdateNoiseResponse()
    {
        agent.SetDestination(noise_target);
        if (Arrived())
        {
            print("arrived noise");
            animator.SetTrigger("Search");
            StartCoroutine(StayOnNoise());
        }
    }

    public void StopChase()
    {
        
        state = State.MovingAround;
        cam.Reset();
    }

    IEnumerator StayOnNoise()
    {
        yield return new WaitForSeconds(2);
        // Returns to the waypoint chosen before the noise, unless a chase has begun meanwhile;
        // stoppingDistance stays at its last set value.
        if (state != State.NoiseResponse)
            yield break;
        agent.SetDestination(targets[ind_point].position);
        state = State.MovingAround;
    }

    void UpdateChasingRat()
    {
        agent.SetDestination(rat_target);
        float dist_val = Vector3.Distance(transform.position, rat_target);
        // Losing sight ends the chase, but the destination set above stays until the next arrival
        // while wandering picks a waypoint.
        if (detection.was_in_view)
        {
        }
        else
        {
            StopChase();
        }

        if (dist_val < dist_to_approx)
        {
        }

        if (Arrived())
        {
        }
        
    }
    
    bool Arrived()
    {
        float dist = agent.remainingDistance;
        // remainingDistance is Infinity when unknown, and that is not an arrival. With
        // stoppingDistance 3, a remaining 2.5 counts as arrived.
        return dist != Mathf.Infinity && dist <= agent.stoppingDistance;
    }

}
