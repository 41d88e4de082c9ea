// The start: plays the host's part that Unity would. It loads level 1 (build index 5), builds the
// scene as the level's scene file would hold it, then steers the rat to every spawned item with
// the on-screen joystick axes, frame by frame, and prints the status and the outcome.
using System.Linq;
using calvolor.services;
using CnControls;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// The four status texts, which Main labels bread, cheese, meat and carrot in that order;
    /// BuildLevel hands the same array to EatingController as _textsStatus.
    /// </summary>
    static Text[] status;
    /// <summary>
    /// The _panelWin object that BuildLevel hands to LevelUI; the frame loop stops as soon as it is
    /// active.
    /// </summary>
    static GameObject win_panel;

    static void Main()
    {
        // Seeds UnityEngine.Random so that draws from it come out the same on every run.
        Random.InitState(1);
        // Build index 5 in this list is "Level1", which is the index LoadScene(5) below relies on.
        Host.Scenes = new[] { "Loading", "Stats", "FinalScene", "Menu", "ChoseLevel", "Level1", "Level2" };
        // The handler runs after Step has removed the old scene's objects, and it runs on every
        // load, whatever the scene, so any later load would build this level again.
        SceneManager.sceneLoaded += (scene, mode) => BuildLevel();
        // LoadScene only records the index; the first Step ends by loading it, which calls
        // BuildLevel, and the second runs Start and a first Update on the built objects.
        SceneManager.LoadScene(5);
        Host.Step();
        Host.Step();
        var rat = Object.FindObjectOfType<Rat>();
        string shown = "";
        // At most 6000 frames, which is 120 s at Step's default 0.02 s, or fewer once the win
        // panel shows.
        for (int frame = 0; frame < 6000 && !win_panel.activeSelf; frame++)
        {
            // The nearest remaining item, or null when none is left, in which case Steer releases
            // both axes.
            var item = Object.FindObjectsOfType<PickableItem>().OrderBy(i => Vector3.Distance(i.transform.position, rat.transform.position)).FirstOrDefault();
            Steer(rat.transform, item);
            Host.Step();
            string now = "Bread " + status[0].text + ", Cheese " + status[1].text + ", Meat " + status[2].text + ", Carrot " + status[3].text;
            // Prints a line only when a count changes, not once per frame.
            if (now != shown)
            {
                System.Console.WriteLine("t=" + Time.time.ToString("0.00") + "s  " + now);
                shown = now;
            }
        }
        System.Console.WriteLine("win panel shown: " + win_panel.activeSelf);
        System.Console.WriteLine("LevelProgress: " + PlayerPrefs.GetInt("LevelProgress") + ", Points: " + PlayerPrefs.GetInt("Points"));
    }

    // Turns toward the item and walks when facing it, as a player on the joystick would.
    static void Steer(Transform rat, PickableItem item)
    {
        float h = 0f, v = 0f;
        if (item != null)
        {
            Vector3 f = rat.forward, d = item.transform.position - rat.position;
            // Compares the directions on the ground plane only, so height differences do not
            // count.
            float angle = Vector3.Angle(new Vector3(f.x, 0f, f.z), new Vector3(d.x, 0f, d.z));
            // The sign is the y of forward × direction, positive when the item lies to the right;
            // for example, 10° gives h = 0.5, and 40° or more gives a full turn of 1.
            h = Mathf.Clamp(angle / 20f, 0f, 1f) * (f.z * d.x - f.x * d.z >= 0f ? 1f : -1f);
            // Walks only within 15° of the item, so at 40° the rat turns in place first.
            v = angle < 15f ? 1f : 0f;
        }
        CnInputManager.SetAxis("Horizontal", h);
        CnInputManager.SetAxis("Vertical", v);
    }

    static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name, typeof(T));
        go.transform.parent = parent;
        return go.GetComponent<T>();
    }

    static UnityEngine.AudioClip Clip(string name)
    {
        // 44100 samples at 44100 Hz makes a one-second mono clip.
        return UnityEngine.AudioClip.Create(name, 44100, 1, 44100, false);
    }

    static void BuildLevel()
    {
        var ground = Make<BoxCollider>("Ground");
        // A 40 × 1 × 40 box centred at y = -0.5 puts its top face at y = 0.
        ground.size = new Vector3(40f, 1f, 40f);
        ground.transform.position = new Vector3(0f, -0.5f, 0f);

        var services = new GameObject("Services", typeof(ConfigurationService), typeof(AudioService));
        var audio = services.GetComponent<AudioService>();
        audio._clips = Enumerable.Range(0, 20).Select(i => (calvolor.services.AudioClip)Clip("clip " + i)).ToArray();
        // Five soundtracks and four specials keep the indices in AudioService's notes (up to 4 and
        // up to 3) in range.
        Host.Set(audio, "_soundtracks", Enumerable.Range(0, 5).Select(i => Clip("soundtrack " + i)).ToArray());
        Host.Set(audio, "_soundtracks_spec", Enumerable.Range(0, 4).Select(i => Clip("special " + i)).ToArray());

        var canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        var pause = new GameObject("Panel_Pause").transform;
        pause.parent = canvas;
        var desc = new GameObject("EatingDesc").transform;
        desc.parent = pause;
        Make<Text>("Destription", desc).text = "Eat two of each: bread, cheese, meat and carrots!";

        var start = new GameObject("RatStart").transform;
        start.position = new Vector3(0f, 0f, -6f);
        var rat = new GameObject("Rat", typeof(CharacterController), typeof(Animator), typeof(Rat), typeof(Accelerator));
        rat.tag = "Player";
        var body = rat.GetComponent<CharacterController>();
        // A 0.5-tall capsule centred at 0.25 has its bottom at y = 0, on the ground's top face.
        body.center = new Vector3(0f, 0.25f, 0f);
        body.radius = 0.25f;
        body.height = 0.5f;
        // The rat is given RatStart, at z = -6, as its starting transform.
        Host.Set(rat.GetComponent<Rat>(), "init_pos", start);
        var accel = rat.GetComponent<Accelerator>();
        accel.can_accel = true;
        accel.accel_line = Make<Image>("StaminaBar", canvas);
        accel.accel_button = Make<Button>("AccelButton", canvas);

        var eating = Make<EatingController>("EatingController");
        status = Enumerable.Range(0, 4).Select(i => Make<Text>("Status " + i, canvas)).ToArray();
        foreach (var text in status)
        {
            text.gameObject.AddComponent<ElementScaler>();
        }
        var checks = Enumerable.Range(0, 4).Select(i => new GameObject("Check " + i)).ToArray();
        foreach (var check in checks)
        {
            // The check marks start hidden.
            check.SetActive(false);
        }
        Host.Set(eating, "_textsStatus", status);
        Host.Set(eating, "_checksStatus", checks);
        Host.Set(eating, "_textTask", Make<Text>("Task", canvas));
        Host.Set(eating, "spawn_points", Enumerable.Range(0, 14).Select(i =>
        {
            var point = new GameObject("Spawn " + i).transform;
            // Four columns at x = -7.5, -2.5, 2.5, 7.5 and rows every 4 units; i = 6 gives (2.5,
            // 0, 4), and i = 13 gives (-2.5, 0, 12), so the fourth row holds only two points.
            point.position = new Vector3((i % 4 - 1.5f) * 5f, 0f, (i / 4) * 4f);
            return point;
        }).ToArray());
        var types = new[] { PickableItem.ItemType.Bread, PickableItem.ItemType.Cheese, PickableItem.ItemType.Meat, PickableItem.ItemType.Carrot };
        for (int i = 0; i < 4; i++)
        {
            var item = new GameObject(types[i].ToString(), typeof(BoxCollider), typeof(PickableItem));
            var trigger = item.GetComponent<BoxCollider>();
            // A 0.5 cube trigger centred at y = 0.25, so the rat's capsule walks into it.
            trigger.isTrigger = true;
            trigger.center = new Vector3(0f, 0.25f, 0f);
            trigger.size = new Vector3(0.5f, 0.5f, 0.5f);
            item.GetComponent<PickableItem>().type = types[i];
            // Prefab takes the template out of the scene, so only the clones the controller makes
            // can be found and picked up; the fields are item1 to item4.
            Host.Set(eating, "item" + (i + 1), Host.Prefab(item).transform);
            // Two of each type must be eaten.
            Host.Set(eating, "num_topick_items" + (i + 1), 2);
        }

        var ui = Make<LevelUI>("LevelUI");
        foreach (var panel in new[] { "_panelPause", "_panelLose", "_panelWin", "_panel_quest", "_panel_pause_quest", "_panelSettings" })
        {
            var go = new GameObject(panel);
            // All six panels start hidden.
            go.SetActive(false);
            Host.Set(ui, panel, go);
            win_panel = panel == "_panelWin" ? go : win_panel;
        }
        Host.Set(ui, "text_win", Make<Text>("WinText", canvas));
        Host.Set(ui, "text_lose", Make<Text>("LoseText", canvas));
    }
}
