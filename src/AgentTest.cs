/*
 * Patrols a NavMeshAgent through the points array in order, wrapping back to the first. Start
 * needs at least one point. When the agent arrives, the next destination is set and locked blocks
 * further advancing for two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class AgentTest : MonoBehaviour
{
    private NavMeshAgent agent;
    
    [SerializeField]
    private Transform[] points;
    private int ind;

    private bool locked;

    // Start is called before the first frame update
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        ind = 0;
        locked = false;
        agent.SetDestination(points[ind].position);
    }

    // Update is called once per frame
    void Update()
    {
        if (!locked && agent.remainingDistance <= 0)
        {
            ind++;
            // Wraps the index so the route loops forever.
            if (ind >= points.Length)
            {
                ind = 0;
            }

            locked = true;
            agent.SetDestination(points[ind].position);
            StartCoroutine(SetNextLocation());
        }
    }

    IEnumerator SetNextLocation()
    {
        yield return new WaitForSeconds(2);
        locked = false;
    }
}
