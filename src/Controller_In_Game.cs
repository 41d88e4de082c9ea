/*
 * Runs the pause flow across three view panels: 0 shown at Start, 1 for pause and 2 for settings.
 * Pausing sets Time.timeScale to 0, and leaving pause restores it to 1. While the settings panel
 * is open, Update pushes both slider values to the configuration service every frame and swaps the
 * mute icons. The values reach PlayerPrefs only when settings close through the back button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Controller_In_Game : MonoBehaviour
{
    [SerializeField] string _modelTag;
    Model _model;
    [SerializeField] string _viewTag;
    View _view;

    [Header("Music and Sound Slider")]
    [SerializeField] Slider _musicSlider;
    [SerializeField] Slider _soundSlider;
    float _tempMusic;
    float _tempSound;

    [SerializeField] Sprite _OffAudio;
    [SerializeField] Sprite _OnAudio;
    /// <summary>
    /// True only between OnButtonSettings and OnButtonSettingsBack, and gates the per-frame volume
    /// updates.
    /// </summary>
    bool _settings;    

    void Start()
    {
        _model = GameObject.FindGameObjectWithTag(_modelTag).GetComponent<Model>();
        _view = GameObject.FindGameObjectWithTag(_viewTag).GetComponent<View>();
        _view.PanelActiveAll(true);
        _view.PanelActiveOne(0);
    }

    void Update()
    {
        if (_settings)
        {
            calvolor.services.ServiceManager.GetInstance().
                GetService<calvolor.services.ConfigurationService>().MusicVolume = _musicSlider.value;
            calvolor.services.ServiceManager.GetInstance().
                GetService<calvolor.services.ConfigurationService>().SoundsVolume = _soundSlider.value;
            // A value between 0 and 0.01, such as 0.005, matches neither branch, so the icon keeps
            // its previous sprite.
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

    public void OnButtonPause()
    {
        _view.PanelActiveOne(1);
        Time.timeScale = 0f;
    }

    public void OnButtonContinue()
    {
        _view.PanelActiveOne(0);
        Time.timeScale = 1f;
    }

    public void OnButtonQuit()
    {
        Application.Quit();
    }

    public void OnButtonMenu()
    {
        // timeScale is global and survives scene loads, so it is reset before a paused game loads
        // the menu.
        Time.timeScale = 1f;
        SceneManager.LoadScene("Menu");
    }

    public void OnButtonSettings()
    {
        // GetFloat returns 0 when the key has never been saved.
        _musicSlider.value = PlayerPrefs.GetFloat("Music_Value");
        _soundSlider.value = PlayerPrefs.GetFloat("Sound_Value");
        _view.PanelActiveOne(2);
        _settings = true;
    }

    public void OnButtonSettingsBack()
    {
        PlayerPrefs.SetFloat("Music_Value", _musicSlider.value);
        PlayerPrefs.SetFloat("Sound_Value", _soundSlider.value);
        _view.PanelActiveOne(1);
        _settings = false;
    }

    public void OnButtonMusic()
    {

        // A level of at least 0.01 counts as audible: it is kept in _tempMusic and the slider
        // drops to 0. Otherwise the kept level comes back, so 0.7 mutes to 0 and the next press
        // restores 0.7.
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
}
