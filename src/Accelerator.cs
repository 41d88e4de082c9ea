/*
 * Runs a timed sprint for the Rat and shows its stamina as the x scale of a UI bar.
 * StartAccelerate and StopAccelerate swap the rat's move speed multiplier and set is_acceled.
 * Update reads that flag each frame to drain or refill the bar. When the bar reaches zero,
 * DoCooldown ends the sprint and holds can_accel false for time_cd seconds, which freezes
 * refilling. The accelerate button is disabled while the rat's save data reports it is carrying
 * something.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Rat))]
public class Accelerator : MonoBehaviour
{
    private Rat rat;
    
    private float init_speed_mult;

    public bool can_accel;

    
    private float time_cd;

    public bool is_acceled;

    public Image accel_line;

    public Button accel_button;

    private void Start()
    {
        rat = GetComponent<Rat>();
        // The multiplier StopAccelerate restores, so normal speed is the rat's unscaled speed.
        init_speed_mult = 1.0f;
        time_cd = 2.0f;

        
    }

    private void Update()
    {
        if (rat._ratSave != null && accel_button != null)
        {
            accel_button.interactable = !rat._ratSave.IsCarrying;
        }

        // Dividing by deltaTime gives the number of frames in stamina_time, so a step of 1 empties
        // a full bar in stamina_time seconds. For example, with stamina_time 3 and deltaTime 0.02,
        // count is 150. Sprinting removes 1/150 per frame and empties the bar in 3s, while resting
        // adds 0.5/150 and refills it in 6s.
        float count = rat.stats.stamina_time / Time.deltaTime;
        Vector3 scale = accel_line.transform.localScale;
        float step = can_accel ? (is_acceled ? -1f : 0.5f) : 0f;
        scale += step / count * Vector3.right;
        if (scale.x <= 0f)
        {
            StartCoroutine(DoCooldown());
        }
        // Keeps the bar between 0 and 1 after the step may have overshot either end.
        scale.x = Mathf.Clamp01(scale.x);
        accel_line.transform.localScale = scale;
    }

    public void StartAccelerate()
    {
        rat.SetMoveSpeedMult(rat.stats.accel_speed_mult);
        is_acceled = true;
    }

    public void StopAccelerate()
    {
        is_acceled = false;
        rat.SetMoveSpeedMult(init_speed_mult);
    }

    private IEnumerator DoAccelerate()
    {
        can_accel = false;
        rat.SetMoveSpeedMult(rat.stats.accel_speed_mult);
        is_acceled = true;
        StartCoroutine(DoDecrementScale());
        yield return new WaitUntil(() => accel_line.transform.localScale.x <= 0 && is_acceled);
        rat.SetMoveSpeedMult(init_speed_mult);
        is_acceled = false;
        StartCoroutine(DoCooldown());

    }

    private IEnumerator DoDecrementScale()
    {
        // Works in fixed 0.015s ticks rather than frames: removing 1/count per tick empties a full
        // bar in about stamina_time seconds.
        float time_elapsed = 0.015f;
        float count = rat.stats.stamina_time / (time_elapsed);
        while (accel_line.transform.localScale.x >= 0)
        {
            yield return new WaitForSeconds(time_elapsed);
            accel_line.transform.localScale -= 1 / count * Vector3.right;
        }

        accel_line.transform.localScale = Vector3.zero;
    }

    private IEnumerator DoCooldown()
    {
        StopAccelerate();
        can_accel = false;
        yield return new WaitForSeconds(time_cd);
        can_accel = true;
    }

}
