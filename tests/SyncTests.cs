/*
 * Checks that syncs posted to a show reach the main scene. Show state switches the design overlay
 * and the FPS counter and sets quality and resolution. Display style resolves colours and loads or
 * hides the logo. The mixer's jig list loads and unloads jig scenes, and the order of audio stops
 * and scene loads is read from the captured console output.
 */
using System.Linq;
using Doozy.Engine.Soundy;
using UnityEngine;
using Xunit;

public class SyncTests : EngineTest
{
    public SyncTests(MessagingServer server) : base(server) { }

    [Fact]
    public void ShowStateReachesTheScreenAndKeepsSettingsItCannotRead()
    {
        var scene = ConnectTo("2003");
        const string state = "/shows/2003/sync/show/state-mode";

        // When not live the design overlay shows; quality low is expected as level 1 and
        // resolution 1280 as 1280×720.
        server.Post(state, "{\"live\":false,\"showTopBar\":true,\"advancedDisplay\":{\"resolution\":\"1280\",\"quality\":\"low\",\"showFps\":true}}");
        Until(() => scene.Fps.activeSelf);
        Assert.True(scene.DesignOverlay.activeSelf);
        Assert.Contains("Join guide visible: True.", Output);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal((1280, 720), (Screen.width, Screen.height));

        server.Post(state, "{\"live\":true,\"showTopBar\":true}");
        Until(() => !scene.DesignOverlay.activeSelf);
        // Resolution 800 and quality ultra are not accepted, so the earlier level and size stay,
        // while showFps false still takes effect.
        server.Post(state, "{\"live\":true,\"showTopBar\":true,\"advancedDisplay\":{\"resolution\":\"800\",\"quality\":\"ultra\",\"showFps\":false}}");
        Until(() => !scene.Fps.activeSelf);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
    }

    [Fact]
    public void StyleResolvesColoursAndShowsKeepsOrHidesTheLogo()
    {
        var scene = ConnectTo("2004");
        string Style(bool active, string logo, string colour) =>
            $"{{\"logo\":{{\"active\":{active.ToString().ToLower()},\"url\":\"{server.BaseUrl}/{logo}\"}},\"flattenItems\":[" +
            $"{{\"id\":\"quiz-background\",\"current\":{{\"ref\":\"brand\"}}}},{{\"id\":\"brand\",\"current\":{{\"value\":\"{colour}\"}}}}]}}";
        Color? Background() => scene.StyleSettings.Value.GetColor("quiz", "background");

        server.Post("/shows/2004/sync/style/displayStyle", Style(true, "logo.png", "#00FF00"));
        Until(() => scene.LogoImage.sprite != null);
        Assert.True(scene.LogoImage.enabled);
        Assert.Equal((64f, 32f), (scene.LogoImage.sprite.rect.width, scene.LogoImage.sprite.rect.height));
        Assert.Equal(new Color(0, 1, 0), Background());
        var texture = scene.Logo.Value.texture;

        server.Post("/shows/2004/sync/style/displayStyle", Style(true, "missing.png", "#0000FF"));
        Until(() => new Color(0, 0, 1).Equals(Background()));
        // A logo that fails to load keeps the previous texture but takes the new url, and the
        // colour still updates.
        Assert.Same(texture, scene.Logo.Value.texture);
        Assert.EndsWith("missing.png", scene.Logo.Value.url);

        server.Post("/shows/2004/sync/style/displayStyle", Style(false, "logo.png", "#0000FF"));
        // An inactive logo disables the image.
        Until(() => !scene.LogoImage.enabled);
    }

    [Fact]
    public void MixerLoadsAndUnloadsJigScenesInOrder()
    {
        var scene = ConnectTo("2005");
        scene.Jigs.items = scene.Jigs.items.Append(new JigScene { id = "quiz", scenes = new[] { "QuizBoard", "QuizUI" } }).ToArray();
        // Music and a jingle are set up so that their stops can be ordered against the scene
        // loads.
        AudioManager.Instance.Init(new[] { new Sound { Name = "music", Clip = new AudioClip { name = "music" } } });
        var soundy = new GameObject("Soundy").AddComponent<SoundyManager>();
        soundy.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "jingle" };
        const string mixer = "/shows/2005/sync/mixer/display-jigs";
        const string quiz = "[{\"groupId\":\"g\",\"jigs\":[{\"id\":\"quiz1\",\"type\":\"quiz\"}]}]";

        server.Post(mixer, quiz);
        Until(() => !scene.LoadingScreen.activeSelf);
        int jingle = Output.IndexOf("sound jingle stopped"), music = Output.IndexOf("sound music stopped");
        // Expected order: the jingle stops, then the music, then QuizBoard loads.
        Assert.True(jingle >= 0 && music > jingle && Output.IndexOf("scene QuizBoard loaded") > music);
        Assert.True(Output.IndexOf("scene QuizUI loaded") > Output.IndexOf("scene QuizBoard loaded"));

        // Posting the same list again does not reload QuizBoard; the empty jig list then unloads
        // QuizUI before QuizBoard and brings the loading screen back.
        server.Post(mixer, quiz);
        server.Post(mixer, "[{\"groupId\":\"g\",\"jigs\":[]}]");
        Until(() => Output.Contains("scene QuizBoard unloaded"));
        Assert.Equal(1, Count("scene QuizBoard loaded"));
        Assert.True(scene.LoadingScreen.activeSelf);
        Assert.True(Output.IndexOf("scene QuizUI unloaded") < Output.IndexOf("scene QuizBoard unloaded"));

        server.Post(mixer, "[{\"groupId\":\"g\",\"jigs\":[{\"id\":\"roll-a-ball1\",\"type\":\"roll-a-ball\"}]}]");
        server.Post(mixer, "[{\"groupId\":\"g\",\"jigs\":[{\"id\":\"plinko1\",\"type\":\"plinko\"}]}]");
        server.Post(mixer, "[]");
        server.Post(mixer, "[{\"groupId\":\"g\"}]");
        // Two of these later lists log the missing-jig line; after both are logged, RollABall is
        // expected to have loaded and then unloaded.
        Until(() => Count("Missing jig information") == 2);
        Assert.True(Output.IndexOf("scene RollABall unloaded") > Output.IndexOf("scene RollABall loaded"));
    }
}
