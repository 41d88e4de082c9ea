/*
 * Counts how long the player holds still inside a zone tagged _zoneTag. Once _infectingTime is
 * reached, it destroys that zone and reports to LevelControllerInfecting. Entering and leaving the
 * zone start and stop counting and show or hide the progress panel, and Update advances the timer
 * each frame. The first zone completed is reported as the infection caught, and each later one as
 * an infected zone.
 */
using UnityEngine;

public class Infector : MonoBehaviour
{

	private bool _infected = false;
	[SerializeField] private string _zoneTag = "ZoneCore";
	[SerializeField] private float _infectingTime = 5f;

	[SerializeField] private LevelControllerInfecting _lvlController;

	private bool _insideInfectingZone;
	private bool _insideGoalZone;


	private bool _count = false;
	private float _timer;
	private GameObject _currentZone;



	// Use this for initialization
	void Start ()
	{

	}

	void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag (_zoneTag)) {
			_currentZone = other.transform.gameObject;
			StartCounting ();
			if (_lvlController != null)
			_lvlController.OnEnterZone ();
		}
	}

	void OnTriggerExit (Collider other)
	{
		if (other.CompareTag (_zoneTag)) {
			_count = false;
			ResetCounting ();
			_lvlController.OnExitZone ();
		}
	}

	void Update ()
	{
		Counting ();
	}

	//--- COUNTING -----------------------
	private void StartCounting ()
	{
		_count = true;
	}

	private void Counting ()
	{
		if (_count) {
			// Counting needs a Rat component on the same object.
			var is_disabled = GetComponent<Rat>().is_disabled;
			// Any movement, any jump or the disabled state resets the timer to zero, so the full
			// time must pass without input. With 5 seconds, for example, 2.5 still seconds shows
			// progress 0.5.
			if(CnControls.CnInputManager.GetAxis("Horizontal") == 0
			&& CnControls.CnInputManager.GetAxis("Vertical") == 0
			&& CnControls.CnInputManager.GetButton("Jump") == false
			&& is_disabled == false) {
				if (_timer < _infectingTime) {
					_timer += Time.deltaTime;
					_lvlController.DisplayInfectingProgress (_timer / _infectingTime);
				} else {
					_count = false;
					ResetCounting ();
					DestroyZone ();
				}
			} else {
				ResetCounting ();
			}
		}
	}

	private void ResetCounting ()
	{
		_timer = 0;
		_lvlController.DisplayInfectingProgress (0);
	}

	private void DestroyZone ()
	{
		if (_infected == false) {
			_infected = true;
			_lvlController.InfectionIsCatched ();
		} else {
			_lvlController.ZoneInfected ();
		}

		Destroy (_currentZone);
	}
}
