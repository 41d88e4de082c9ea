/*
 * Walks a character around the waypoint loop of a randomly chosen location, then sits, stands up
 * and picks another location. SetLoc picks the location and starts at waypoint 1. Each arrival
 * advances the index and wraps to 0 past the last waypoint, and arriving at waypoint 0 switches to
 * sitting. While sitting, Update turns the character toward the initial target's rotation, and
 * DoStandup resumes walking after 3.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NPCKing : MonoBehaviour {
    enum State
    {
        MovingAround,
        Sitting
    }

    State state;
    NavMeshAgent agent;
    Animator animator;
    int ind_point;
    int ind_loc;
    [SerializeField] List<Location> locations;
    [SerializeField] Transform init_target;
    float angle_sit;
    float rot_speed;
    float speed = 2f;

    void Start () {

        angle_sit = 45f;

        // SetLoc must run before the first SetDestination below, which reads the indexes it sets.
        // Each location needs at least two targets because walking starts at index 1.
        SetLoc();
        rot_speed = 200f;
        transform.position = init_target.position;
        state = State.MovingAround;
        agent = GetComponent<NavMeshAgent>();
        agent.SetDestination(locations[ind_loc].targets[ind_point].position);
        animator = GetComponent<Animator>();
        agent.speed = speed;
        animator.SetFloat("Speed", speed/2.75f);
        agent.Warp(init_target.position);
    }
	
	void Update () {
        switch (state)
        {
            case State.MovingAround:
                UpdateMovingAround();
                break;
            case State.Sitting:
                UpdateSitting();
                break;
            default:
                break;
        }
    }

    void UpdateMovingAround()
    {
        if (Arrived())
        {
            if (ind_point == 0)
            {
                SetSitting();
            }
            else
            {
                ind_point++;
                // With three targets the order is 1, 2, then 0 after the wrap, where the character
                // sits.
                if (ind_point >= locations[ind_loc].targets.Length)
                {
                    print("passed");
                    ind_point = 0;
                }
                agent.SetDestination(locations[ind_loc].targets[ind_point].position);
            }
            
        }
    }

    void UpdateSitting()
    {
        Vector3 rotation;
        Quaternion local = transform.localRotation;
        // Steps each Euler component by at most 200 degrees per second toward the initial target's
        // angles. The seated pose therefore faces that transform's direction whichever location
        // was chosen.
        rotation = Vector3.MoveTowards(local.eulerAngles, init_target.rotation.eulerAngles, rot_speed * Time.deltaTime);
        transform.localRotation = Quaternion.Euler(rotation);
    }

    void SetSitting()
    {
        state = State.Sitting;
        StartCoroutine(DoStandup());
        animator.SetTrigger("SitDown");
    }

    IEnumerator DoStandup()
    {
        yield return new WaitForSeconds(3);
        animator.SetTrigger("StandUp");
        yield return new WaitForSeconds(0.5f);
        SetLoc();
        state = State.MovingAround;
        agent.SetDestination(locations[ind_loc].targets[ind_point].position);
    }

    bool Arrived()
    {
        float dist = agent.remainingDistance;
        // Needs an exact zero remaining distance on a complete path, stricter than NPCAI's
        // stopping distance test; while a new path is pending the old distance does not count.
        return dist != Mathf.Infinity && !agent.pathPending && agent.pathStatus == NavMeshPathStatus.PathComplete && agent.remainingDistance == 0;
    }

    void SetLoc()
    {
        ind_loc = Random.Range(0, locations.Count);
        ind_point = 1;
    }
    
}
