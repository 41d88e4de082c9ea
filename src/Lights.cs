/*
 * Cycles the attached Light from yellow to green to red and back to yellow, using three timers
 * that each start counting only after the one before has run out.
 */
using UnityEngine;

public class Lights : MonoBehaviour
{

    private Light _ligth;
    private float _endTime;

    private float _timerOne;
    private float _timerTwo;
    private float _timerThree;

    private void Start()
    {
        _ligth = GetComponent<Light>();
        // Random.Range with integer arguments excludes the upper bound, so this is always 1: about
        // one second per colour and about three seconds per cycle.
        _endTime = Random.Range(1, 2);
      
    }

    private void Update()
    {
        _timerOne += Time.deltaTime;

        if(_timerOne >= _endTime)
        {
            _ligth.color = Color.green;
            _endTime = Random.Range(1, 2);
            _timerTwo += Time.deltaTime;

            if (_timerTwo >= _endTime)
            {
                _ligth.color = Color.red;
                _endTime = Random.Range(1, 2);
                _timerThree += Time.deltaTime;

                if (_timerThree >= _endTime)
                {
                    _ligth.color = Color.yellow;
                    _timerOne =0;
                    _timerTwo = 0;
                    _timerThree = 0;
                }
            }
        }

    }
}
