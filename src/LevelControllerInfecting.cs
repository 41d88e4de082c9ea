/*
 * Runs the infecting task in two stages. Start spawns one goal zone at a random point.
 * InfectionIsCatched, called when that zone is completed, spawns zones at every other point and
 * switches the task text. ZoneInfected counts each later zone and declares victory once all of
 * them are done, which is the point count minus one. Infector drives the progress panel through
 * OnEnterZone, OnExitZone and DisplayInfectingProgress.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelControllerInfecting : MonoBehaviour {

	[SerializeField] private GameObject infect_panel;

	private RectTransform _infectProgressBar;
	[SerializeField] private Text _textStatus;
	[SerializeField] private Text _textTask;
	[SerializeField] private Text[] _textsStatus;
	[SerializeField] private GameObject[] _checksStatus;
	[SerializeField] private float _timeShowingTask = 1f;

	[SerializeField] private string _task1;
	[SerializeField] private string _task2;

	[SerializeField] private Transform[] _goalZones_points;
	[SerializeField] private GameObject _goalZone;

	private int ind_start;

	private bool _infected = false;
	private int _infectedZonesNo;

	// Use this for initialization
	void Start ()
	{
		// The progress bar is the panel's first child, scaled along x from 0 for empty to 1 for
		// full.
		_infectProgressBar = infect_panel.transform.GetChild( 0 ).GetComponent<RectTransform>();
		_infectProgressBar.localScale = new Vector3( 0, 1, 1 );

		_textStatus.text = "Status: 0 / " + (_goalZones_points.Length);

        _textTask.gameObject.SetActive(true);
		string canvasName = (null != GameObject.Find("Canvas") ? "Canvas" : "Canvas (1)");
        string task = GameObject.Find(canvasName).transform.Find("Panel_Pause/InfectingDesc/Destription").GetComponent<Text>().text;
        _textTask.text = task;

        // The target leaves out the starting zone, which counts only toward the first check.
        _textsStatus[1].text="感染区域: "+_infectedZonesNo+" / "+(_goalZones_points.Length-1);
		StartCoroutine(ShowTask());

		ind_start=Random.Range(0,_goalZones_points.Length);
		Instantiate(_goalZone,_goalZones_points[ind_start].position,Quaternion.identity);
	}
	private IEnumerator ShowTask() {
		yield return new WaitForSeconds(_timeShowingTask);

		_textTask.text=string.Empty;
	}

	public void OnEnterZone ()
	{
		infect_panel.SetActive( true );
	}

	public void OnExitZone ()
	{
		infect_panel.SetActive( false );
	}

	public void DisplayInfectingProgress (float value)
	{
		// Adding the difference makes x equal to value while y and z stay as they are. From 0.3
		// with value 0.5, it adds 0.2.
		_infectProgressBar.localScale += Vector3.right * (value - _infectProgressBar.localScale.x);
	}

	public void InfectionIsCatched () {

		_checksStatus[0].SetActive(true);

		if(_goalZones_points!=null) {
			// Skips the starting point, which already held the first zone, so with 5 points 4 new
			// zones appear.
			for(int i=0,l=_goalZones_points.Length;i<l;i++) {
				if(i==ind_start)
					continue;
				Instantiate(_goalZone,_goalZones_points[i].position,Quaternion.identity);
			}
			_textTask.text=_task2;
			OnExitZone();
			StartCoroutine(ShowTask());
		}
	}
	public void ZoneInfected() {
		_infectedZonesNo++;
		_textsStatus[1].text="感染区域: "+_infectedZonesNo+" / "+(_goalZones_points.Length-1);
		_textsStatus[1].GetComponent<ElementScaler>().StartScale();
		OnExitZone();
		if(_infectedZonesNo>=_goalZones_points.Length-1) {
			_checksStatus[1].SetActive(true);
			FindObjectOfType<LevelUI>().SetVictory();;
		}
	}


}
