/*
 * Drives the rat through movement, jumping, sprint stamina, squeaks, the orbit camera, the eating
 * level and pick-ups, each on a freshly built scene. Scene creates the audio services, the ground
 * and the rat with its Accelerator, storing them in fields that the helper properties read. Plays
 * searches the AudioService's private sound_sources for a playing source whose clip is one of the
 * given _clips indices; Bar is the stamina image's x scale. Input is faked through CnInputManager
 * axes and buttons, and Btn advances one frame after pressing or releasing so the change is seen.
 */
using System.Linq;
using calvolor.services;
using static CnControls.CnInputManager;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.Host;
using Xunit;
using T = PickableItem.ItemType;

public class RatTests : SceneTest
{
    AudioService audio;
    Rat rat;
    Accelerator acc;
    Text[] texts = new Text[4];
    GameObject[] checks = new GameObject[4];
    Transform[] points;
    LevelUI ui;

    /// <summary>
    /// A source counts only while it is playing and holds one of the listed clips; finished sources
    /// do not count.
    /// </summary>
    bool Plays(params int[] clips) =>
        Get<System.Collections.IDictionary>(audio, "sound_sources").Values.Cast<AudioSource>().Any(s => s.isPlaying && clips.Any(i => audio._clips[i].clip == s.clip));

    /// <summary>
    /// Any of clips 8 to 12 playing counts as a squeak.
    /// </summary>
    bool Squeaks => Plays(8, 9, 10, 11, 12);
    float Bar => acc.accel_line.transform.localScale.x;
    Vector3 Pos => rat.transform.position;

    static void Btn(string b, bool on) { SetButton(b, on); Step(); }

    void Scene(Vector3 at) { audio = Services(); Ground(); acc = (rat = Rat(at)).GetComponent<Accelerator>(); }

    /// <summary>
    /// Loads build index 5 and builds the eating level on it: four item prefabs (Bread, Cheese,
    /// Meat, Carrot) each with a target of 2, and one Status text and hidden check per item. It
    /// adds 14 spawn points on a grid with x = (i mod 4) * 5 and z = (i / 4) * 4, so i = 13 sits at
    /// (5, 0, 12).
    /// </summary>
    void Level()
    {
        Load(5);
        Scene(Vector3.right * -2);
        Canvas("EatingDesc");
        ui = LevelUI();
        var c = Make<EatingController>("Eating");
        for (int i = 0; i < 4; i++)
        {
            texts[i] = new GameObject("Status", typeof(Text), typeof(ElementScaler)).GetComponent<Text>();
            (checks[i] = new GameObject("Check")).SetActive(false);
            var item = new GameObject("Item", typeof(BoxCollider), typeof(PickableItem));
            item.GetComponent<BoxCollider>().isTrigger = true;
            item.GetComponent<PickableItem>().type = new[] { T.Bread, T.Cheese, T.Meat, T.Carrot }[i];
            Set(c, "item" + (i + 1), Prefab(item).transform);
            Set(c, "num_topick_items" + (i + 1), 2);
        }
        points = Enumerable.Range(0, 14).Select(i => At("Spawn", new Vector3(i % 4 * 5, 0, i / 4 * 4))).ToArray();
        Set(c, "_textsStatus", texts);
        Set(c, "_checksStatus", checks);
        Set(c, "_textTask", Make<Text>("Task"));
        Set(c, "spawn_points", points.ToArray());
        Step();
    }

    PickableItem[] Items => Object.FindObjectsOfType<PickableItem>();

    /// <summary>
    /// Moves the rat onto the first item of each listed type and steps once so its trigger fires.
    /// An item of that type must still exist, or First throws.
    /// </summary>
    void Eat(params T[] types)
    {
        foreach (var t in types)
        {
            rat.transform.position = Items.First(p => p.type == t).transform.position;
            Step();
        }
    }

    [Fact]
    public void Rat_walks_turns_falls_and_jumps_unless_eating_dead_or_disabled()
    {
        PlayerPrefs.SetFloat("Sens_Value", 2f);
        Scene(Vector3.up * 3);
        Step();
        SetAxis("Vertical", 1);
        SetAxis("Horizontal", 1);
        // Under full stick input, each of these flags alone keeps both position and rotation
        // unchanged for 0.5 s.
        foreach (var flag in new[] { "is_eating", "is_dead", "is_disabled" })
        {
            var pose = (Pos, rat.transform.rotation);
            Set(rat, flag, true);
            Run(0.5f);
            Assert.Equal(pose, (Pos, rat.transform.rotation));
            Set(rat, flag, false);
        }
        SetAxis("Vertical", 0);
        SetAxis("Horizontal", 0);
        // The rat starts 3 units up, so it is still in the air when Jump is pressed, and jump clip
        // 18 does not play.
        Btn("Jump", true);
        Assert.False(Plays(18));
        Run(1);
        Assert.Equal(0, Pos.y, 3);
        // Half a second of Horizontal turns the rat to face +x; 1 s of Vertical then covers 6
        // units, as the x = 6 check shows.
        SetAxis("Horizontal", 1);
        Run(0.5f);
        SetAxis("Horizontal", 0);
        SetAxis("Vertical", 1);
        Run(1);
        Assert.Equal(6, Pos.x, 0.01);
        // Jump has been held since the earlier press, so it is released first; the fresh press
        // then lifts the rat and plays clip 18.
        SetButton("Jump", false);
        Btn("Jump", true);
        Assert.True(Pos.y > 0 && Plays(18));
    }

    [Fact]
    public void Sprint_speeds_up_drains_and_refills_the_bar_not_while_carrying()
    {
        Scene(Vector3.zero);
        // RatSave is added disabled; only its IsCarrying flag is used below.
        var save = rat.gameObject.AddComponent<RatSave>();
        save.enabled = false;
        Step();
        Btn("Accel", true);
        var anim = rat.GetComponent<Animator>();
        Assert.True(acc.is_acceled && anim.GetBool("Accel"));
        SetAxis("Vertical", 1);
        Run(1);
        // Sprinting covers 9 units in 1 s and drains the bar from 1 to 2/3, a third per second.
        // Once released, the bar refills a sixth per second, from 2/3 to 5/6.
        Assert.Equal(9, Pos.z, 0.01);
        Assert.Equal(2 / 3f, Bar, 0.02);
        Btn("Accel", false);
        Assert.False(acc.is_acceled || anim.GetBool("Accel"));
        Run(1);
        Assert.Equal(5 / 6f, Bar, 0.02);
        // While carrying, pressing Accel neither starts a sprint nor leaves the button
        // interactable.
        save.IsCarrying = true;
        Btn("Accel", true);
        Assert.False(acc.is_acceled || acc.accel_button.interactable);
    }

    [Fact]
    public void Empty_bar_stops_the_sprint_for_a_2_s_cooldown()
    {
        Scene(Vector3.zero);
        Step();
        Btn("Accel", true);
        // At a third per second the bar is empty after 3 s, which clears can_accel; a fresh press
        // after that does nothing.
        Run(3.05f);
        Assert.False(acc.is_acceled || acc.can_accel);
        Btn("Accel", false);
        Btn("Accel", true);
        // At about 4.75 s it is still locked with an empty bar. By about 5.05 s, 2 s after
        // emptying, can_accel is back and the bar is refilling.
        Run(1.7f);
        Assert.False(acc.is_acceled || acc.can_accel || Bar > 0);
        Run(0.3f);
        Assert.True(acc.can_accel && Bar > 0);
    }

    [Fact]
    public void Rat_squeaks_every_time_pisk_seconds_until_dead()
    {
        Scene(Vector3.zero);
        LevelUI();
        // The first squeak starts between 2.9 and 3.1 s. The one-second clip has ended by 4.3 s,
        // and the next squeak is playing by 6.1 s.
        Run(2.9f);
        Assert.False(Squeaks);
        Run(0.2f);
        Assert.True(Squeaks);
        Run(1.2f);
        Assert.False(Squeaks);
        Run(1.8f);
        Assert.True(Squeaks);
        // After Die, no squeak plays for 6 s.
        rat.Die();
        Run(6);
        Assert.False(Squeaks);
    }

    [Fact]
    public void Orbit_camera_eases_to_sprint_eating_and_resting_poses()
    {
        Scene(Vector3.zero);
        // The resting pose is (0, 1.86, -4) pitched 10 degrees. Sprinting moves the camera to the
        // _accel values, and eating moves it to the _eat values with yaw 180. Each ease is
        // expected to be done within 0.5 s.
        var cam = Make<OrbitCamera>("Camera", rat.transform);
        cam.speed = 40;
        Set(cam, "_init_angle", 10);
        Set(cam, "_accel_angle", 20);
        Set(cam, "_accel_offset", Vector3.forward * -6);
        Set(cam, "_eat_angle", 30);
        Set(cam, "_eat_offset", Vector3.forward * 3);
        var t = cam.transform;
        (Vector3, Vector3) Pose() => (t.localPosition, t.localRotation.eulerAngles);
        Run(1);
        Assert.Equal((new Vector3(0, 1.86f, -4), Vector3.right * 10), Pose());
        Btn("Accel", true);
        Run(0.5f);
        Assert.Equal((Vector3.forward * -6, Vector3.right * 20), Pose());
        rat.Eat();
        Run(0.5f);
        Assert.Equal((Vector3.forward * 3, new Vector3(30, 180, 0)), Pose());
    }

    [Fact]
    public void Eating_level_spawns_two_of_each_eats_counts_and_wins()
    {
        Level();
        // Eight distinct spawn positions are used, two per grid row, and two items are spawned of
        // each type.
        Assert.Equal("0 0 4 4 8 8 12 12", string.Join(" ", Items.Select(i => i.transform.position).Distinct().Select(p => p.z).OrderBy(z => z)));
        Assert.Equal(new[] { 2, 2, 2, 2 }, Items.GroupBy(i => i.type).Select(g => g.Count()));
        Eat(T.Bread);
        // After one bread the count reads 1 / 2 and the text pulses larger, while the check stays
        // hidden. The Eat animation is on and one of clips 7, 14 or 15 is playing.
        Assert.Equal("1 / 2", texts[0].text);
        Assert.True(texts[0].transform.localScale.x > 1 && !checks[0].activeSelf);
        Assert.True(rat.GetComponent<Animator>().GetBool("Eat") && Plays(7, 14, 15));
        // Eating lasts about 2 s: is_eating is still true at 1.9 s and false by 2.1 s.
        Run(1.9f);
        Assert.True(rat.is_eating);
        Run(0.2f);
        Assert.False(rat.is_eating);
        // These seven meet every target, so all checks show and the rat is disabled; the win panel
        // is up within 1.6 s.
        Eat(T.Bread, T.Cheese, T.Cheese, T.Meat, T.Meat, T.Carrot, T.Carrot);
        Assert.True(checks.All(k => k.activeSelf) && rat.is_disabled);
        Run(1.6f);
        Assert.True(Get<GameObject>(ui, "_panelWin").activeSelf);
    }

    [Fact]
    public void A_check_shows_only_when_its_own_target_is_met()
    {
        Level();
        // Meat is eaten only once, so only its check stays hidden and the rat is not disabled.
        Eat(T.Bread, T.Bread, T.Cheese, T.Cheese, T.Meat, T.Carrot, T.Carrot);
        Assert.Equal(new[] { true, true, false, true }, checks.Select(k => k.activeSelf));
        Assert.Equal(new[] { "2 / 2", "2 / 2", "1 / 2", "2 / 2" }, texts.Select(x => x.text));
        Assert.False(rat.is_disabled);
    }

    [Fact]
    public void Pick_ups_are_hidden_and_counted_ten_win()
    {
        // Eleven trigger boxes sit 2 units apart along +z. The first, at the rat's start, is
        // tagged Other, and the other ten are Pick Ups.
        Scene(Vector3.zero);
        rat.gameObject.AddComponent<PickUp>();
        var win = rat.winText = Make<Text>("Win");
        var boxes = new BoxCollider[11];
        for (int i = 0; i < 11; i++)
        {
            var b = boxes[i] = Make<BoxCollider>(i > 0 ? "Pick Ups" : "Other");
            b.isTrigger = true;
            b.tag = b.name;
            b.transform.position = Vector3.forward * 2 * i;
        }
        SetAxis("Vertical", 1);
        Run(3);
        // Nine pick-ups are collected by 3 s and the tenth by 3.5 s, which sets count 10 and the
        // text You Win!. Every Pick Ups box ends hidden, while the Other box stays active.
        Assert.Equal((9, ""), (rat.count, win.text));
        Run(0.5f);
        Assert.Equal((10, "You Win!"), (rat.count, win.text));
        Assert.Equal("Other", boxes.Single(b => b.gameObject.activeSelf).name);
    }
}
