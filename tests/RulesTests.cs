/*
 * Checks three rules without any server traffic: how StyleSettings.GetColor resolves an item
 * through direct values, references and fallbacks; when LogoVariable raises Changed for equal and
 * hidden logos; and which entry JigDirectory returns when an id appears twice.
 */
using System.Collections.Generic;
using UnityAtoms.Renmerel;
using UnityEngine;
using Xunit;

public class RulesTests : EngineTest
{
    public RulesTests(MessagingServer server) : base(server) { }

    /// <summary>
    /// Each side of an item holds a value or a refID, and a side left empty stays null.
    /// </summary>
    static StyleItem Item(string id, string value = null, string refID = null, string fallback = null, string fallbackRef = null) => new StyleItem
    {
        id = id,
        current = new ValueOrRef { value = value, refID = refID },
        fallback = new ValueOrRef { value = fallback, refID = fallbackRef }
    };

    [Fact]
    public void StyleColorsResolveValuesRefsAndFallbacks()
    {
        // GetColor(prefix, name) looks up the id prefix-name. quiz-ref follows quiz-value to red,
        // quiz-fallback uses its short #00F to give blue, and quiz-fallback-ref follows two
        // references to red.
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
            }
        };

        Assert.Equal(new Color(1, 0, 0), style.GetColor("quiz", "value"));
        Assert.Equal(new Color(1, 0, 0), style.GetColor("quiz", "ref"));
        Assert.Equal(new Color(0, 0, 1), style.GetColor("quiz", "fallback"));
        Assert.Equal(new Color(1, 0, 0), style.GetColor("quiz", "fallback-ref"));
        // A dangling reference gives null even though a fallback is set.
        Assert.Null(style.GetColor("quiz", "missing"));
        // A reference cycle gives null instead of looping, as does an id that does not exist.
        Assert.Null(style.GetColor("quiz", "cycle-a"));
        Assert.Null(style.GetColor("quiz", "absent"));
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
        // A second logo with the same url, visibility and texture raises nothing more.
        Assert.Equal(1, raised);

        var hidden = new Logo { url = "a", visible = false, texture = texture };
        logo.Value = hidden;
        logo.Value = hidden;
        // A hidden logo raises Changed on every assignment, even when the same instance is
        // assigned again, so the count goes from 1 to 3.
        Assert.Equal(3, raised);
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

        // Both entries have the id quiz, and the first one in the array is expected.
        Assert.Equal("Quiz", directory.GetJig("quiz").scenes[0]);
    }
}
