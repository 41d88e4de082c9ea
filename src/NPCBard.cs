/*
 * Gives an animated character idle variety with two endless coroutines. One sets a random animator
 * speed from 0.2 to 1.5 after each random 2 to 5 second wait, and the other fires Blink every 10
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPCBard : MonoBehaviour {
    Animator animator;

    float time_int_change;
    int time_blink;
	void Start () {
        animator = GetComponent<Animator>();
        time_blink = 10;
        StartCoroutine(ChangeSpeed());
        StartCoroutine(ChangeBlink());
    }
	
	void Update () {

	}

    IEnumerator ChangeSpeed()
    {
        while (true)
        {
            time_int_change = Random.Range(2f, 5f);
            yield return new WaitForSeconds(time_int_change);
            animator.speed = Random.Range(0.2f, 1.5f);
        }
    }

    IEnumerator ChangeBlink()
    {
        while (true)
        {
            yield return new WaitForSeconds(time_blink);
            animator.SetTrigger("Blink");
        }
    }

    void Move()
    {
        // Moves by the forward vector and turns 2 degrees per second about Y, both scaled by frame
        // time.
        transform.Translate(transform.forward * 1F * Time.deltaTime);
        transform.Rotate(0f, 2f * Time.deltaTime, 0f);
    }
    
}
