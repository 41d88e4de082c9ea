/*
 * Checks the level goal controllers and LevelUI on small built scenes: the infecting and saving
 * goals, win and lose handling with saved progress and ads, scene buttons, timed mode, player
 * health and the score win. Level<T> injects a task text, two status texts and two hidden check
 * objects into a controller of type T, so progress reads off checks and status. Input goes through
 * CnInputManager.
 */
using System.Collections.Generic;
using calvolor.services;
using CnControls;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

public class LevelTests : SceneTest
{
    GameObject[] checks;
    Text[] status;

    /// <summary>
    /// The object starts inactive, so a check turning active marks a finished goal.
    /// </summary>
    static GameObject Off(string n) { var g = new GameObject(n); g.SetActive(false); return g; }

    static Transform Zone(string tag)
    {
        var b = Make<BoxCollider>(tag);
        b.isTrigger = true;
        b.size = Vector3.one * 2;
        b.tag = tag;
        return b.transform;
    }

    static void Into(Rat r) => r.transform.position = GameObject.FindGameObjectWithTag("ZoneCore").transform.position;
    static GameObject P(string p) => Get<GameObject>(Object.FindObjectOfType<LevelUI>(), p);
    /// <summary>
    /// Splitting on s gives one more piece than there are matches, so "x ad x" split on "ad" gives
    /// 2 pieces for 1 match.
    /// </summary>
    static int Ads(object log, string s) => log.ToString().Split(s).Length - 1;
    static string Scene() => SceneManager.GetActiveScene().name;
    static string Saved() => PlayerPrefs.GetInt("Points") + " " + PlayerPrefs.GetInt("LevelProgress");

    T Level<T>(string desc, Vector3 at, out Rat rat) where T : Component
    {
        Services(); Ground(); LevelUI(); Canvas(desc); rat = Rat(at);
        var c = Make<T>("Level");
        Host.Set(c, "_textTask", Make<Text>("Task"));
        Host.Set(c, "_textsStatus", status = new[] { Make<Text>("S0"), Make<Text>("S1") });
        Host.Set(c, "_checksStatus", checks = new[] { Off("C0"), Off("C1") });
        return c;
    }

    [Fact]
    public void Infecting_level()
    {
        var c = Level<LevelControllerInfecting>("InfectingDesc", Vector3.zero, out var rat);
        var panel = Off("Panel");
        var bar = Make<RectTransform>("Bar", panel.transform);
        status[1].gameObject.AddComponent<ElementScaler>();
        Host.Set(c, "infect_panel", panel);
        Host.Set(c, "_textStatus", status[0]);
        Host.Set(c, "_goalZones_points", new[] { At("A", Vector3.zero), At("B", Vector3.right * 9), At("C", Vector3.right * -9) });
        Host.Set(c, "_goalZone", Host.Prefab(Zone("ZoneCore").gameObject));
        var inf = rat.gameObject.AddComponent<Infector>();
        Host.Set(inf, "_lvlController", c);
        // The first step lets the controller place a zone. After 2.5 s inside it, the panel shows
        // with the bar above 0.4, and one step of Vertical input resets the bar to 0.
        Host.Step();
        Into(rat); Host.Run(2.5f);
        Assert.True(panel.activeSelf && bar.localScale.x > 0.4f);
        CnInputManager.SetAxis("Vertical", 1f); Host.Step();
        Assert.Equal(0f, bar.localScale.x);
        // Standing still, 4.9 s does not finish the zone but 5.1 s does. The first zone shows
        // checks[0] and a 0 / 2 count.
        CnInputManager.SetAxis("Vertical", 0f); Host.Run(4.9f);
        Assert.False(checks[0].activeSelf);
        Host.Run(0.2f);
        Assert.True(checks[0].activeSelf && !panel.activeSelf && status[1].text == "感染区域: 0 / 2");
        // Two more 5 s zones count 1 / 2 and then finish the level, which shows checks[1] and
        // disables the rat.
        Into(rat); Host.Run(5.1f);
        Assert.True(status[1].text == "感染区域: 1 / 2" && !rat.is_disabled);
        Into(rat); Host.Run(5.1f);
        Assert.True(checks[1].activeSelf && rat.is_disabled);
    }

    [Fact]
    public void Saving_level()
    {
        // The rat starts on the save zone target at x −5, and the carry target is at x 5.
        var c = Level<SavingController>("SavingDesc", Vector3.right * -5, out var rat);
        Host.Set(c, "rat_targets", new[] { At("RT", Vector3.right * 5) });
        Host.Set(c, "save_zone_target", At("ST", Vector3.right * -5));
        Host.Set(c, "save_zone", Zone("RatDropArea"));
        var body = new GameObject("Body").transform;
        body.parent = Zone("Dead Rat Area").parent = new GameObject("DeadRat").transform;
        var save = rat.gameObject.AddComponent<RatSave>();
        var btn = Make<Button>("Save");
        Host.Set(save, "save_btn", btn);
        Host.Set(save, "target", body);
        Host.Set(save, "_controller", c);
        // Fire1 before the body has a Dead Rat collider picks nothing up and finishes nothing.
        CnInputManager.SetButton("Fire1", true); Host.Run(0.1f);
        Assert.False(save.IsCarrying || checks[1].activeSelf || rat.is_disabled || body.parent == rat.transform);
        CnInputManager.SetButton("Fire1", false);
        body.gameObject.AddComponent<BoxCollider>().tag = "Dead Rat";
        // Visiting x 5 and then the body at x 0 picks nothing up. Back at x 5 the button becomes
        // interactable, and Fire1 there parents the body to the rat.
        rat.transform.position = Vector3.right * 5; Host.Step();
        rat.transform.position = Vector3.zero; Host.Step();
        Assert.NotEqual(rat.transform, body.parent);
        rat.transform.position = Vector3.right * 5; Host.Step();
        Assert.True(btn.interactable);
        CnInputManager.SetButton("Fire1", true); Host.Step();
        Assert.True(checks[0].activeSelf && save.IsCarrying && !btn.interactable && body.parent == rat.transform);
        Assert.Equal(3f, Get<float>(rat, "_current_move_speed"));
        // Bringing the body to the save zone at x −5 ends carrying and finishes the level.
        rat.transform.position = Vector3.right * -5; Host.Run(0.1f);
        Assert.True(checks[1].activeSelf && rat.is_disabled && !save.IsCarrying);
    }

    LevelUI UI(out Rat rat)
    {
        Services(); rat = Rat(Vector3.zero);
        var ui = LevelUI();
        Host.Step();
        return ui;
    }

    [Fact]
    public void Level_outcome()
    {
        Load(5);
        var ui = UI(out var rat);
        var log = Log();
        // The repeated win and the later lose change nothing. One point and one level are saved,
        // special 1 plays, and the win panel appears between 1.4 and 1.6 s with one
        // intervalsuccess ad.
        ui.SetVictory(); ui.SetVictory(); ui.SetLose("dead");
        Assert.True(rat.is_disabled && Saved() == "1 1" && Get<AudioSource>(AudioService.GetInstance(), "music_source").clip.name == "special 1");
        Host.Run(1.4f);
        Assert.False(P("_panelWin").activeSelf);
        Host.Run(0.2f);
        Assert.True(P("_panelWin").activeSelf && !P("_panelLose").activeSelf && Ads(log, "intervalsuccess") == 1);
    }

    [Fact]
    public void Replay_adds_no_point_and_scene_buttons()
    {
        Load(5);
        var ui = UI(out _);
        // Pause sets timeScale to 0, and restart resets it to 1 and reloads Level1. Winning the
        // replay saves nothing more, while the next level's win saves "2 2".
        ui.SetVictory(); ui.ShowPausePanel();
        Assert.True(P("_panelPause").activeSelf && Time.timeScale == 0f);
        ui.OnButtonRestart(); Host.Step();
        Assert.True(Scene() == "Level1" && Time.timeScale == 1f);
        UI(out _).SetVictory();
        Assert.Equal("1 1", Saved());
        UI(out _).OnButtonNextLevel(); Host.Step();
        (ui = UI(out _)).SetVictory(); ui.OnButtonToMenu(); Host.Step();
        Assert.True(Saved() == "2 2" && Scene() == "Menu");
        LevelUI().OnButtonFinalScene(); Host.Step();
        Assert.Equal("FinalScene", Scene());
    }

    [Fact]
    public void Timed_mode()
    {
        var ui = UI(out var rat);
        var wl = Make<WLSystem>("WL");
        var t = Make<NewTimer>("Timer");
        t._timer = Off("Timer").AddComponent<Text>();
        var log = Log();
        // The timer shows 178 at 1.5 s. Play goes on at 179.5 s but has timed out by 180.5 s,
        // which hides the timer, shows the lose panel and disables the rat.
        Host.Run(1.5f);
        Assert.True(t._timer.gameObject.activeSelf && t._timer.text == "Time left: 178");
        Host.Run(178f, 0.5f);
        Assert.False(wl.Dead);
        Host.Run(1f);
        Assert.True(wl.Dead && !t._timer.gameObject.activeSelf && P("_panelLose").activeSelf && rat.is_disabled);
        // After the time out, later SetLose and SetVictory calls keep the time-out message, add no
        // fail ad, show no win panel and save nothing.
        ui.SetLose("dead"); ui.SetVictory(); Host.Run(5f);
        Assert.Equal("Level failed: time out", Get<Text>(ui, "text_lose").text);
        Assert.True(Ads(log, "intervalfail") == 1 && !P("_panelWin").activeSelf && Saved() == "0 0");
    }

    [Fact]
    public void Health()
    {
        var audio = Services();
        var wl = Make<WLSystem>("Level");
        var hp = Make<HPPlayer>("HP", wl.transform);
        Host.Set(hp, "_hpBar", Make<Image>("Bar"));
        Host.Set(hp, "_hpText", Make<Text>("HP"));
        Host.Set(hp, "_stepSounds", Clip("step"));
        Host.Set(hp, "_jumpSounds", Clip("jump"));
        new GameObject("Player", typeof(FirstPersonController)).tag = "Player";
        Host.Step();
        var sounds = Get<Dictionary<string, AudioSource>>(audio, "sound_sources");
        Assert.Empty(sounds);
        // Nothing plays until input arrives. Walking and jumping then play the step and jump clips
        // through AudioService.
        CnInputManager.SetAxis("Vertical", 1); CnInputManager.SetButton("Jump", true); Host.Step();
        Assert.Equal("step jump", sounds["Step"].clip.name + " " + sounds["Jump"].clip.name);
        // HP 50 of 100 shows as text and a 0.5 fill, and HP 0 marks the level dead.
        hp.HP = 50; Host.Step();
        Assert.True(Get<Text>(hp, "_hpText").text == "HP: 50/100" && Get<Image>(hp, "_hpBar").fillAmount == 0.5f && !wl.Dead);
        hp.HP = 0; Host.Step();
        Assert.True(wl.Dead);
    }

    [Fact]
    public void Score_win_stops_the_timer()
    {
        var wl = Make<WLSystem>("WL");
        var t = Make<NewTimer>("Timer");
        var s = Make<ScoreManager>("Score");
        s.generator = Make<Generator>("Gen");
        s.generator.total_count = 3;
        s.winText = Make<Text>("Win");
        t._timer = Make<Text>("Time");
        Host.Step();
        // With total_count 3, a count of 2 is no win and 1 is. After the win, the timer neither
        // expires nor hides past 181 s.
        s.SetCountText(2);
        Assert.False(wl.Win);
        s.SetCountText(1);
        Assert.True(wl.Win && s.winText.text == "You Win!");
        Host.Run(181f, 0.5f);
        Assert.True(t._timer.gameObject.activeSelf && !wl.Dead);
    }
}
