/*
 * In Timed mode, counts down 180 seconds while ready is true and shows whole seconds. If time runs
 * out before the WLSystem reports game over, it marks the player dead and asks LevelUI to show the
 * loss.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewTimer : MonoBehaviour
{
    private float targetTime =180.0f;
    public bool ready=true;

    public enum Mode {Timed, NonTimed};
    public Mode mode;
    public  Text _timer;
    private WLSystem _WLSystem;

    void Start()
    {
        print("start new timer");
        _WLSystem= FindObjectOfType<WLSystem>();
        
        if(mode == Mode.Timed)
        {
            _timer.gameObject.SetActive(true);
        }

    }

    void Update()
    {
        if(mode == Mode.Timed && ready)
        {
            targetTime -= Time.deltaTime;
            // The cast truncates, so 179.7 shows as 179.
            _timer.text = "Time left: " +(int)targetTime;

            if(targetTime <= 0.0f && _WLSystem.Gameover==false)
            {
                _WLSystem.Dead=true;
                _timer.gameObject.SetActive(false);
                FindObjectOfType<LevelUI>().SetLose("time out");
            }          

        }
    }
}
