/*
 * Drives the third-person player, the NPC scripts, the door and the small prop scripts through
 * simulated time, then checks their poses, animator flags, light colours and mesh pieces. Each
 * test builds its own objects with the SceneTest helpers on a fresh world and sets private
 * Inspector fields through Host.Set. It then advances the clock with Host.Step or Host.Run before
 * asserting. The private helpers at the top build the recurring setups: a grounded player under a
 * camera turned 90 degrees, a fast door, and an NPC carrying the Animator and NavMeshAgent its
 * script uses.
 */
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class PropTests : SceneTest
{
    /// <summary>
    /// The camera is yawed 90 degrees, so camera-relative stick input lands on different world axes
    /// than the raw stick. The body-control test's velocity check depends on this. The player
    /// starts half a unit up on the ground and is handed a separate Model transform at the origin
    /// as _rotate, whose yaw the tests read back.
    /// </summary>
    static PlayerControlTPS Tps()
    {
        var cam = Make<Camera>("Camera");
        cam.tag = "MainCamera";
        cam.transform.rotation = Quaternion.Euler(0, 90, 0);
        Ground();
        var p = new GameObject("Player", typeof(Animator), typeof(BoxCollider), typeof(PlayerControlTPS)).GetComponent<PlayerControlTPS>();
        p.transform.position = Vector3.up / 2;
        p.gameObject.layer = 8;
        Host.Set(p, "_rotate", At("Model", default));
        return p;
    }

    /// <summary>
    /// Builds a trigger box whose Door swings 90 degrees about a hinge half a unit along +x. With
    /// speed 1000, the tests expect the swing to be finished within the 0.3 s they wait.
    /// </summary>
    static Transform Door()
    {
        var d = Make<BoxCollider>("Door");
        d.isTrigger = true;
        var door = d.gameObject.AddComponent<Door>();
        Host.Set(door, "offset", Vector3.right / 2);
        Host.Set(door, "angle", 90);
        Host.Set(door, "speed", 1000);
        return d.transform;
    }

    static Animator Npc<T>() => new GameObject("Npc", typeof(Animator), typeof(NavMeshAgent), typeof(T)).GetComponent<Animator>();

    /// <summary>
    /// Compares against a point at y = 0, so it only suits objects standing on the ground; the
    /// actual position becomes the failure message.
    /// </summary>
    static void Near(float x, float z, Component c) => Assert.True(Vector3.Distance(new Vector3(x, 0, z), c.transform.position) < 0.1f, c.transform.position.ToString());

    static float Yaw(Component c) => c.transform.rotation.eulerAngles.y;

    [Fact]
    public void Third_person_body_control()
    {
        // With the camera at yaw 90, stick (1, 1) sends forward to +x and right to -z, so the
        // expected velocity is (1.5, 0, -1.5). The model then faces atan2(1.5, -1.5) = 135
        // degrees.
        var p = Tps();
        var b = p.GetComponent<Rigidbody>();
        var a = p.GetComponent<Animator>();
        CnInputManager.SetAxis("Horizontal", 1);
        CnInputManager.SetAxis("Vertical", 1);
        Host.Run(1);
        Assert.Equal(new Vector3(1.5f, 0, -1.5f), b.velocity);
        Assert.True(a.GetBool("Run"));
        Assert.Equal(135, Yaw(Get<Transform>(p, "_rotate")), 0);
        p.Jump();
        Host.Step();
        Assert.True(a.GetBool("Jump") && b.velocity.y > 9);
        // Once End is set, horizontal velocity stays at zero even though both axes are still held
        // at 1.
        p.End = true;
        b.velocity = default;
        Host.Run(0.2f);
        Assert.Equal(0, b.velocity.x);
        Assert.Equal(0, b.velocity.z);
    }

    [Fact]
    public void Jump_is_allowed_at_once_then_after_2_s()
    {
        var p = Tps();
        var b = p.GetComponent<Rigidbody>();
        Host.Step();
        p.Jump();
        Assert.Equal(10, b.velocity.y);
        // The first Jump sets vertical velocity to exactly 10. A second call 1.9 s later has no
        // effect, and one 2.1 s after the first works again.
        Host.Run(1.9f);
        p.Jump();
        Assert.NotEqual(10, b.velocity.y);
        Host.Run(0.2f);
        p.Jump();
        Assert.Equal(10, b.velocity.y);
    }

    [Fact]
    public void NPC_life_king_walks_from_point_1_round_to_his_seat_sits_and_stands()
    {
        var a = Npc<NPCKing>();
        var k = a.GetComponent<NPCKing>();
        var init = At("Init", default);
        init.rotation = Quaternion.Euler(0, 90, 0);
        Host.Set(k, "init_target", init);
        Host.Set(k, "locations", new[] { new Location { targets = new[] { At("Seat", new Vector3(0, 0, 2)), At("P1", new Vector3(2, 0, 0)), At("P2", new Vector3(2, 0, 2)) } } });
        // The expected route runs from the origin to P1, then P2, then the seat, at about 2 units
        // a second: 3 units covered by 1.5 s puts the king at (2, 1).
        Host.Run(1.5f);
        Near(2, 1, k);
        Host.Run(1);
        Near(1, 2, k);
        Host.Run(1.5f);
        Near(0, 2, k);
        // Seated at (0, 2) facing 90 degrees, the yaw given to init_target; SitDown is on and
        // StandUp not yet.
        Assert.Equal(90, Yaw(k), 1);
        Assert.True(a.GetBool("SitDown"));
        Assert.False(a.GetBool("StandUp"));
        // After a little over 2 s seated, StandUp is set while he is still at the seat; 1.1 s
        // later he has walked on to (1, 1).
        Host.Run(2.2f);
        Assert.True(a.GetBool("StandUp"));
        Near(0, 2, k);
        Host.Run(1.1f);
        Near(1, 1, k);
    }

    [Fact]
    public void Bard_changes_tempo_and_blinks_every_10_s()
    {
        var a = Npc<NPCBard>();
        // By 5.1 s the animator speed has moved off 1 into the range 0.2 to 1.5. Blink is still
        // off at 9.9 s and on by 10.1 s.
        Host.Run(5.1f);
        Assert.NotEqual(1, a.speed);
        Assert.InRange(a.speed, 0.2f, 1.5f);
        Host.Run(4.8f);
        Assert.False(a.GetBool("Blink"));
        Host.Run(0.2f);
        Assert.True(a.GetBool("Blink"));
    }

    [Fact]
    public void Jester_plays_a_random_idle_then_another_within_8_s()
    {
        var a = Npc<NPCJester>();
        // One step is enough to set Idle1 or Idle2 and a speed in 0.4 to 1. Within 8 s a different
        // speed in the same range replaces it.
        Host.Step();
        Assert.True(a.GetBool("Idle1") || a.GetBool("Idle2"));
        var s = a.speed;
        Host.Run(8);
        Assert.NotEqual(s, a.speed);
        Assert.InRange(s, 0.4f, 1);
        Assert.InRange(a.speed, 0.4f, 1);
    }

    [Fact]
    public void AgentTest_loops_its_waypoints()
    {
        var a = Npc<AgentTest>();
        // The agent reaches P1 by 2.5 s and is back at P0 2 s later, so the waypoint list wraps
        // around.
        Host.Set(a.GetComponent<AgentTest>(), "points", new[] { At("P0", new Vector3(3.5f, 0, 0)), At("P1", new Vector3(3.5f, 0, 3.5f)) });
        Host.Run(2.5f);
        Near(3.5f, 3.5f, a);
        Host.Run(2);
        Near(3.5f, 0, a);
    }

    [Fact]
    public void Props_door_opens_for_a_rat_and_closes_after_2_s()
    {
        Services();
        Ground();
        var d = Door();
        // The rat at the origin starts inside the door's trigger. Turning the door's position (0,
        // 0, 0) by 90 degrees about the hinge at (0.5, 0, 0) gives (0.5, 0, 0.5).
        Rat(default);
        Host.Run(0.3f);
        Assert.Equal(90, Yaw(d), 1);
        Near(0.5f, 0.5f, d);
        // The door is still open at 1.8 s, and by 2.6 s it is closed and back at the origin with
        // yaw 0.
        Host.Run(1.5f);
        Assert.Equal(90, Yaw(d), 1);
        Host.Run(0.8f);
        Near(0, 0, d);
        Assert.Equal(0, Yaw(d) % 360, 1);
    }

    [Fact]
    public void Door_ignores_others_and_does_not_retrigger_while_open()
    {
        var d = Door();
        var box = Make<CharacterController>("Box");
        // A plain object with a CharacterController standing in the trigger leaves the door shut.
        Host.Run(0.3f);
        Assert.Equal(Quaternion.identity, d.rotation);
        box.transform.position = Vector3.one * 9;
        var h = Make<RatHunterAI>("Hunter").transform;
        h.gameObject.AddComponent<CharacterController>();
        // The hunter faces 180 degrees, and the door swings the other way for it, to 270 rather
        // than 90.
        h.rotation = Quaternion.Euler(0, 180, 0);
        // The hunter steps out for one frame and back in. While the door is open this leaves it at
        // 270; after it has closed, re-entering opens it to 270 again.
        void Reenter()
        {
            h.position = Vector3.one * 9;
            Host.Step();
            h.position = default;
            Host.Run(0.3f);
            Assert.Equal(270, Yaw(d), 1);
        }
        Host.Run(0.3f);
        Assert.Equal(270, Yaw(d), 1);
        Reenter();
        Host.Run(2);
        Near(0, 0, d);
        Reenter();
    }

    [Fact]
    public void Lights_cycle_green_red_yellow()
    {
        var l = new GameObject("Lights", typeof(Light), typeof(Lights)).GetComponent<Light>();
        // The light stays white for the first half second, then changes colour once a second and
        // wraps back to green.
        Host.Run(0.5f);
        Assert.Equal(Color.white, l.color);
        foreach (var c in new[] { Color.green, Color.red, Color.yellow, Color.green })
        {
            Host.Run(1);
            Assert.Equal(c, l.color);
        }
    }

    [Fact]
    public void ItemRotator_turns_speed_degrees_a_second_about_the_world_axis_spinner_turns_and_DisableObject_hides()
    {
        var spinner = Make<ImageLoadRotator>("Spinner").transform;
        Host.Step();
        // One step turns the spinner about z by an angle between 1 and 89 degrees.
        Assert.InRange(spinner.rotation.eulerAngles.z, 1, 89);
        var r = Make<ItemRotator>("Item");
        var tilted = Make<ItemRotator>("Tilted").transform;
        tilted.rotation = Quaternion.Euler(0, 0, 90);
        Host.Set(tilted.GetComponent<ItemRotator>(), "direction", 1);
        Host.Run(0.5f);
        // The default item turns about x at 120 degrees a second, reaching 60 after 0.5 s.
        Assert.Equal(60, r.transform.rotation.eulerAngles.x, 1);
        // With direction 1 the item tilted about z spins about world y, not its own tilted axis.
        // After 0.5 s its forward equals forward yawed by 60 degrees.
        Assert.True(Vector3.Distance(Quaternion.Euler(0, 60, 0) * Vector3.forward, tilted.forward) < 0.01f, tilted.forward.ToString());
        // DisableObject has already deactivated its object by the time the constructor returns.
        Assert.False(new GameObject("Hint", typeof(DisableObject)).activeSelf);
    }

    [Fact]
    public void ElementScaler_pulses_to_max_size_and_back_and_waits_its_cooldown()
    {
        var s = Make<ElementScaler>("Status");
        var t = s.transform;
        Host.Step();
        // Within 35 steps the pulse peaks between 1.8 and 2 and is back at scale 1.
        s.StartScale();
        float max = 0;
        for (int i = 0; i < 35; i++)
        {
            Host.Step();
            max = Mathf.Max(max, t.localScale.x);
        }
        Assert.InRange(max, 1.8f, 2);
        Assert.Equal(Vector3.one, t.localScale);
        // A call made right after a pulse does nothing, while a call 1.7 s later scales up again.
        s.StartScale();
        Host.Run(0.2f);
        Assert.Equal(Vector3.one, t.localScale);
        Host.Run(1.5f);
        s.StartScale();
        Host.Run(0.2f);
        Assert.True(t.localScale.x > 1.5f);
    }

    [Fact]
    public void TriangleExplosion_splits_the_mesh_into_pieces_and_removes_it()
    {
        var go = new GameObject("Vase", typeof(MeshRenderer), typeof(BoxCollider), typeof(TriangleExplosion));
        var v = new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.one };
        go.AddComponent<MeshFilter>().mesh = new Mesh { vertices = v, normals = v, uv = new Vector2[4], triangles = new[] { 0, 1, 2, 1, 3, 2 } };
        go.GetComponent<MeshRenderer>().material = new Material();
        // The two triangles become two pieces named by index, each with its own Rigidbody; piece 1
        // holds the second triangle's vertices 1, 3, 2. The vase is gone after one step, and the
        // pieces are gone within 5 s.
        go.GetComponent<TriangleExplosion>().Destroying();
        Host.Step();
        Assert.False(go);
        var p = Object.FindObjectsOfType<Rigidbody>().OrderBy(b => b.name).ToArray();
        Assert.Equal(new[] { "Triangle 0", "Triangle 1" }, p.Select(b => b.name));
        Assert.Equal(new[] { v[1], v[3], v[2] }, p[1].GetComponent<MeshFilter>().mesh.vertices);
        Host.Run(5);
        Assert.Empty(Object.FindObjectsOfType<Rigidbody>());
    }
}
