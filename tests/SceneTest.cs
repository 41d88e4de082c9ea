// Builds scenes as the game's scene files would hold them, for the tests, on an empty world each.
using System.Linq;
using System.Reflection;
using calvolor.services;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest
{
    protected SceneTest()
    {
        Host.Reset();
        Random.InitState(0);
        Host.Scenes = new[] { "Loading", "Stats", "FinalScene", "Menu", "ChoseLevel", "Level1", "Level2" };
    }

    protected static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name, typeof(T));
        go.transform.parent = parent;
        return go.GetComponent<T>();
    }

    protected static Transform At(string name, Vector3 position)
    {
        var t = new GameObject(name).transform;
        t.position = position;
        return t;
    }

    // Reads a private field, as the Inspector would show it.
    protected static T Get<T>(object target, string field)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null)
            {
                return (T)f.GetValue(target);
            }
        }
        throw new System.MissingFieldException(field);
    }

    protected static UnityEngine.AudioClip Clip(string name, float seconds = 1f)
    {
        return UnityEngine.AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    }

    // The services object: AudioService with 20 clips, soundtracks 0..4 and special tracks 0..3.
    protected static AudioService Services()
    {
        var audio = new GameObject("Services", typeof(ConfigurationService), typeof(AudioService)).GetComponent<AudioService>();
        audio._clips = Enumerable.Range(0, 20).Select(i => (calvolor.services.AudioClip)Clip("clip " + i)).ToArray();
        Host.Set(audio, "_soundtracks", Enumerable.Range(0, 5).Select(i => Clip("soundtrack " + i)).ToArray());
        Host.Set(audio, "_soundtracks_spec", Enumerable.Range(0, 4).Select(i => Clip("special " + i)).ToArray());
        return audio;
    }

    // A 40 x 40 floor whose top is at y = 0.
    protected static BoxCollider Ground()
    {
        var ground = Make<BoxCollider>("Ground");
        ground.size = new Vector3(40f, 1f, 40f);
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        return ground;
    }

    // The rat facing +z at position, with its stamina bar (full) and sprint button.
    protected static Rat Rat(Vector3 position)
    {
        var go = new GameObject("Rat", typeof(CharacterController), typeof(Animator), typeof(Rat), typeof(Accelerator));
        go.tag = "Player";
        var body = go.GetComponent<CharacterController>();
        body.center = new Vector3(0f, 0.25f, 0f);
        body.radius = 0.25f;
        body.height = 0.5f;
        var rat = go.GetComponent<Rat>();
        Host.Set(rat, "init_pos", At("RatStart", position));
        var accel = go.GetComponent<Accelerator>();
        accel.can_accel = true;
        accel.accel_line = Make<Image>("StaminaBar");
        accel.accel_button = Make<Button>("AccelButton");
        return rat;
    }

    // "Canvas/Panel_Pause/<desc>/Destription", the task text the level controllers read.
    protected static Text Canvas(string desc)
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        var pause = new GameObject("Panel_Pause").transform;
        pause.parent = canvas;
        var folder = new GameObject(desc).transform;
        folder.parent = pause;
        var text = Make<Text>("Destription", folder);
        text.text = "the task";
        return text;
    }

    // LevelUI with its panels (hidden) and texts.
    protected static LevelUI LevelUI()
    {
        var ui = Make<LevelUI>("LevelUI");
        foreach (var panel in new[] { "_panelPause", "_panelLose", "_panelWin", "_panel_quest", "_panel_pause_quest", "_panelSettings" })
        {
            var go = new GameObject(panel);
            go.SetActive(false);
            Host.Set(ui, panel, go);
        }
        Host.Set(ui, "text_win", Make<Text>("WinText"));
        Host.Set(ui, "text_lose", Make<Text>("LoseText"));
        return ui;
    }

    // Makes the level at that build index the active scene (empty: the test builds it).
    protected static void Load(int index)
    {
        SceneManager.LoadScene(index);
        Host.Step();
    }

    // Captures what Debug.Log and print write.
    protected static System.IO.StringWriter Log()
    {
        var log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        return log;
    }
}
