using System.Collections.Generic;
using Doozy.Engine;
using RollABall;
using TMPro;
using UnityEngine;
using Xunit;

public class RollABallTests : EngineTest
{
    RollABallController controller;
    GameState state;
    GameSettings settings;
    Player[] players;
    TextMeshProUGUI teamName, participants;
    StickToGameObject label;
    /// <summary>
    /// Names of received GameEventMessage events in arrival order; one test compares the whole
    /// screen sequence against it.
    /// </summary>
    readonly List<string> screens = new List<string>();

    /// <summary>
    /// xUnit builds a new instance for each test, so each instance adds its own handler here, and
    /// Dispose must remove it or later tests would still feed this list.
    /// </summary>
    public RollABallTests(MessagingServer server) : base(server) => GameEventMessage.Received += screens.Add;

    public override void Dispose()
    {
        GameEventMessage.Received -= screens.Add;
        base.Dispose();
    }

    /// <summary>The jig's scene: controller, players with their states, texts and a label that follows player 0.</summary>
    MainScene Jig(string code, string style = "[]")
    {
        // ConnectTo returns only once the mixer request is logged, so the style and sync posts
        // below reach a live connection.
        var main = ConnectTo(code);
        server.Post($"/shows/{code}/sync/style/displayStyle", $"{{\"logo\":{{\"active\":false,\"url\":\"\"}},\"flattenItems\":{style}}}");
        // With the default empty list no item would ever arrive; Until checks the condition before
        // any frame runs, so the style == "[]" branch ends the wait at once.
        Until(() => main.StyleSettings.Value.styleItems.Count > 0 || style == "[]");
        var root = new GameObject("RollABall");
        // The root stays inactive while components are added and their fields set, so their Awake
        // and OnEnable run only when it is activated below, with every reference in place.
        root.SetActive(false);
        state = ScriptableObject.CreateInstance<GameState>();
        settings = ScriptableObject.CreateInstance<GameSettings>();
        players = new Player[2];
        for (int i = 0; i < 2; i++)
        {
            // Each player gets its own PlayerState asset in its playerState field; the tests read
            // and write it through players[i].playerState.
            players[i] = MainScene.Add<Player>("Player " + i, root.transform, "playerState", ScriptableObject.CreateInstance<PlayerState>());
            players[i].gameObject.AddComponent<Rigidbody>();
            players[i].gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material { color = Color.white };
            // Player i starts at x = i, so player 0 sits at the origin, which is where the passive
            // reset is expected to put it back.
            players[i].transform.position = new Vector3(i, 0, 0);
        }
        var manager = MainScene.Add<PlayerManager>("Players", root.transform, "players", players);
        var progress = new PlayerIDProgressEvent();
        // The manager listens to the same event object the controller is given, so progress the
        // controller passes on reaches the players.
        progress.AddListener(manager.OnPlayerProgress);
        controller = MainScene.Add<RollABallController>("Controller", root.transform, "state", state, "settings", settings,
            "styleSettings", main.StyleSettings, "playerManager", manager, "playerProgress", progress);
        // Styles posted after startup reach the controller only through this registration; the
        // colour test relies on it for its second post.
        main.StyleSettings.Changed.Register(controller.OnStyleChanged);
        teamName = MainScene.Add<TextMeshProUGUI>("Team name", root.transform);
        // The team name reads player 0's state and the game state: it shows player 0's name until
        // a winner is set and the winner's name after that.
        MainScene.Serialize(teamName.gameObject.AddComponent<ShowTeamName>(), "gameState", state, "playerState", players[0].playerState);
        participants = MainScene.Add<TextMeshProUGUI>("Participants", root.transform);
        MainScene.Serialize(participants.gameObject.AddComponent<ShowParticipantsCount>(), "playerState", players[1].playerState);
        label = MainScene.Add<StickToGameObject>("Label", root.transform, "stickTo", players[0].gameObject);
        // Starts 2 units above player 0; when player 0 moves to (4,1,4) the label is expected at
        // (4,3,4), so the offset is kept.
        label.transform.position = new Vector3(0, 2, 0);
        root.SetActive(true);
        Frames(1);
        return main;
    }

    /// <summary>
    /// Posts one sync object, such as settings or current, under the roll-a-ball1 module of a show.
    /// </summary>
    void Sync(string code, string obj, string json) => server.Post($"/shows/{code}/sync/roll-a-ball1/{obj}", json);

    [Fact]
    public void SettingsReachThePlayersAndProgressPushesThemOnlyAfterTheStart()
    {
        Jig("2006");
        Sync("2006", "settings", "{\"power\":2,\"laps\":3,\"groupNames\":[\"Red\",\"Blue\"]}");
        Until(() => settings.laps == 3);
        Assert.Equal(2, settings.power);
        // Group names are assigned to the players by index.
        Assert.Equal(("Red", "Blue"), (players[0].playerState.PlayerName, players[1].playerState.PlayerName));

        // Player 0 gets x=1,y=0 and player 1 gets x=0,y=0.5; with power 2 they become velocities
        // (2,0,0) and (0,0,1), so y drives z and both axes scale by power.
        const string progress = "{\"module\":\"roll-a-ball1\",\"event\":\"progress\",\"data\":[{\"x\":1,\"y\":0},{\"x\":0,\"y\":0.5}]}";
        server.Post("/shows/2006/message", progress);
        Until(() => Output.Contains("\"event\":\"progress\""));
        // The message has been logged, yet player 0 stays still: progress that arrives before
        // OnGameStarted is ignored.
        Assert.Equal(Vector3.zero, players[0].Body.velocity);
        controller.OnGameStarted();
        server.Post("/shows/2006/message", progress);
        Until(() => players[1].Body.velocity != Vector3.zero);
        Assert.Equal(new Vector3(2, 0, 0), players[0].Body.velocity);
        Assert.Equal(new Vector3(0, 0, 1), players[1].Body.velocity);
    }

    [Fact]
    public void StateSyncsLoadScreensAfterTheUiSetTheWinnerAndResetWhenPassive()
    {
        Jig("2007");
        Sync("2007", "current", "{\"state\":\"joining\",\"groups\":[{\"participants\":3},{\"participants\":4}]}");
        Until(() => state.state == State.Joining);
        // Joining loads no screen while the UI has not reported loaded.
        Assert.Empty(screens);
        Assert.Equal((3, 4), (players[0].playerState.Participants, players[1].playerState.Participants));
        controller.OnUILoaded();
        Sync("2007", "current", "{\"state\":\"rolling\",\"groups\":[{\"participants\":3},{\"participants\":4}]}");
        // Two syncs in a row and only the last one is waited for, yet each state is expected to
        // produce its screen in order.
        Sync("2007", "current", "{\"state\":\"finished\",\"groups\":[{\"participants\":3,\"result\":1},{\"participants\":4,\"result\":0}]}");
        Until(() => state.state == State.Finished);
        // Join comes from OnUILoaded with joining already current, countdown from rolling and end
        // from finished.
        Assert.Equal(new[] { "LoadJoinScreen", "LoadCountDownScreen", "LoadEndScreen" }, screens);
        // Result 0 marks first place, so group 1 (player 1) is the winner.
        Assert.Same(players[1].playerState, state.winner);

        // Player 0 is dirtied after the start so the passive sync shows what it resets: position,
        // velocity, finished flag, winner and participant counts.
        controller.OnGameStarted();
        players[0].transform.position = new Vector3(5, 0, 5);
        players[0].Body.velocity = Vector3.one;
        players[0].playerState.Finished = true;
        Sync("2007", "current", "{\"state\":\"passive\",\"groups\":[]}");
        Until(() => state.state == State.Passive);
        Assert.Null(state.winner);
        Assert.Equal((Vector3.zero, Vector3.zero, false), (players[0].transform.position, players[0].Body.velocity, players[0].playerState.Finished));
        Assert.Equal((0, 0), (players[0].playerState.Participants, players[1].playerState.Participants));
        // Progress sent after passive is ignored even though the game was started earlier.
        controller.SendMessage("OnMessage", "{\"progress\":[{\"x\":1,\"y\":0}]}");
        Assert.Equal(Vector3.zero, players[0].Body.velocity);
    }

    [Fact]
    public void StyleColoursThePlayersAndAMissingColourKeepsTheirs()
    {
        var main = Jig("2008", "[{\"id\":\"roll-a-ball1-group-1-color\",\"current\":{\"value\":\"#FF0000\"}}]");
        // Group 1's colour goes to player 0; player 1 has no colour item and keeps its white
        // material.
        Assert.Equal(new Color(1, 0, 0), players[0].Renderer.material.color);
        Assert.Equal(Color.white, players[1].Renderer.material.color);

        // This style names only group 2: player 0 is expected to keep red rather than revert, and
        // the short form #00F parses to blue.
        server.Post("/shows/2008/sync/style/displayStyle", "{\"logo\":{\"active\":false,\"url\":\"\"},\"flattenItems\":[{\"id\":\"roll-a-ball1-group-2-color\",\"current\":{\"value\":\"#00F\"}}]}");
        Until(() => main.StyleSettings.Value.styleItems[0].id.EndsWith("2-color"));
        Assert.Equal(new Color(1, 0, 0), players[0].Renderer.material.color);
        Assert.Equal(new Color(0, 0, 1), players[1].Renderer.material.color);
    }

    [Fact]
    public void PageSyncAndMessagesDriveTheJigAndMalformedEntriesKeepTheirPlace()
    {
        Jig("2001");
        // OnSync takes current, settings and colors in one payload, and SendMessage runs the
        // handler synchronously, so no wait is needed before asserting.
        controller.SendMessage("OnSync", "{\"current\":{\"state\":\"rolling\",\"groups\":[{\"participants\":1},{\"participants\":2}]}," +
            "\"settings\":{\"power\":3,\"laps\":1,\"groupNames\":[\"A\",\"B\"]},\"colors\":[\"bad\",\"#00FF00\"]}");
        controller.OnGameStarted();
        // The bad colour leaves a null slot and a white player 0, and the bad progress entry
        // leaves player 0 still; the valid entries after them still go to player 1, so each entry
        // keeps its index.
        controller.SendMessage("OnMessage", "{\"progress\":[\"bad\",{\"x\":0,\"y\":1}]}");

        Assert.Equal((State.Rolling, 3f, "B"), (state.state, settings.power, players[1].playerState.PlayerName));
        Assert.Equal(2, players[1].playerState.Participants);
        Assert.Equal((Color.white, new Color(0, 1, 0)), (players[0].Renderer.material.color, players[1].Renderer.material.color));
        Assert.Null(settings.colors[0]);
        // Power 3 times y = 1 gives player 1 the velocity (0,0,3).
        Assert.Equal((Vector3.zero, new Vector3(0, 0, 3)), (players[0].Body.velocity, players[1].Body.velocity));
    }

    [Fact]
    public void FirstFinisherWinsAndEveryFinishReachesTheServer()
    {
        Jig("2002");
        players[0].playerState.PlayerName = "Red";
        players[1].playerState.PlayerName = "Blue";
        players[1].playerState.Participants = 7;
        // One frame lets the texts refresh from the states set above.
        Frames(1);
        Assert.Equal(("Red", "7"), (teamName.text, participants.text));

        // Player 1 finishes first and wins; player 0's later finish does not replace the winner,
        // but both finishes are expected at the server as group-finished with the group's index.
        controller.OnPlayerFinished(players[1].playerState);
        controller.OnPlayerFinished(players[0].playerState);
        players[0].transform.position = new Vector3(4, 1, 4);
        Frames(1);

        Assert.Same(players[1].playerState, state.winner);
        Assert.Equal("Blue", teamName.text);
        Assert.Equal(new Vector3(4, 3, 4), label.transform.position);
        Until(() => server.Output.Contains("action 2002 {\"module\":\"roll-a-ball1\",\"event\":\"group-finished\",\"data\":{\"group\":0}}"));
        Assert.Contains("action 2002 {\"module\":\"roll-a-ball1\",\"event\":\"group-finished\",\"data\":{\"group\":1}}", server.Output);
    }

    [Fact]
    public void JigHelperMakesAScriptableObjectPerSyncAndDisposesItsSubscriptions()
    {
        ConnectTo("2003");
        var helper = new JigHelper("quiz2");
        var target = ScriptableObject.CreateInstance<PlayerState>();
        var inputs = new List<PlayerState>();
        // Each sync is expected to arrive as a new PlayerState, and target is expected to end up
        // with the latest values while staying a separate object.
        helper.CreateSOSubscriber("player", ref target).SubscribeChanges((input, current) => inputs.Add(input));

        server.Post("/shows/2003/sync/quiz2/player", "{\"PlayerName\":\"Ann\",\"Participants\":3}");
        server.Post("/shows/2003/sync/quiz2/player", "{\"PlayerName\":\"Bob\",\"Participants\":3}");
        Until(() => inputs.Count == 2);
        Assert.Equal(("Ann", "Bob", "Bob"), (inputs[0].PlayerName, inputs[1].PlayerName, target.PlayerName));
        Assert.NotSame(inputs[0], inputs[1]);
        Assert.NotSame(target, inputs[1]);

        helper.Dispose();
        server.Post("/shows/2003/sync/quiz2/player", "{\"PlayerName\":\"Cid\"}");
        // The Cid sync is still logged after Dispose, which proves it arrived; the count staying
        // at 2 shows the subscription is gone.
        Until(() => Output.Contains("Cid"));
        Assert.Equal(2, inputs.Count);
    }
}
