/*
 * Checks the menu scripts. Controller_Menu, Controller_In_Game and Controller_Customization reach
 * a Model and a View by tag, switch among three panels, bind audio and sensitivity sliders to
 * ConfigurationService and PlayerPrefs, swap mute icons and load scenes. Ui<T> injects tags,
 * panels, icon images, sprites and sliders through Host.Set, and gives the customization
 * controller only the tags. The last checks cover View, PanelScript and AdsInitialize directly.
 */
using System;
using calvolor.services;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    /// <summary>
    /// The asserts show _OnAudio while a volume is 0 and _OffAudio while it is above 0. Distinct
    /// instances let Assert.Same tell them apart.
    /// </summary>
    readonly Sprite on = new Sprite(), off = new Sprite();
    View view;
    Slider music, sound, sens;

    T Ui<T>() where T : MonoBehaviour
    {
        new GameObject("Model", typeof(Model)).tag = "Model";
        view = Make<View>("View");
        view.gameObject.tag = "View";
        Host.Set(view, "_panels", new[] { new GameObject("P0"), new GameObject("P1"), new GameObject("P2") });
        Host.Set(view, "_images", new[] { Make<Image>("M").gameObject, Make<Image>("S").gameObject });
        var c = Make<T>("Controller");
        Host.Set(c, "_modelTag", "Model");
        Host.Set(c, "_viewTag", "View");
        if (c is Controller_Customization)
        {
            return c;
        }
        Host.Set(c, "_OnAudio", on);
        Host.Set(c, "_OffAudio", off);
        Host.Set(c, "_musicSlider", music = Make<Slider>("Music"));
        Host.Set(c, "_soundSlider", sound = Make<Slider>("Sound"));
        if (c is Controller_Menu)
        {
            Host.Set(c, "_sensSlider", sens = Make<Slider>("Sens"));
        }
        return c;
    }

    /// <summary>
    /// Asserts only the given panel is active, so Only(-1) means all three panels are hidden.
    /// </summary>
    void Only(int shown)
    {
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(i == shown, view.Panels[i].activeSelf);
        }
    }

    Sprite Icon(int i) => view.Images[i].GetComponent<Image>().sprite;
    static string Scene() => SceneManager.GetActiveScene().name;
    static ConfigurationService Config() => ServiceManager.GetInstance().GetService<ConfigurationService>();

    [Fact]
    public void Main_menu_start_shows_values_music_ads_and_opens_scenes()
    {
        // Saved prefs fill the sliders at start. Sensitivity has no pref here and reads 1.
        PlayerPrefs.SetFloat("Music_Value", 0.3f);
        PlayerPrefs.SetFloat("Sound_Value", 0.7f);
        var audio = Services();
        var log = Log();
        var menu = Ui<Controller_Menu>();
        Host.Step();
        Only(0);
        Assert.Equal((0.3f, 0.7f, 1f), (music.value, sound.value, sens.value));
        var source = audio.GetComponent<AudioSource>();
        Assert.Equal(("special 3", true), (source.clip.name, source.isPlaying));
        Assert.Contains("ad: BANNER bannergame", log.ToString());
        Assert.Contains("ad: INTERSTITIAL intervalmainmenu", log.ToString());
        menu.OnButtonPlay();
        Host.Step();
        Assert.Equal("ChoseLevel", Scene());
        Ui<Controller_Menu>().OnButtonCustomization();
        Host.Step();
        Assert.Equal("Stats", Scene());
    }

    [Fact]
    public void Menu_settings_push_sliders_live_swap_icons_and_back_saves()
    {
        Services();
        var menu = Ui<Controller_Menu>();
        Host.Step();
        menu.OnButtonSettings();
        Only(1);
        // Sliders reach the config on the next step. Music 0.4 shows the off icon, and music 0
        // switches it to on.
        music.value = 0.4f;
        sound.value = 0.6f;
        sens.value = 0.8f;
        Host.Step();
        Assert.Equal((0.4f, 0.6f), (Config().MusicVolume, Config().SoundsVolume));
        Assert.Same(off, Icon(0));
        music.value = 0f;
        Host.Step();
        Assert.Equal((on, off), (Icon(0), Icon(1)));
        // Back saves all three values to PlayerPrefs. After that, slider moves no longer reach the
        // config, and reopening settings restores 0.6.
        menu.OnButtonSettingsBack();
        Only(0);
        Assert.Equal((0f, 0.6f, 0.8f), (PlayerPrefs.GetFloat("Music_Value"), PlayerPrefs.GetFloat("Sound_Value"), PlayerPrefs.GetFloat("Sens_Value")));
        sound.value = 0.1f;
        Host.Step();
        Assert.Equal(0.6f, Config().SoundsVolume);
        menu.OnButtonSettings();
        Assert.Equal(0.6f, sound.value);
    }

    [Fact]
    public void Menu_mute_then_unmute_restores_previous_value_or_half()
    {
        Services();
        var menu = Ui<Controller_Menu>();
        Host.Step();
        // Muting music from 0.7 gives 0 and unmuting gives 0.7 again. Sound starts at 0, so its
        // first press unmutes to 0.5 with no earlier value to restore.
        music.value = 0.7f;
        menu.OnButtonMusic();
        Assert.Equal((0f, on), (music.value, Icon(0)));
        menu.OnButtonMusic();
        Assert.Equal((0.7f, off), (music.value, Icon(0)));
        menu.OnButtonSound();
        Assert.Equal(0.5f, sound.value);
        sound.value = 0.3f;
        menu.OnButtonSound();
        Assert.Equal((0f, on), (sound.value, Icon(1)));
        menu.OnButtonSound();
        Assert.Equal(0.3f, sound.value);
    }

    [Fact]
    public void Menu_prefs_buttons_and_quit_flow()
    {
        Services();
        var menu = Ui<Controller_Menu>();
        Host.Step();
        menu.OnButtonResetTutorial();
        // A fallback of 9 tells a written 0 apart from a missing key. Opening levels writes 23 and
        // resetting writes 0.
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("tut_1", 9), PlayerPrefs.GetInt("tut_2", 9)));
        menu.OnButtonOpenLevels();
        Assert.Equal(23, PlayerPrefs.GetInt("LevelProgress"));
        menu.OnButtonResetLevels();
        Assert.Equal(0, PlayerPrefs.GetInt("LevelProgress", 9));
        var log = Log();
        int quits = 0;
        Application.quitting += () => quits++;
        // Trying to quit only logs the exit ad. Declining hides panel 2, and confirming quits
        // once.
        menu.OnButtonTryQuit();
        Assert.Contains("ad: exit", log.ToString());
        Assert.Equal(0, quits);
        view.PanelActive(2, true);
        menu.OnButtonDeclineQuit();
        Assert.False(view.Panels[2].activeSelf);
        menu.OnButtonConfirmQuit();
        Assert.Equal(1, quits);
    }

    [Fact]
    public void Customization_shows_panel_0_and_back_opens_menu()
    {
        var c = Ui<Controller_Customization>();
        Host.Step();
        Only(0);
        c.OnButtonBackToMenu();
        Host.Step();
        Assert.Equal("Menu", Scene());
    }

    [Fact]
    public void In_game_pause_settings_mute_back_menu_quit()
    {
        Services();
        var game = Ui<Controller_In_Game>();
        Host.Step();
        Only(0);
        // Pause shows panel 1 and freezes Time.time through a 1 s run. Continue restores timeScale
        // 1 and panel 0.
        game.OnButtonPause();
        Only(1);
        float t = Time.time;
        Host.Run(1f);
        Assert.Equal(t, Time.time);
        game.OnButtonContinue();
        Assert.Equal((1f, true), (Time.timeScale, view.Panels[0].activeSelf));
        game.OnButtonPause();
        game.OnButtonSettings();
        Only(2);
        music.value = 0.25f;
        // Sound 0 shows the on icon. Two presses mute and then restore 0.6.
        sound.value = 0f;
        Host.Step();
        Assert.Equal((0.25f, 0f), (Config().MusicVolume, Config().SoundsVolume));
        Assert.Same(on, Icon(1));
        sound.value = 0.6f;
        game.OnButtonSound();
        game.OnButtonSound();
        Assert.Equal(0.6f, sound.value);
        game.OnButtonSettingsBack();
        Only(1);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("Music_Value"));
        // Going to the menu resets timeScale to 1. In-game quit needs no confirmation.
        game.OnButtonMenu();
        Host.Step();
        Assert.Equal(("Menu", 1f), (Scene(), Time.timeScale));
        int quits = 0;
        Application.quitting += () => quits++;
        game.OnButtonQuit();
        Assert.Equal(1, quits);
    }

    [Fact]
    public void View_and_PanelScript_set_by_index_and_fail_out_of_range()
    {
        Ui<Controller_Customization>();
        Host.Set(view, "_buttons", new[] { new GameObject("B") });
        var text = Make<Text>("T");
        Host.Set(view, "_texts", new[] { text.gameObject });
        // The setters return the state they set: false here, and true for the button, image and
        // text below.
        Assert.False(view.PanelActive(1, false));
        view.ButtonActiveAll(false);
        Assert.True(view.ButtonActive(0, true) && view.Buttons[0].activeSelf);
        view.ImageActiveAll(false);
        Assert.True(view.ImageActive(1, true) && view.Images[1].activeSelf && !view.Images[0].activeSelf);
        view.TextChange(0, "hi");
        Assert.Equal("hi", text.text);
        view.TextClear(0);
        Assert.Equal("", text.text);
        view.TextActiveAll(false);
        Assert.True(view.TextActive(0, true) && view.Texts[0].activeSelf);
        // Index 3 is out of range for three panels. All panels end hidden, though 0 and 2 were
        // active before the failing call.
        Assert.Throws<ArgumentOutOfRangeException>(() => view.PanelActiveOne(3));
        Only(-1);

        var ps = Make<PanelScript>("Panels");
        var q = new GameObject("Q");
        Host.Set(ps, "_panels", new[] { q });
        Assert.False(ps.Panel(0, false) || q.activeSelf);
        Assert.Throws<ArgumentOutOfRangeException>(() => ps.Panel(1, true));
    }

    [Fact]
    public void AdsInitialize_does_nothing()
    {
        // AdsInitialize logs nothing on start, show or banner calls.
        var log = Log();
        var ads = Make<AdsInitialize>("Ads");
        Host.Step();
        ads.Show();
        ads.ShowBanner();
        ads.HideBanner();
        Assert.Equal("", log.ToString());
    }
}
