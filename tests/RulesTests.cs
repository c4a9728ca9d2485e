using System.Collections;
using System.Collections.Generic;
using UnityAtoms.Renmerel;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class RulesTests : EngineTest
{
    public RulesTests(MessagingServer server) : base(server) { }

    static StyleItem Item(string id, string value = null, string refID = null, string fallback = null, string fallbackRef = null) => new StyleItem
    {
        id = id,
        current = new ValueOrRef { value = value, refID = refID },
        fallback = new ValueOrRef { value = fallback, refID = fallbackRef }
    };

    [Fact]
    public void StyleColorsResolveValuesRefsAndFallbacks()
    {
        var style = new StyleSettings
        {
            styleItems = new List<StyleItem>
            {
                Item("quiz-value", value: "#FF0000"),
                Item("quiz-ref", refID: "quiz-value"),
                Item("quiz-fallback", fallback: "#00F"),
                Item("quiz-fallback-ref", fallbackRef: "quiz-ref"),
                Item("quiz-missing", refID: "nowhere", fallback: "#FFF"),
                Item("quiz-cycle-a", refID: "quiz-cycle-b"),
                Item("quiz-cycle-b", refID: "quiz-cycle-a"),
                Item("quiz-text", value: "red"),
            }
        };

        Assert.Equal(new Color(1, 0, 0), style.GetColor("quiz", "value"));
        Assert.Equal(new Color(1, 0, 0), style.GetColor("quiz", "ref"));
        Assert.Equal(new Color(0, 0, 1), style.GetColor("quiz", "fallback"));
        Assert.Equal(new Color(1, 0, 0), style.GetColor("quiz", "fallback-ref"));
        Assert.Null(style.GetColor("quiz", "missing"));
        Assert.Null(style.GetColor("quiz", "cycle-a"));
        Assert.Null(style.GetColor("quiz", "text"));
        Assert.Null(style.GetColor("quiz", "absent"));
    }

    [Fact]
    public void DisplaySettingsKnowOnlyTheirKeys()
    {
        var known = new AlretroDisplaySettings { resolution = "1280", quality = "low" };
        var unknown = new AlretroDisplaySettings { resolution = "800", quality = "Low" };

        Assert.Equal(new Vector2(1280, 720), (Vector2)known.getResolution().Value);
        Assert.Equal(1, known.getQuality());
        Assert.Null(unknown.getResolution());
        Assert.Null(unknown.getQuality());
    }

    [Fact]
    public void AHiddenLogoAlwaysRaisesChangedAndAnEqualVisibleOneDoesNot()
    {
        var logo = ScriptableObject.CreateInstance<LogoVariable>();
        var texture = new Texture2D(4, 4);
        int raised = 0;
        logo.Changed.Register(l => raised++);

        logo.Value = new Logo { url = "a", visible = true, texture = texture };
        logo.Value = new Logo { url = "a", visible = true, texture = texture };
        Assert.Equal(1, raised);

        var hidden = new Logo { url = "a", visible = false, texture = texture };
        logo.Value = hidden;
        logo.Value = hidden;
        Assert.Equal(3, raised);
    }

    [Fact]
    public void MessagingUrlCarriesTypeCodeAndHash()
    {
        var settings = new ShowSettings { messagingBaseUrl = "http://host", showCode = "1234", hash = "abc" };

        Assert.Equal("http://host/?type=display&code=1234&hash=abc", settings.messagingUrl);
        Assert.Equal("http://host/shows/1234", settings.hashUrl);
    }

    [Fact]
    public void JigDirectoryFindsTheFirstEntryOfAnId()
    {
        var directory = ScriptableObject.CreateInstance<JigDirectory>();
        directory.items = new[]
        {
            new JigScene { id = "quiz", scenes = new[] { "Quiz" } },
            new JigScene { id = "quiz", scenes = new[] { "Other" } }
        };

        Assert.True(directory.HasJig("quiz"));
        Assert.False(directory.HasJig("plinko"));
        Assert.Equal("Quiz", directory.GetJig("quiz").scenes[0]);
    }

    class Routine : MonoBehaviour
    {
        public readonly List<string> steps = new List<string>();
        public UnityWebRequest request;

        public IEnumerator Run()
        {
            yield return Nested();
            steps.Add("waiting");
            yield return new WaitForSeconds(1);
            steps.Add("waited");
            yield return request.SendWebRequest();
            steps.Add("done " + request.responseCode);
        }

        IEnumerator Nested()
        {
            steps.Add("nested");
            yield return null;
        }
    }

    [Fact]
    public void CoroutineRunsNestedRoutinesWaitsAndOperationsToItsEnd()
    {
        var routine = new GameObject("routine").AddComponent<Routine>();
        routine.request = UnityWebRequest.Get(server.BaseUrl + "/logo.png");

        routine.StartCoroutine(routine.Run());
        Assert.Equal(new[] { "nested" }, routine.steps);
        Frames(1, 0.5f);
        Assert.Equal(new[] { "nested", "waiting" }, routine.steps);
        Frames(1, 0.5f);
        Assert.Single(routine.steps, "waiting");
        Frames(1, 0.5f);
        Assert.Contains("waited", routine.steps);
        Until(() => routine.steps.Count == 4);
        Assert.Equal("done 200", routine.steps[3]);
    }
}
