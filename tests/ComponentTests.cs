/*
 * Exercises the game's scene components one at a time by building small object trees, stepping
 * frames and reading back transforms, materials, text and printed output. Components are added
 * through On, which also sets their serialized fields by name, usually while the object is
 * inactive so those values are in place before the object is activated. Marker records every copy
 * that Instantiate makes, and it is cleared just before the step under test so earlier instances
 * don't count.
 */
using System.Collections.Generic;
using System.Linq;
using PathCreation;
using PathCreation.Examples;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

public class ComponentTests : EngineTest
{
    public ComponentTests(MessagingServer server) : base(server) { }

    /// <summary>Collects the copies that Instantiate makes.</summary>
    class Marker : MonoBehaviour
    {
        /// <summary>
        /// Static, so it outlives a single test; each test that reads it clears it right before the
        /// step it checks.
        /// </summary>
        public static readonly List<Marker> all = new List<Marker>();
        void Awake() => all.Add(this);
    }

    /// <summary>
    /// Adds T and passes it, with alternating field-name and value pairs, to MainScene.Serialize,
    /// returning what that gives back, e.g. On&lt;TimedMessages&gt;(go, "delay", 0.5f).
    /// </summary>
    static T On<T>(GameObject gameObject, params object[] fields) where T : Component => MainScene.Serialize(gameObject.AddComponent<T>(), fields);

    /// <summary>
    /// Gives the object a MeshRenderer whose shared material is a new one with the given name, and
    /// returns that material so tests can compare it by reference or name.
    /// </summary>
    static Material Material(GameObject gameObject, string name = "Material") =>
        (gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = name });

    static Mesh Mesh(params Vector3[] vertices) => new Mesh { vertices = vertices };

    /// <summary>
    /// Only the first AudioManager and the first DDOL are expected to survive a frame; the later
    /// copies compare equal to null once destroyed.
    /// </summary>
    [Fact]
    public void AudioManagerAndDdolKeepOneInstanceAndTheManagerPlaysFadesAndStops()
    {
        var manager = new GameObject("Audio").AddComponent<AudioManager>();
        manager.Sounds = new Sound[0];
        var second = new GameObject("Audio").AddComponent<AudioManager>();
        var kept = new GameObject("Kept once").AddComponent<DDOL>();
        var copy = new GameObject("Kept once").AddComponent<DDOL>();
        Frames(1);
        Assert.True(second == null && copy == null && kept != null);
        Assert.Same(manager, AudioManager.Instance);

        // Init builds an AudioSource per Sound from its fields; a second Init is expected to
        // replace the sources, not add to them, as the count of two below shows.
        manager.Init(new[] { new Sound { Name = "beep", Clip = new AudioClip { name = "beep" }, Volume = 0.5f, Pitch = 2, Loop = true } });
        var beep = manager.Sounds[0].Source;
        Assert.Equal(("beep", 0.5f, 2f, true), (beep.clip.name, beep.volume, beep.pitch, beep.loop));
        manager.Init(new[] { new Sound { Name = "hum", Clip = new AudioClip { name = "hum" } }, new Sound { Name = "tick", Clip = new AudioClip { name = "tick" } } });
        Frames(1);
        Assert.Equal(2, manager.GetComponentsInChildren<AudioSource>().Length);
        var hum = manager.Sounds[0].Source;

        manager.Play("hum");
        manager.PlayOneShot("tick");
        // Stopping an unknown name only logs a warning.
        manager.Stop("nothing");
        Assert.True(hum.isPlaying);
        Assert.Contains("sound tick played once", Output);
        Assert.Contains("Warning: Sound: nothing not found!", Output);
        manager.Stop("hum");
        Assert.False(hum.isPlaying);

        manager.Play("hum");
        // A one-unit fade stepped by 0.25: after two steps it is half done, so the volume should
        // be near 0.5; after four more it is over, the source is stopped and its volume is back at
        // 1.
        manager.StartCoroutine(manager.FadeOut("hum", 1));
        Frames(2, 0.25f);
        Assert.InRange(hum.volume, 0.4f, 0.6f);
        Frames(4, 0.25f);
        Assert.Equal((false, 1f), (hum.isPlaying, hum.volume));

        manager.Play("hum");
        manager.Play("tick");
        manager.StopAll();
        Assert.DoesNotContain(manager.GetComponentsInChildren<AudioSource>(), source => source.isPlaying);
    }

    /// <summary>
    /// The first step of 0.5 matches the delay and shows "2"; each later one-unit step moves on a
    /// message, after which the text is cleared. Two beeps and one final sound are expected, and
    /// disabling then enabling restarts from the first message.
    /// </summary>
    [Fact]
    public void TimedMessagesCountDownOnceAndRestartWhenEnabled()
    {
        var countdown = new GameObject("Countdown");
        countdown.SetActive(false);
        var text = countdown.AddComponent<TextMeshProUGUI>();
        countdown.AddComponent<AudioSource>();
        On<TimedMessages>(countdown, "messages", new[] { "2", "1" }, "secondsBetweenMessages", 1f, "delay", 0.5f,
            "defaultSound", new AudioClip { name = "beep" }, "finalSound", new AudioClip { name = "go" });
        countdown.SetActive(true);

        var shown = new List<string>();
        for (int i = 0; i < 4; i++)
        {
            Frames(1, i == 0 ? 0.5f : 1);
            shown.Add(text.text);
        }
        Frames(2, 1);
        Assert.Equal(new[] { "2", "1", "", "" }, shown);
        Assert.Equal(2, Count("sound beep played once"));
        Assert.Equal(1, Count("sound go played once"));

        countdown.SetActive(false);
        countdown.SetActive(true);
        Frames(1, 0.5f);
        Assert.Equal("2", text.text);
    }

    /// <summary>
    /// A lamp with a ColorSwitcher at emission intensity 2 and one unit between colours; the object
    /// is activated only after its fields are set.
    /// </summary>
    MeshRenderer Switcher(bool looping, bool random, params Color[] colors)
    {
        var lamp = new GameObject("Lamp");
        lamp.SetActive(false);
        Material(lamp);
        On<ColorSwitcher>(lamp, "colors", colors, "isEmitting", true, "emissionIntensity", 2f, "secondsBetweenColors", 1f,
            "isRandom", random, "looping", looping);
        lamp.SetActive(true);
        return lamp.GetComponent<MeshRenderer>();
    }

    /// <summary>
    /// After the first step the emission colour is the base colour times emissionIntensity (red *
    /// 2). Setting every colour to black then shows which switchers still run: the one-shot has
    /// stopped at its last colour, the looping one goes green then back to red, and the random one
    /// with only red keeps choosing red.
    /// </summary>
    [Fact]
    public void ColorSwitcherShowsItsColoursThenStopsLoopsOrKeepsPickingAtRandom()
    {
        Color red = new Color(1, 0, 0), green = new Color(0, 1, 0);
        var once = Switcher(false, false, red, green);
        var looping = Switcher(true, false, red, green);
        var random = Switcher(false, true, red);

        Frames(1, 1);
        Assert.Equal(red, once.material.color);
        Assert.Equal(red * 2, once.material.GetColor("_EmissionColor"));
        Assert.True(once.material.IsKeywordEnabled("_EMISSION"));
        Frames(1, 1);
        Assert.Equal(green, once.material.color);
        foreach (var renderer in new[] { once, looping, random }) renderer.material.color = Color.black;
        Frames(2, 1);
        Assert.Equal((Color.black, red, red), (once.material.color, looping.material.color, random.material.color));
    }

    /// <summary>
    /// The bumper's emission red is expected to rise by intensityIncrement per step up to
    /// emissionIntensity and fall back, 0, 0.5, 1, 0.5, 0; at zero, emission is off and GI is
    /// flagged EmissiveIsBlack.
    /// </summary>
    [Fact]
    public void CollisionsGlowAndPushOnce()
    {
        var bumper = new GameObject("Bumper");
        var material = Material(bumper);
        On<EmitLightOnCollision>(bumper, "glowColor", new Color(1, 0, 0), "emissionIntensity", 1f, "intensityIncrement", 0.5f);
        var ball = new GameObject("Ball");
        var body = ball.AddComponent<Rigidbody>();
        ball.AddComponent<RandomForceOnCollision>();
        Frames(1);

        bumper.SendMessage("OnCollisionEnter", new Collision());
        ball.SendMessage("OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { normal = Vector3.forward } } });
        // Velocity is still zero right after the message, so the push lands on a later frame; the
        // stub's AddForce adds the force straight to velocity.
        Assert.Equal(Vector3.zero, body.velocity);
        var glow = new List<float> { bumper.GetComponent<MeshRenderer>().material.GetColor("_EmissionColor").r };
        var push = Vector3.zero;
        for (int i = 0; i < 4; i++)
        {
            Frames(1, 0.05f);
            if (i == 0) push = body.velocity;
            glow.Add(bumper.GetComponent<MeshRenderer>().material.GetColor("_EmissionColor").r);
        }
        Assert.Equal(new[] { 0, 0.5f, 1, 0.5f, 0 }, glow);
        Assert.False(bumper.GetComponent<MeshRenderer>().material.IsKeywordEnabled("_EMISSION"));
        Assert.Equal(MaterialGlobalIlluminationFlags.EmissiveIsBlack, bumper.GetComponent<MeshRenderer>().material.globalIlluminationFlags);

        // The push is expected horizontal, longer than 0 and at most 0.5, within 45 degrees of the
        // contact normal (cos 45° ≈ 0.707), and not repeated: velocity after four steps still
        // equals the first push.
        Assert.Equal(0, push.y);
        Assert.InRange(push.magnitude, 0.0001f, 0.5f);
        Assert.True(Vector3.Dot(push.normalized, Vector3.forward) >= 0.707f);
        Assert.Equal(push, body.velocity);
    }

    [Fact]
    public void SpaceDropsAChipInsideTheColliderAndATriggerDestroysIt()
    {
        var chip = new GameObject("Chip");
        chip.AddComponent<Marker>();
        chip.AddComponent<Collider>();
        var dropper = new GameObject("Dropper");
        // Bounds centred at (0,5,0) with size 2 have extents 1, so each coordinate of a dropped
        // chip must lie within 1 of the centre, as checked below.
        dropper.AddComponent<Collider>().bounds = new Bounds(new Vector3(0, 5, 0), new Vector3(2, 2, 2));
        On<DropAtRandomPoint>(dropper, "chip", chip);
        var sink = new GameObject("Sink").AddComponent<DistroyOnEnterTrigger>();
        // Drops the Marker that the template chip itself registered, so Single below sees only the
        // dropped copy.
        Marker.all.Clear();
        Frames(1);

        Input.Press("space");
        Frames(1);
        var dropped = Marker.all.Single().gameObject;
        var position = dropped.transform.position;
        Assert.All(new[] { position.x, position.y - 5, position.z }, offset => Assert.InRange(offset, -1, 1));

        sink.SendMessage("OnTriggerEnter", dropped.GetComponent<Collider>());
        Frames(1);
        // The trigger destroys the dropped copy but leaves the template chip.
        Assert.True(dropped == null && chip != null);
    }

    [Fact]
    public void CombiningMeshesMovesTheirVerticesIntoOneMesh()
    {
        var board = new GameObject("Board");
        Material(board);
        board.AddComponent<MeshFilter>();
        var pins = Enumerable.Range(0, 2).Select(i => new GameObject("Pin " + i)).ToArray();
        foreach (var pin in pins)
        {
            pin.transform.parent = board.transform;
            pin.AddComponent<MeshFilter>().sharedMesh = Mesh(Vector3.zero, Vector3.up);
        }
        // Pin 1 at (3,0,0) turns its vertices (0,0,0) and (0,1,0) into (3,0,0) and (3,1,0) in the
        // board's mesh.
        pins[1].transform.position = new Vector3(3, 0, 0);
        board.AddComponent<CombineChildMeshes>();

        var group = new GameObject("Group");
        group.transform.position = new Vector3(10, 0, 0);
        var parts = Enumerable.Range(0, 3).Select(i => new GameObject("Part " + i)).ToArray();
        foreach (var part in parts)
        {
            part.transform.parent = group.transform;
            part.AddComponent<MeshFilter>().sharedMesh = Mesh(Vector3.zero);
        }
        // Parts 0 and 1 share Red; part 2 carries both Red and Blue.
        var red = Material(parts[0], "Red");
        parts[1].AddComponent<MeshRenderer>().sharedMaterial = red;
        parts[1].transform.position = new Vector3(10, 0, 2);
        parts[2].AddComponent<MeshRenderer>().sharedMaterials = new[] { red, new Material { name = "Blue" } };
        group.AddComponent<CombineChildren>();
        Frames(1);

        Assert.Equal(new[] { Vector3.zero, Vector3.up, new Vector3(3, 0, 0), new Vector3(3, 1, 0) }, board.GetComponent<MeshFilter>().mesh.vertices);
        Assert.True(board.activeSelf);
        Assert.DoesNotContain(pins, pin => pin.activeSelf);

        // One "Combined mesh" child per material is expected. Red's vertices are relative to the
        // group at (10,0,0): part 0 at the origin gives (-10,0,0) and part 1 at (10,0,2) gives
        // (0,0,2). The two-material part 2 adds nothing, so Blue's mesh is empty, and it keeps its
        // renderer while parts 0 and 1 lose theirs.
        var combined = group.transform.Cast<Transform>().Where(t => t.gameObject.name == "Combined mesh").ToArray();
        Assert.Equal(new[] { "Red", "Blue" }, combined.Select(t => t.GetComponent<Renderer>().sharedMaterial.name));
        Assert.Equal(new[] { new Vector3(-10, 0, 0), new Vector3(0, 0, 2) }, combined[0].GetComponent<MeshFilter>().mesh.vertices);
        Assert.Empty(combined[1].GetComponent<MeshFilter>().mesh.vertices);
        Assert.Equal(new[] { false, false, true }, parts.Select(p => p.GetComponent<Renderer>() != null));
    }

    /// <summary>
    /// Snow, the help target and ambient occlusion start hidden or off; each press of s, h and o
    /// flips its own one, so two rounds of presses end where they began.
    /// </summary>
    [Fact]
    public void KeysToggleSnowTargetsAndAmbientOcclusion()
    {
        var snow = new GameObject("Snow");
        var flakes = new GameObject("Flakes");
        flakes.transform.parent = snow.transform;
        var flake = flakes.AddComponent<MeshRenderer>();
        flake.enabled = false;
        snow.AddComponent<ToggleSnow>();
        var target = new GameObject("Help");
        On<ToggleWithKey>(new GameObject("Help key"), "target", target, "key", "h", "hideOnStart", true);
        var volume = new GameObject("Volume").AddComponent<PostProcessVolume>();
        volume.profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        var occlusion = ScriptableObject.CreateInstance<AmbientOcclusion>();
        volume.profile.settings.Add(occlusion);
        On<AOSwitcher>(volume.gameObject, "hideOnStart", true);
        Frames(1);
        Assert.Equal((false, false, false), (flake.enabled, target.activeSelf, occlusion.enabled.value));

        foreach (var key in new[] { "s", "h", "o" }) Input.Press(key);
        Frames(1);
        Assert.Equal((true, true, true), (flake.enabled, target.activeSelf, occlusion.enabled.value));
        foreach (var key in new[] { "s", "h", "o" }) Input.Press(key);
        Frames(1);
        Assert.Equal((false, false, false), (flake.enabled, target.activeSelf, occlusion.enabled.value));
    }

    [Fact]
    public void SavedPreferencesAreAppliedAndTheFrameTimeIsShownSmoothed()
    {
        // Stored values are indices, not final values: anti-aliasing 2 becomes 4 samples,
        // anisotropic 2 ForceEnable, blend weight 1 TwoBones, shadow cascade 1 two cascades,
        // shadow projection 1 StableFit, and ResolutionScreen 1 the second entry of
        // Screen.resolutions, 1024x768.
        var prefs = new Dictionary<string, int>
        {
            ["AntiAliasing"] = 2, ["AnisoTropic"] = 2, ["BlendWeight"] = 1, ["QualityLevel"] = 3, ["ResolutionScreen"] = 1,
            ["VSyncCount"] = 1, ["TextureLimit"] = 1, ["ShadowCascade"] = 1, ["ShowFPS"] = 1, ["ShadowProjection"] = 1, ["PauseAudio"] = 1
        };
        foreach (var pref in prefs) PlayerPrefs.SetInt(pref.Key, pref.Value);
        PlayerPrefs.SetFloat("Volumen", 0.25f);
        PlayerPrefs.SetFloat("ShadowDistance", 40);
        Screen.resolutions = new[] { new Resolution { width = 800, height = 600 }, new Resolution { width = 1024, height = 768 } };
        var fps = new GameObject("FPS");
        fps.SetActive(false);
        var text = fps.AddComponent<UnityEngine.UI.Text>();
        On<bl_FramesPerSeconds>(fps, "FPSText", text);
        On<bl_ApplySettings>(new GameObject("Settings"), "FPSObject", new[] { fps });
        Frames(1);

        // The stub's SetQualityLevel resets shadowDistance, cascades and the rest, so these values
        // also show the level is applied before the individual settings.
        Assert.Equal((4, AnisotropicFiltering.ForceEnable, SkinWeights.TwoBones, 3), (QualitySettings.antiAliasing, QualitySettings.anisotropicFiltering, QualitySettings.skinWeights, QualitySettings.GetQualityLevel()));
        Assert.Equal((1, 1, 2, 40f, ShadowProjection.StableFit), (QualitySettings.vSyncCount, QualitySettings.masterTextureLimit, QualitySettings.shadowCascades, QualitySettings.shadowDistance, QualitySettings.shadowProjection));
        Assert.Equal((0.25f, true), (AudioListener.volume, AudioListener.pause));
        Assert.Equal((1024, 768, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.True(fps.activeSelf);
        // PlayerPrefs is static in the stub, so it is emptied for later tests.
        PlayerPrefs.DeleteAll();

        // 1.7 ms is a tenth of a 16.7 ms frame, shown as 600 FPS; after 200 more frames the shown
        // time has reached the full 16.7 ms, 60 FPS.
        Frames(1);
        Assert.Equal("1.7 MS (600 FPS)", text.text);
        Frames(200);
        Assert.Equal("16.7 MS (60 FPS)", text.text);
    }

    /// <summary>
    /// Listeners are objects activated after their event and response are set. Calls run newest
    /// first (third, second, first); second disables itself during the first raise, which must
    /// still reach first and drop second from the next raise, while the disabled listener is never
    /// called.
    /// </summary>
    [Fact]
    public void GameEventReachesEnabledListenersEvenWhenOneUnregistersWhileRaised()
    {
        var gameEvent = ScriptableObject.CreateInstance<DBGameEvent>();
        var calls = new List<string>();
        DBGameEventListener Listener(string name, bool leaves)
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            var response = new UnityEvent();
            var listener = On<DBGameEventListener>(gameObject, "gameEvent", gameEvent, "response", response);
            response.AddListener(() =>
            {
                calls.Add(name);
                if (leaves) listener.enabled = false;
            });
            gameObject.SetActive(true);
            return listener;
        }
        Listener("first", false);
        Listener("second", true);
        Listener("third", false);
        Listener("disabled", false).enabled = false;

        gameEvent.Raise();
        gameEvent.Raise();
        Assert.Equal(new[] { "third", "second", "first", "third", "first" }, calls);
    }

    /// <summary>
    /// Creates one waypoint object per point, placed at it.
    /// </summary>
    static Transform[] Points(params Vector3[] points) => points.Select(point =>
    {
        var waypoint = new GameObject("Waypoint").transform;
        waypoint.position = point;
        return waypoint;
    }).ToArray();

    [Fact]
    public void PathExamplesBuildFollowPlaceAndSpawnAlongPaths()
    {
        var track = new GameObject("Track");
        var creator = track.AddComponent<PathCreator>();
        var waypoints = Points(Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 0, 10));
        On<GeneratePathExample>(track, "waypoints", waypoints, "closedLoop", false);
        var followers = new[] { EndOfPathInstruction.Loop, EndOfPathInstruction.Reverse, EndOfPathInstruction.Stop }
            .Select(end => On<PathFollower>(new GameObject("Follower"), "pathCreator", creator, "speed", 5f, "endOfPathInstruction", end)).ToArray();
        Frames(1, 0);
        // Waypoints (0,0,0), (10,0,0) and (10,0,10) form two straight 10-unit legs, so the path is
        // 20 long.
        Assert.Equal(20, creator.path.length, 3);

        // Five one-unit steps at speed 5 cover 25 units: Loop wraps to 5 along, (5,0,0); Reverse
        // reaches the end at 20 and comes back 5, (10,0,5); Stop stays at the end, (10,0,10).
        Frames(5, 1);
        Assert.Equal(new[] { new Vector3(5, 0, 0), new Vector3(10, 0, 5), new Vector3(10, 0, 10) }, followers.Select(f => f.transform.position));
        creator.bezierPath = new BezierPath(Points(new Vector3(0, 0, 10), new Vector3(10, 0, 10)));
        Frames(1, 0);
        Assert.Equal(new[] { new Vector3(5, 0, 10), new Vector3(10, 0, 10), new Vector3(10, 0, 10) }, followers.Select(f => f.transform.position));
        creator.bezierPath = new BezierPath(waypoints, true);

        var holder = new GameObject("Holder");
        var placer = On<PathPlacer>(new GameObject("Placer"), "pathCreator", creator, "prefab", new GameObject("Post"), "holder", holder, "spacing", 10f);
        // Updating twice still leaves four posts, so an update replaces the holder's posts. The
        // closed path adds a 14.14 diagonal back to the start, 34.14 in all; posts at 0, 10, 20
        // and 30 fall on the three corners and 10 along the diagonal from (10,0,10): 10 − 10/√2 =
        // 2.9289 on x and z.
        placer.TriggerUpdate();
        placer.TriggerUpdate();
        Assert.Equal(new[] { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(2.9289322f, 0, 2.9289322f) },
            holder.transform.Cast<Transform>().Select(t => t.position));

        var spawnPoint = Points(new Vector3(0, 5, 0))[0];
        var follower = On<PathFollower>(new GameObject("Spawned follower"), "speed", 1f);
        follower.gameObject.AddComponent<Marker>();
        Marker.all.Clear();
        // The path and follower serve as templates; one object is expected under the spawn point,
        // and the single spawned follower, at speed 1 after a step of 2, is expected 2 units along
        // the first leg from (0,5,0).
        On<PathSpawner>(new GameObject("Spawner"), "pathPrefab", creator, "followerPrefab", follower, "spawnPoints", new[] { spawnPoint });
        Frames(1, 0);
        Frames(1, 2);
        Assert.Equal(1, spawnPoint.childCount);
        Assert.Equal(new Vector3(2, 5, 0), Marker.all.Single().transform.position);
    }
}
