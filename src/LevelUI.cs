/*
 * Drives the level's pause, loss and win UI. SetLose and SetVictory share a game-over flag, so
 * only the first call in a scene takes effect; it freezes the Rat, switches the soundtrack and
 * opens a panel. Victory also records progress in PlayerPrefs, adding a point only the first time
 * a level beyond the saved progress is cleared. The button handlers hide panels, resume time and
 * load scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;


public class LevelUI : MonoBehaviour
{


    [SerializeField] private GameObject _panelPause;
    [SerializeField] private GameObject _panelLose;
    [SerializeField] private GameObject _panelWin;
    [SerializeField] private Text text_win;
    [SerializeField] private Text text_lose;
    [SerializeField] private GameObject _panel_quest;
    [SerializeField] private GameObject _panel_pause_quest;
    [SerializeField] private GameObject _panelSettings;
    [SerializeField] private Slider _musicSlider;
    [SerializeField] private Slider _soundSlider;
    [SerializeField] private float _timeFinish = 1.5f;
    private bool is_gameover = false;
    /// <summary>
    /// Subtracted from the build index so that build index 5 gives level 1; see SetVictory.
    /// </summary>
    int level_offset = 5;


    public void Start()
    {
        text_win.text = "Level complited!";
        // This is only a prefix; SetLose appends its reason, such as "time out" from NewTimer.
        text_lose.text = "Level failed: ";
        _panel_quest.SetActive(true);
        _panel_pause_quest.SetActive(true);
    }


    public void ShowPausePanel()
    {
        // A time scale of 0 halts physics and scaled timers until a button handler sets it back to
        // 1.
        Time.timeScale = 0f;
        _panelPause.SetActive(true);
    }

    public void SetLose(string msg)
    {
        if(is_gameover==true)
            return;
        print("text: " + text_lose.text);
        is_gameover=true;
        calvolor.services.AudioService.GetInstance().PlaySoundtrackSpec(2);
        FindObjectOfType<Rat>().is_disabled=true;
        text_lose.text+=msg;
        _panelLose.SetActive(true);
        MyAdsManager.Instance.ShowAd(MyAdsTypes.INTERSTITIAL, "intervalfail");
    }

    public void SetVictory()
    {
        if(is_gameover==true)
            return;
        is_gameover=true;
        FindObjectOfType<Rat>().is_disabled=true;
        calvolor.services.AudioService.GetInstance().PlaySoundtrackSpec(1);
        int pt_level = PlayerPrefs.GetInt("Points",0);
        // TimeOut waits in scaled time, so the win panel appears _timeFinish seconds later, while
        // the progress below is saved immediately.
        StartCoroutine(TimeOut());

        int saved_level = PlayerPrefs.GetInt("LevelProgress",0);
        // Example: build index 7 gives 7 + 1 - 5 = 3. With LevelProgress at 2 this is a new level,
        // so Points rises by one and progress becomes 3; replaying level 2 changes nothing.
        int current_level = SceneManager.GetActiveScene().buildIndex+1-level_offset;
        if(current_level > saved_level)
        {
            PlayerPrefs.SetInt("Points",pt_level+1);
            PlayerPrefs.SetInt("LevelProgress",current_level);
        }

    }


    public void OnButtonFinalScene()
    {
        SceneManager.LoadScene("FinalScene");
    }


    public void OnButtonContinue()
    {
        _panelPause.SetActive(false);
        Time.timeScale = 1f;
    }

    public void OnButtonRestart()
    {
        // Time scale survives scene loads, so it is reset first; otherwise the reloaded level
        // would stay frozen after a pause.
        Time.timeScale = 1f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void OnButtonNextLevel()
    {

        MyAdsManager.Instance.ShowAd(MyAdsTypes.INTERSTITIAL, "intervalnext");
        Time.timeScale = 1f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex+1);
    }

    public void OnButtonToMenu()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene("Menu");
    }

    System.Collections.IEnumerator TimeOut()
    {
        yield return new WaitForSeconds(_timeFinish);
        MyAdsManager.Instance.ShowAd(MyAdsTypes.INTERSTITIAL, "intervalsuccess");
        _panelWin.SetActive(true);
    }
}
