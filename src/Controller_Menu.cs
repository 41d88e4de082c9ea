/*
 * Runs the main menu. At Start it loads the saved music, sound and sensitivity values into their
 * sliders, starts a soundtrack and requests a banner and an interstitial ad. Panel 0 is the menu,
 * 1 the settings and 2 the quit prompt. While settings are open, Update streams slider values to
 * the configuration service and updates the mute icons, and closing settings writes all three
 * values to PlayerPrefs. Other buttons load the level select and stats scenes or overwrite saved
 * progress keys.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Controller_Menu : MonoBehaviour
{
    [SerializeField] string _modelTag;
    Model _model;
    [SerializeField] string _viewTag;
    View _view;

    [Header("Music and Sound Slider")]
    [SerializeField] Slider _musicSlider;
    [SerializeField] Slider _soundSlider;
    [SerializeField] Slider _sensSlider;
    float _tempMusic;
    float _tempSound;

    [SerializeField] Sprite _OffAudio;
    [SerializeField] Sprite _OnAudio;

    bool _settings;  

    void Start()
    {
        _model = GameObject.FindGameObjectWithTag(_modelTag).GetComponent<Model>();
        _view = GameObject.FindGameObjectWithTag(_viewTag).GetComponent<View>();
        _view.PanelActiveAll(true);
        _view.PanelActiveOne(0);
        // These are the restore levels for the mute buttons, so unmuting a slider that was saved
        // at 0 gives 0.5.
        _tempMusic = 0.5f;
        _tempSound = 0.5f;
        _musicSlider.value = PlayerPrefs.GetFloat("Music_Value");
        _soundSlider.value = PlayerPrefs.GetFloat("Sound_Value");
        // Sensitivity defaults to 1 when it was never saved, while both volume keys default to 0.
        _sensSlider.value = PlayerPrefs.GetFloat("Sens_Value", 1f);

        calvolor.services.ServiceManager.GetInstance().GetService<calvolor.services.AudioService>().PlaySoundtrackSpec(3);
        MyAdsManager.Instance.ShowAd(MyAdsTypes.BANNER, "bannergame");
        MyAdsManager.Instance.ShowAd(MyAdsTypes.INTERSTITIAL, "intervalmainmenu");
    }

    void Update()
    {
        if (_settings)
        {
            calvolor.services.ServiceManager.GetInstance().
                GetService<calvolor.services.ConfigurationService>().MusicVolume = _musicSlider.value;
            calvolor.services.ServiceManager.GetInstance().
                GetService<calvolor.services.ConfigurationService>().SoundsVolume = _soundSlider.value;
            // This uses the same icon rule as the mute buttons: at least 0.01 and at most 0 pick
            // different sprites, and values in between leave the icon unchanged.
            if (_musicSlider.value >= 0.01f)
            {
                _view.ImageChange(0, _OffAudio);
            }
            else if (_musicSlider.value <= 0f)
            {
                _view.ImageChange(0, _OnAudio);
            }

            if (_soundSlider.value >= 0.01f)
            {
                _view.ImageChange(1, _OffAudio);
            }
            else if (_soundSlider.value <= 0f)
            {
                _view.ImageChange(1, _OnAudio);
            }
        }
    }

    public void OnButtonPlay()
    {
        SceneManager.LoadScene("ChoseLevel");
    }

    public void OnButtonCustomization()
    {
        SceneManager.LoadScene("Stats");
    }

    public void OnButtonSettings()
    {
        // The sliders are refilled from the saved values each time settings open, so only values
        // stored by OnButtonSettingsBack carry over.
        _musicSlider.value = PlayerPrefs.GetFloat("Music_Value");
        _soundSlider.value = PlayerPrefs.GetFloat("Sound_Value");
        _sensSlider.value = PlayerPrefs.GetFloat("Sens_Value", 1f);
        _view.PanelActiveOne(1);
        _settings = true;
    }

    public void OnButtonSettingsBack()
    {
        PlayerPrefs.SetFloat("Music_Value", _musicSlider.value);
        PlayerPrefs.SetFloat("Sound_Value", _soundSlider.value);
        PlayerPrefs.SetFloat("Sens_Value", _sensSlider.value);
        _view.PanelActiveOne(0);
        _settings = false;
    }

    public void OnButtonTryQuit()
    {
        MyAdsManager.Instance.onExit();
    }
    public void OnButtonConfirmQuit()
    {
        Application.Quit();
    }
    public void OnButtonDeclineQuit()
    {
        // Hides only the quit prompt panel and leaves the other panels as they are.
        _view.PanelActive(2, false);
    }

    public void OnButtonMusic()
    {
        // An audible level is kept in _tempMusic before the slider drops to 0, and a muted slider
        // gets the kept level back.
        if (_musicSlider.value >= 0.01f)
        {
            _view.ImageChange(0, _OnAudio);
            _tempMusic = _musicSlider.value;
            _musicSlider.value = 0f;
        }
        else
        {
            _view.ImageChange(0, _OffAudio);
            _musicSlider.value = _tempMusic;
        }
    }
    public void OnButtonSound()
    {
        if (_soundSlider.value >= 0.01f)
        {
            _view.ImageChange(1, _OnAudio);
            _tempSound = _soundSlider.value;
            _soundSlider.value = 0f;
        }
        else
        {
            _view.ImageChange(1, _OffAudio);
            _soundSlider.value = _tempSound;
        }

    }

    public void OnButtonResetTutorial()
    {
        PlayerPrefs.SetInt("tut_1", 0);
        PlayerPrefs.SetInt("tut_2", 0);
    }
    public void OnButtonResetLevels()
    {
        PlayerPrefs.SetInt("LevelProgress", 0);
    }
    public void OnButtonOpenLevels()
    {
        // Writes a fixed progress value, where the reset button writes 0.
        PlayerPrefs.SetInt("LevelProgress", 23);
    }
}
