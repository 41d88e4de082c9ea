/*
 * Runs the watch-and-hunt loop on a built level. Watching NPCs fill DetectionController's meter, a
 * full meter starts RatHunterAI's hunt and its music, and the hunter throws bottles whose
 * projectiles leave timed PoisonArea clouds. Level builds the shared scene and injects the meter
 * line, icon and count text through Host.Set. Npc adds a watcher patrolling beside x with a set
 * view angle.
 */
using calvolor.services;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class HuntTests : SceneTest
{
    AudioService audio;
    Rat rat;
    DetectionController dc;
    RatHunterAI hunter;
    Image icon;
    PoisonArea cloud;

    /// <summary>
    /// inc is the meter's fill rate per watching NPC and dec its drain rate, both per second. ratZ
    /// puts the rat on the z axis, 6 units out by default.
    /// </summary>
    void Level(float inc, float dec, float ratZ = 6f)
    {
        audio = Services();
        Ground();
        rat = Rat(new Vector3(0f, 0f, ratZ));
        LevelUI();
        var panel = Make<ElementScaler>("Meter").transform;
        dc = Make<DetectionController>("Detection");
        Host.Set(dc, "detec_line", Make<Image>("Line", panel));
        Make<Image>("Frame", panel);
        icon = Make<Image>("Icon", panel);
        icon.gameObject.SetActive(false);
        Host.Set(dc, "detec_text", Make<Text>("Count"));
        dc.detec_increment = inc;
        dc.detec_decrement = dec;
        hunter = Make<RatHunterAI>("Hunter");
        hunter.gameObject.AddComponent<NavMeshAgent>();
        hunter.transform.position = new Vector3(8f, 0f, -8f);
        var bottle = Make<Bottle>("Bottle", hunter.transform);
        bottle.transform.localPosition = Vector3.up;
        var proj = new GameObject("Proj", typeof(Rigidbody), typeof(BoxCollider), typeof(PoisonProjectile));
        proj.GetComponent<BoxCollider>().size = Vector3.one * 0.2f;
        cloud = Make<PoisonArea>("Cloud");
        var box = cloud.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // The cloud is a 3-unit trigger box. acting_time 5 shows in Hunter_poisons_the_seen_rat,
        // where a cloud outlasts 4.8 s but not 5 s.
        box.size = Vector3.one * 3f;
        cloud.acting_time = 5f;
        proj.GetComponent<PoisonProjectile>().area = Host.Prefab(cloud.gameObject).transform;
        bottle.proj = Host.Prefab(proj).transform;
    }

    static NPCAI Npc(float x, float angle = 60f)
    {
        var go = new GameObject("NPC", typeof(NavMeshAgent), typeof(Animator), typeof(RatDetection), typeof(NPCAI));
        Make<NPCCamera>("Head", go.transform).transform.localPosition = Vector3.up;
        Host.Set(go.GetComponent<RatDetection>(), "view_angle", angle);
        var npc = go.GetComponent<NPCAI>();
        Host.Set(npc, "targets", new[] { At("A", new Vector3(x - 1f, 0f, 0f)), At("B", new Vector3(x + 1f, 0f, 0f)) });
        Host.Set(npc, "speed", 2f);
        return npc;
    }

    /// <summary>
    /// The meter level is the line image's x scale, asserted from 0 when empty to 1 when full.
    /// </summary>
    float Meter => Get<Image>(dc, "detec_line").transform.localScale.x;
    string Count => Get<Text>(dc, "detec_text").text;
    string Music => Get<AudioSource>(audio, "music_source").clip.name;
    int Clouds => Object.FindObjectsOfType<PoisonArea>().Length;
    void Hide() => rat.transform.position = new Vector3(0f, 0f, 18f);

    [Fact]
    public void Watchers_and_the_meter()
    {
        Level(0.1f, 0.2f);
        var npc = Npc(0f);
        var head = npc.transform.GetChild(0);
        // With inc 0.1 and one watcher, 0.1 × 3 s ≈ 0.3. The NPC has closed to about 3 units and
        // turned its head onto the rat.
        Host.Run(3f);
        Assert.Equal("1", Count);
        Assert.InRange(Meter, 0.29f, 0.3f);
        Assert.InRange(Vector3.Distance(npc.transform.position, rat.transform.position), 2.9f, 3f);
        Assert.True(Vector3.Angle(head.forward, rat.transform.position - head.position) < 1f);
        Hide();
        // dec 0.2 drains 0.3 − 0.2 = 0.1 in one second, while the NPC heads back and its head
        // resets.
        Host.Run(1f);
        Assert.Equal("0", Count);
        Assert.InRange(Meter, 0.09f, 0.11f);
        Assert.True(npc.transform.position.z < 3f);
        Assert.Equal(Vector3.zero, head.localRotation.eulerAngles);
        // The rat stands 2 units behind the NPC for one step. The NPC walks to that spot without
        // counting a sighting.
        var noise = npc.transform.position - npc.transform.forward * 2f;
        rat.transform.position = noise;
        Host.Step();
        Hide();
        Host.Run(2f);
        Assert.True(Vector3.Distance(noise, npc.transform.position) < 0.01f);
        Assert.Equal("0", Count);
    }

    [Fact]
    public void Full_meter_starts_the_hunt_and_empty_meter_ends_it()
    {
        Level(1f, 0.5f);
        var npc = Npc(0f);
        // inc 1 fills the meter in about 1 s, so by 1.1 s the hunt, its music and its icon are on.
        Host.Run(1.1f);
        Assert.True(dc.is_detected && hunter.following && icon.gameObject.activeSelf);
        Assert.Equal("soundtrack 4", Music);
        Assert.Equal(Vector3.zero, npc.transform.GetChild(0).localRotation.eulerAngles);
        Hide();
        // The rat is hidden from 1.1 s to 60 s and the full meter holds. Within the next 4 s the
        // hold ends, and dec 0.5 drains 1 to 0 in 2 s.
        Host.Run(58.9f);
        Assert.True(dc.is_detected);
        Assert.Equal(1f, Meter);
        Host.Run(4f);
        Assert.Equal(0f, Meter);
        Assert.False(hunter.following || icon.gameObject.activeSelf);
        Assert.Equal("soundtrack 1", Music);
        Host.Run(6f);
        Assert.Equal(new Vector3(8f, 0f, -8f), hunter.transform.position);
    }

    [Fact]
    public void Hunter_poisons_the_seen_rat()
    {
        Level(5f, 1f);
        hunter.transform.position = new Vector3(1f, 0f, 6f);
        Npc(0f);
        // This steps at most 100 times until a cloud exists. The rat must be dead one step later.
        for (int i = 0; i < 100 && Clouds == 0; i++)
        {
            Host.Step();
        }
        var area = Object.FindObjectOfType<PoisonArea>();
        Host.Step();
        Assert.True(rat.is_dead);
        Assert.EndsWith("dead", Get<Text>(Object.FindObjectOfType<LevelUI>(), "text_lose").text);
        Host.Run(4.8f);
        Assert.False(area == null);
        Host.Run(0.2f);
        Assert.True(area == null);
    }

    [Fact]
    public void Wall_hides_the_rat_until_removed()
    {
        Level(1f, 1f);
        Npc(0f, 180f);
        var wall = Make<BoxCollider>("Wall");
        wall.size = new Vector3(4f, 4f, 0.2f);
        // The 4 × 4 × 0.2 wall stands at z 3, between the NPC near z 0 and the rat at z 6.
        wall.transform.position = new Vector3(0f, 1f, 3f);
        Host.Run(1f);
        Assert.Equal("0", Count);
        Assert.Equal(0f, Meter);
        Object.Destroy(wall.gameObject);
        Host.Run(0.1f);
        Assert.Equal("1", Count);
    }

    [Fact]
    public void Meter_fills_per_watcher_and_drains_to_zero()
    {
        Level(0.4f, 0.4f);
        Npc(-3f);
        Npc(3f);
        Host.Run(1f);
        Assert.Equal("2", Count);
        // Two watchers at 0.4 each give 2 × 0.4 × 1 s = 0.8. After hiding, 1 s of dec 0.4 leaves
        // 0.4, and 2 s more reach 0.
        Assert.InRange(Meter, 0.78f, 0.79f);
        Hide();
        Host.Run(1f);
        Assert.InRange(Meter, 0.4f, 0.41f);
        Host.Run(2f);
        Assert.Equal(0f, Meter);
        Assert.False(hunter.following);
    }

    [Fact]
    public void Sighting_during_the_hunt_restarts_the_60s_hold()
    {
        Level(5f, 1f);
        var npc = Npc(0f, 180f);
        Host.Run(0.5f);
        Hide();
        // inc 5 fills the meter by 0.5 s. The sighting at 30.5 s restarts the 60 s hold, so
        // detection still holds at 70.5 s and has ended by 91.5 s.
        Host.Run(30f);
        rat.transform.position = npc.transform.position + npc.transform.forward * 3f;
        Host.Step();
        Hide();
        Host.Run(40f);
        Assert.True(dc.is_detected);
        Assert.Equal(1f, Meter);
        Host.Run(21f);
        Assert.False(dc.is_detected);
        Assert.True(Meter < 1f);
    }

    [Fact]
    public void Heard_npc_searches_the_noise_then_patrols()
    {
        Level(1f, 1f, -3f);
        var npc = Npc(0f);
        // One step with the rat at z −3 sends the NPC to that spot to search. 4 s after arriving,
        // it is back on the z 0 patrol line.
        Host.Step();
        Hide();
        Host.Run(2f);
        Assert.True(Vector3.Distance(new Vector3(0f, 0f, -3f), npc.transform.position) < 0.01f);
        Assert.True(npc.GetComponent<Animator>().GetBool("Search"));
        Host.Run(4f);
        Assert.Equal(0f, npc.transform.position.z);
    }

    [Fact]
    public void Hunter_throws_once_per_cooldown_and_its_own_bottle_does_not_burst_on_it()
    {
        Level(0.5f, 1f);
        cloud.acting_time = 100f;
        // The hunter's own 1 × 2 × 1 box encloses the bottle held 1 unit up. The thrown projectile
        // must not burst against it.
        var body = hunter.gameObject.AddComponent<BoxCollider>();
        body.center = Vector3.up;
        body.size = new Vector3(1f, 2f, 1f);
        Npc(0f, 180f);
        // inc 0.5 fills the meter in 2 s. By 2.7 s a projectile is out with no cloud yet, the
        // first cloud follows within 2 s and the second 2.5 s later. acting_time 100 keeps the
        // clouds from expiring while they are counted.
        Host.Run(2.7f);
        Assert.NotNull(Object.FindObjectOfType<PoisonProjectile>());
        Assert.Equal(0, Clouds);
        Host.Run(2f);
        Assert.Equal(1, Clouds);
        Host.Run(2.5f);
        Assert.Equal(2, Clouds);
    }
}
