/*
 * Drives the scene's link to the show messaging server end to end: building the scene, entering a
 * show code, logging in, receiving and sending module messages, recovering from a dropped
 * connection and handling page commands. Each test builds the scene through MainScene.Build or
 * ConnectTo against the shared MessagingServer, steers it with text commands such as "code" and
 * "connect", and waits with Until on printed output, server output or the scene's own fields.
 * Serve and Attempt add a one-request HTTP server and a repeatable login attempt for the error
 * cases.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ConnectionTests : EngineTest
{
    public ConnectionTests(MessagingServer server) : base(server) { }

    [Fact]
    public void StartAppliesTheStoredSettingsAndTheMessagingHost()
    {
        // Set to values other than the expected ones, so level 2 and 1920x1080 below can only come
        // from what the scene applies when it starts.
        QualitySettings.SetQualityLevel(5);
        Screen.SetResolution(640, 480, false);
        // Read while the scene is built; cleared in finally so no later test sees it even if Build
        // throws.
        Environment.SetEnvironmentVariable("MESSAGING_HOST", "127.0.0.1:4000");
        MainScene scene;
        try { scene = MainScene.Build(server.BaseUrl); }
        finally { Environment.SetEnvironmentVariable("MESSAGING_HOST", null); }
        Frames(1);

        // A host given as host:port is expected to become an https base URL.
        Assert.Equal("https://127.0.0.1:4000", scene.ShowSettings.Value.messagingBaseUrl);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal((1920, 1080), (Screen.width, Screen.height));
        Assert.False(scene.Fps.activeSelf);
        Assert.Equal(Application.version, scene.VersionText.text);
        Assert.Contains("RenmerelController started", Output);
    }

    [Fact]
    public void TypedCodeReplacesTheSettingsKeepingHashAndBaseUrl()
    {
        var scene = MainScene.Build(server.BaseUrl);
        scene.ShowSettings.Value = new ShowSettings { messagingBaseUrl = "http://base", showCode = "42", hash = "h", goUrl = "go.other" };
        Frames(1);
        Assert.Equal("42", scene.CodeInput.text);

        // Typing a code is expected to replace the settings with fresh defaults, keeping only hash
        // and messagingBaseUrl from the old ones.
        scene.Command("code 1234");

        var settings = scene.ShowSettings.Value;
        Assert.Equal(("1234", "h", "http://base"), (settings.showCode, settings.hash, settings.messagingBaseUrl));
        Assert.Equal(new ShowSettings().goUrl, settings.goUrl);
    }

    [Fact]
    public void ConnectLogsInShowsTheJoinTextAndRequestsEverySync()
    {
        var scene = ConnectTo("1234");

        Assert.True(scene.WebSocket.IsConnected);
        Assert.Equal("Go to go.showhost.example and enter the code 1234", scene.JoinText.text);
        Assert.True(scene.JoinCanvas.activeInHierarchy);
        Assert.False(scene.LoginScreen.activeSelf);
        Assert.True(scene.LoadingScreen.activeSelf);
        // The display login must come after the forced relogin line and before each of the three
        // sync requests.
        int loggedIn = Output.IndexOf("\"type\":\"display\"}");
        Assert.True(Output.IndexOf("Sending forced (re)login") < loggedIn);
        foreach (var module in new[] { "show.state-mode", "style.displayStyle", "mixer.display-jigs" })
            Assert.True(Output.IndexOf($"{{\"module\":\"{module}.message\",\"event\":\"req\"") > loggedIn, module);
    }

    /// <summary>A show server of its own that answers every lookup with the status and body.</summary>
    static HttpListener Serve(int status, string body, out string baseUrl)
    {
        // Binding port 0 lets the system pick a free port; it is released again so HttpListener
        // can take it.
        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        baseUrl = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port;
        port.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add(baseUrl + "/");
        listener.Start();
        // Only one BeginGetContext is made, so only the first request gets the given status and
        // body.
        listener.BeginGetContext(result =>
        {
            var response = listener.EndGetContext(result).Response;
            response.StatusCode = status;
            response.Close(Encoding.UTF8.GetBytes(body), false);
        }, null);
        return listener;
    }

    string Attempt(MainScene scene, string baseUrl, string code)
    {
        // Clearing first empties the error text, so Until waits for this attempt's error, not the
        // previous one.
        scene.Command("clear");
        scene.ShowSettings.Value.messagingBaseUrl = baseUrl;
        scene.Command("code " + code);
        scene.Command("connect");
        Until(() => scene.ErrorText.text != "");
        return scene.ErrorText.text;
    }

    [Fact]
    public void LoginScreenShowsEachConnectionError()
    {
        var scene = MainScene.Build(server.BaseUrl);
        var outline = scene.CodeInput.GetComponent<UnityEngine.UI.Outline>();
        Frames(1);

        // The outline on the code field is expected only for the no-active-show error, and clear
        // removes it.
        Assert.StartsWith("There is no active show", Attempt(scene, server.BaseUrl, "9999"));
        Assert.True(outline.enabled);
        scene.Command("clear");
        Assert.Equal("", scene.ErrorText.text);
        Assert.False(outline.enabled);

        Assert.StartsWith("Connection failed", Attempt(scene, "http://127.0.0.1:1", "1234"));
        Assert.False(outline.enabled);
        using (Serve(500, "{\"hash\":\"h\"}", out var failing))
            Assert.StartsWith("Unknown error", Attempt(scene, failing, "1234"));
        using (Serve(200, "{\"code\":\"1234\"}", out var noHash))
            Assert.StartsWith("Unknown error", Attempt(scene, noHash, "1234"));
        // Asserting on a string puts "connected" in the failure message.
        Assert.Null(scene.WebSocket.IsConnected ? "connected" : null);
    }

    [Fact]
    public void MessagesAreDispatchedCachedSentAndDisposed()
    {
        ConnectTo("2001");
        var helper = new RenmerelMessageHelper("quiz");
        var questions = new List<string>();
        helper.SubscribeMessage<JObject>("question", question => questions.Add((string)question["text"]));
        server.Post("/shows/2001/sync/quiz/board", "{\"round\":1}");
        server.Post("/shows/2001/message", "{\"event\":\"question\",\"data\":{\"text\":\"no module\"}}");
        server.Post("/shows/2001/message", "{\"module\":\"quiz\",\"event\":\"other\",\"data\":{\"text\":\"other event\"}}");
        server.Post("/shows/2001/message", "{\"module\":\"quiz\",\"event\":\"question\",\"data\":{\"text\":\"Q1\"}}");
        Until(() => questions.Count > 0);
        var board = new RenmerelMessageSubscriber<JObject>("quiz", "board");
        var rounds = new List<int>();
        board.SubscribeChanges(b => rounds.Add((int)b["round"]));

        Until(() => rounds.Count > 0);
        Assert.Equal(new[] { "Q1" }, questions);
        // The message without a module is rejected and the other event ignored, so only Q1
        // arrives.
        Assert.Contains("Invalid message format", Output);
        var late = new List<int>();
        // A late subscriber gets the cached board value at once, with no wait.
        board.SubscribeChanges(b => late.Add((int)b["round"]));
        Assert.Equal(new[] { 1 }, late);

        helper.SendAction("answer", new { choice = 2 });
        Until(() => server.Output.Contains("action 2001 {\"module\":\"quiz\",\"event\":\"answer\",\"data\":{\"choice\":2}}"));

        helper.Dispose();
        board.Dispose();
        server.Post("/shows/2001/sync/quiz/board", "{\"round\":2}");
        server.Post("/shows/2001/message", "{\"module\":\"quiz\",\"event\":\"question\",\"data\":{\"text\":\"Q2\"}}");
        // Waiting for Q2 in the output shows the message arrived; the disposed subscribers got
        // nothing from it.
        Until(() => Output.Contains("Q2"));
        Assert.Equal(new[] { "Q1" }, questions);
        Assert.Equal(new[] { 1 }, rounds);
    }

    [Fact]
    public void AfterADropItReconnectsLogsInAgainAndHandlesEachMessageOnce()
    {
        ConnectTo("2007");
        var pings = new List<int>();
        new RenmerelMessageHelper("quiz").SubscribeMessage<JObject>("ping", ping => pings.Add((int)ping["n"]));

        server.Post("/shows/2007/drop", "{}");
        // Waits for the reconnect and a second display login; the pings then show each message
        // handled once, not once per connection.
        Until(() => Output.Contains("Reconnected") && Count("\"type\":\"display\"}") > 1);
        server.Post("/shows/2007/message", "{\"module\":\"quiz\",\"event\":\"ping\",\"data\":{\"n\":1}}");
        server.Post("/shows/2007/message", "{\"module\":\"quiz\",\"event\":\"ping\",\"data\":{\"n\":2}}");
        Until(() => pings.Contains(2));
        Assert.Equal(new[] { 1, 2 }, pings);
    }

    [Fact]
    public void PageMessagesPauseAndResumeOnceAndQuitDisconnects()
    {
        var scene = ConnectTo("2002");
        Time.timeScale = 0.5f;

        // Resume without a pause leaves 0.5; two pauses need only one resume, which sets the scale
        // to 1 rather than back to 0.5.
        scene.Command("resume");
        Assert.Equal(0.5f, Time.timeScale);
        scene.Command("pause");
        scene.Command("pause");
        Assert.Equal(0, Time.timeScale);
        scene.Command("resume");
        Assert.Equal(1, Time.timeScale);

        Engine.Quit();
        Until(() => !scene.WebSocket.IsConnected);
    }
}
