using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The messaging server stand-in, started once on a free port for all tests.</summary>
public sealed class MessagingServer : IDisposable
{
    public static readonly string Root = FindRoot();
    readonly Process process;
    readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
    public readonly string BaseUrl;

    public MessagingServer()
    {
        var start = new ProcessStartInfo("node", "stubs/messaging-server/server.js --port 0 --show 1234 2001 2002 2003 2004 2005 2006 2007 2008")
        {
            WorkingDirectory = Root,
            RedirectStandardOutput = true
        };
        process = Process.Start(start);
        process.OutputDataReceived += (sender, e) => { if (e.Data != null) lines.Enqueue(e.Data); };
        process.BeginOutputReadLine();
        SpinWait.SpinUntil(() => !lines.IsEmpty, 10000);
        BaseUrl = lines.First().Split(' ').Last();
    }

    public string Output => string.Join("\n", lines);

    public void Post(string path, string json)
    {
        using var client = new HttpClient();
        client.PostAsync(BaseUrl + path, new StringContent(json, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
    }

    public void Dispose() => process.Kill(true);

    static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "Display.sln"))) dir = dir.Parent;
        return dir.FullName;
    }
}

[CollectionDefinition("display")]
public class DisplayCollection : ICollectionFixture<MessagingServer> { }

/// <summary>Forgets the RenmerelWebSocket asset of the last test, as a new run of the player would.</summary>
class WebSocketAsset : SOSingleton<RenmerelWebSocket>
{
    public static void Forget() => _instance = null;
}

/// <summary>Each test starts on an empty engine, with the console captured.</summary>
[Collection("display")]
public abstract class EngineTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    protected readonly MessagingServer server;

    protected EngineTest(MessagingServer server)
    {
        this.server = server;
        Engine.Reset();
        WebSocketAsset.Forget();
        Console.SetOut(TextWriter.Synchronized(output));
    }

    protected string Output => output.ToString();

    /// <summary>How often the text stands in the output.</summary>
    protected int Count(string text) => Output.Split(text).Length - 1;

    /// <summary>Runs frames of the given seconds until the condition holds.</summary>
    protected void Until(Func<bool> condition, float seconds = 1f / 60)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 10, "timed out; output:\n" + Output);
            Engine.Frame(seconds);
            Thread.Sleep(2);
        }
    }

    /// <summary>The main scene of the start, connected to a show and logged in.</summary>
    protected MainScene ConnectTo(string code)
    {
        var scene = MainScene.Build(server.BaseUrl);
        Frames(1);
        scene.Command("code " + code);
        scene.Command("connect");
        Until(() => Output.Contains("\"mixer.display-jigs.message\",\"event\":\"req\""));
        return scene;
    }

    protected void Frames(int count, float seconds = 1f / 60)
    {
        for (int i = 0; i < count; i++) Engine.Frame(seconds);
    }

    public virtual void Dispose()
    {
        RenmerelWebSocket.Instance?.Disconnect();
        Engine.Reset();
        Console.SetOut(console);
    }
}
