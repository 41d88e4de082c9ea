/*
 * Drives the detection meter that starts and ends the rat hunter's chase. External detectors call
 * AddDetect and DelDetect, and Update fills the bar faster the more detectors are active, or
 * drains it when none are. A full bar calls Detect: it starts the hunt, stops NPC chases, changes
 * the soundtrack, shows the hunter icon and pulses the bar. While is_detected is true the bar is
 * frozen and delay_timer counts down from 60s, after which DelayDetection clears the flag. If the
 * bar then drains to zero while the hunter is following, the hunt is stopped and the icon hidden.
 */
using System.Collections;
using System.Collections.Generic;
using calvolor.services;
using UnityEngine;
using UnityEngine.UI;

public class DetectionController : MonoBehaviour
{
    [SerializeField]
    private Image detec_line;
    [SerializeField]
    private Text detec_text;
    
    [SerializeField]
    public float detec_increment;
    [SerializeField]
    public float detec_decrement;

    [SerializeField]
    private Image img_rathunter;

    private RatHunterAI hunter;

    private NPCAI[] npcs;

    public bool is_detected;
    public bool on_detection;

    private int detect_count;

    private float delay_timer;
    private float time_delay = 60f;

    private Coroutine delay_detection;

    // Start is called before the first frame update
    void Start()
    {
        detec_line.transform.localScale = new Vector3(0f, 1f, 1f);
        detect_count = 0;

        hunter = FindObjectOfType<RatHunterAI>();
        npcs = FindObjectsOfType<NPCAI>();
        if (img_rathunter == null)
        {
            // Fallback when no icon is assigned: the third child of the bar's parent.
            img_rathunter = detec_line.transform.parent.GetChild(2).GetComponent<Image>();
            
        }
        delay_timer = time_delay;
    }



    // Update is called once per frame
    void Update()
    {
        detec_text.text = string.Empty + detect_count;

        float amount = detec_line.transform.localScale.x;
        if (!is_detected)
        {
            
            if (detect_count > 0)
            {
                // Adds one increment per active detector. With detec_increment 0.5 and two
                // detectors, the bar gains 1.0 per second and fills from empty in one second.
                for (int i = 0; i < detect_count; i++)
                {
                    amount += detec_increment * Time.deltaTime;
                }
            }
            else
            {
                if(amount > 0)
                    amount -= detec_decrement * Time.deltaTime;
            }

            

            // Clamping to 1 and calling Detect sets is_detected, so this branch runs only once per
            // detection.
            if (amount > 1f)
            {
                amount = 1f;
                Detect();
                

            }
            
            if (amount < 0f)
            {
                amount = 0f;
                // Ending the hunt needs the bar fully drained, not just detection expiring.
                if (hunter.following)
                {
                    hunter.StopHunt();
                    img_rathunter.gameObject.SetActive(false);
                    ServiceManager.GetInstance().GetService<AudioService>().PlaySoundtrack(1);
                    
                }
                

            }


            detec_line.transform.localScale = new Vector3(amount, 1, 1);
        } else
        {
            // Counting down only while detected; DelayDetection polls this value.
            delay_timer -= Time.deltaTime;
            if (amount < 0f)
            {
                amount = 0f;
            }

        }
    }

    public void AddDetect()
    {
        detect_count++;
    }

    public void DelDetect()
    {
       
        // The count is not floored at zero; Update treats zero or less as no detector.
        detect_count--;
        


    }

    

    private void Detect()
    {
        is_detected = true;
        ResetDelayTimer();
        hunter.StartHunt();
        foreach (NPCAI ai in npcs)
        {
            ai.StopChase();
        }
        ServiceManager.GetInstance().GetService<AudioService>().PlaySoundtrack(4);

        img_rathunter.gameObject.SetActive(true);
        detec_line.GetComponentInParent<ElementScaler>().StartScale();
        delay_detection = StartCoroutine(DelayDetection());
    }


    private IEnumerator DelayDetection()
    {
        // Waits on the shared timer rather than a fixed delay, so ResetDelayTimer can extend the
        // detected state.
        yield return new WaitUntil(() => delay_timer <= 0f);
        print("detect false");
        is_detected = false;
    }

    private void ResetDelayTimer()
    {
        delay_timer = time_delay;
    }


    public void OnEnterDetection(Vector3 _target)
    {
        detec_line.GetComponentInParent<ElementScaler>().StartScale();
        // A fresh sighting during an active detection restarts the 60s timer only when exactly one
        // detector is active.
        if (is_detected && detect_count == 1)
        {
            ResetDelayTimer();

        }
    }

    public void OnStayDetection(Vector3 _target)
    {
        // Forwards sighting positions to the hunter so it can track the rat.
        if (hunter != null)
        {
            hunter.OnStayDetection(_target);
        }
    }

    public void OnExitDetection(Vector3 _target)
    {
        hunter.OnExitDetection(_target);
    }

   
}
