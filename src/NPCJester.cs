/*
 * Plays random idle animations: every 4 to 8 seconds, chosen anew each time, it fires trigger
 * Idle1 or Idle2 at a random animator speed between 0.4 and 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPCJester : MonoBehaviour
{
    private Animator animator;
    private float time_next_act;
    private int num_acts = 2;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        // Called before the loop so time_next_act has a value for the first wait.
        SetNextAct();
        StartCoroutine(WaitNextAct());

    }

    // Update is called once per frame
    void Update()
    {
        
    }
   
    private IEnumerator WaitNextAct()
    {
        while (true)
        {
            yield return new WaitForSeconds(time_next_act);
            SetNextAct();
        }
    }

    private void SetNextAct()
    {
        // The integer Range excludes its upper bound, so r is 0 or 1, giving Idle1 or Idle2.
        int r = Random.Range(0, num_acts); 
        animator.speed = Random.Range(0.4f, 1f);
        animator.SetTrigger("Idle" + (r+1));
        time_next_act = Random.Range(4f, 8f);
    }
}
