// The start: builds the main scene as Unity's scene and assets would, runs about 60 frames a second
// and reads the typed commands.  dotnet run --project example -- BASE_URL
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityAtoms;
using UnityAtoms.Renmerel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the scene's assets and key objects; Build fills every field once, and Command reads them
/// to act on typed lines.
/// </summary>
public class MainScene
{
    public RenmerelWebSocket WebSocket;
    public ShowSettingsVariable ShowSettings;
    public BoolVariable IsShowLive, JoinGuideVisible, FpsVisible;
    public IntVariable Quality;
    public Vector2Variable Resolution;
    public StyleSettingsVariable StyleSettings;
    public LogoVariable Logo;
    public JigDirectory Jigs;
    public RenmerelController Controller;
    public LoginScreenController Login;
    public TMP_InputField CodeInput;
    public TextMeshProUGUI ErrorText, JoinText, VersionText;
    public GameObject LoginScreen, LoadingScreen, JoinCanvas, DesignOverlay, Fps;
    public Image LogoImage;

    /// <summary>
    /// Builds under an inactive root, so that every serialized field is set before Awake, then
    /// activates it.
    /// </summary>
    public static MainScene Build(string messagingBaseUrl)
    {
        var s = new MainScene();
        var connected = ScriptableObject.CreateInstance<VoidEvent>();
        var connectionError = ScriptableObject.CreateInstance<WebSocketErrorEvent>();
        // The websocket asset gets its connected and error events through Serialize, by field
        // name, before anything can raise them. It is then added to Resources, which Engine.Reset
        // clears.
        s.WebSocket = Serialize(ScriptableObject.CreateInstance<RenmerelWebSocket>(), "ConnectedEvent", connected, "ConnectionErrorEvent", connectionError);
        Resources.Add(s.WebSocket);

        // The default engine settings seed the FPS, quality and resolution variables below.
        var engine = new EngineSettings();
        // Nothing is registered on any variable's Changed event until the end of Build, so these
        // first values reach no handler that Build adds.
        s.ShowSettings = Variable<ShowSettingsVariable, ShowSettings>(new ShowSettings { messagingBaseUrl = messagingBaseUrl });
        s.IsShowLive = Variable<BoolVariable, bool>(true);
        s.JoinGuideVisible = Variable<BoolVariable, bool>(false);
        s.FpsVisible = Variable<BoolVariable, bool>(engine.showFps);
        s.Quality = Variable<IntVariable, int>(engine.quality);
        s.Resolution = Variable<Vector2Variable, Vector2>(engine.resolution);
        s.StyleSettings = Variable<StyleSettingsVariable, StyleSettings>(new StyleSettings());
        s.Logo = Variable<LogoVariable, Logo>(new Logo { url = "" });
        s.Jigs = ScriptableObject.CreateInstance<JigDirectory>();
        // The jig directory lists one jig, roll-a-ball, with the single scene RollABall. The mixer
        // receives it below.
        s.Jigs.items = new[] { new JigScene { id = "roll-a-ball", scenes = new[] { "RollABall" } } };

        // The root stays inactive while everything below is parented to it through Add and Empty.
        // All of them therefore wait with it until the root is activated at the end.
        var root = new GameObject("Main");
        root.SetActive(false);
        var canvas = root.transform;
        s.Controller = Add<RenmerelController>("Renmerel", canvas, "showSettings", s.ShowSettings);
        // Audio starts with an empty sound list.
        Add<AudioManager>("Audio", canvas, "Sounds", new Sound[0]);

        s.LoginScreen = Empty("Login screen", canvas);
        s.CodeInput = Add<TMP_InputField>("Code input", s.LoginScreen.transform);
        s.CodeInput.gameObject.AddComponent<Outline>();
        // The updater reads the same show settings asset that the controller and the join object
        // hold. All three therefore see a code once it is set.
        var updater = Serialize(s.CodeInput.gameObject.AddComponent<ShowSettingsUpdater>(), "showSettings", s.ShowSettings);
        // The listener drops the edited text, because SetShowCode takes no argument. The "code"
        // command raises this event by hand.
        s.CodeInput.onEndEdit.AddListener(text => updater.SetShowCode());
        s.ErrorText = Add<TextMeshProUGUI>("Error text", s.LoginScreen.transform);
        s.Login = Serialize(s.LoginScreen.AddComponent<LoginScreenController>(), "codeInput", s.CodeInput, "errorText", s.ErrorText);
        // The connection error path runs from the websocket asset's connectionError event to this
        // listener, which registers on it once it is enabled. Its Response then calls the login
        // screen's OnConnectionError.
        var errorListener = Serialize(s.LoginScreen.AddComponent<WebSocketErrorListener>(), "Event", connectionError);
        errorListener.Response.AddListener(s.Login.OnConnectionError);

        s.LoadingScreen = Empty("Loading screen", canvas);
        // The loading screen starts hidden. The mixer receives both the login screen and the
        // loading screen.
        s.LoadingScreen.SetActive(false);
        var join = Add<JoinController>("Join", canvas, "showSettings", s.ShowSettings);
        s.JoinCanvas = Empty("Join canvas", join.transform);
        s.JoinText = Add<TextMeshProUGUI>("Join text", s.JoinCanvas.transform);
        s.JoinText.text = "Go to <URL> and enter the code <CODE>";
        Serialize(join, "joinText", s.JoinText);
        var designMode = Add<DesignModeController>("Design mode", canvas);
        s.DesignOverlay = Empty("Design overlay", designMode.transform);
        Add<ShowController>("Show", canvas, "isShowLive", s.IsShowLive, "joinGuideVisible", s.JoinGuideVisible,
            "fpsVisible", s.FpsVisible, "quality", s.Quality, "resolution", s.Resolution);
        var settings = Add<SettingsController>("Settings", canvas, "fpsVisible", s.FpsVisible, "quality", s.Quality, "resolution", s.Resolution);
        s.Fps = Empty("FPS", settings.transform);
        // The frame counter writes into a UI Text that is added to the same FPS object.
        Serialize(s.Fps.AddComponent<bl_FramesPerSeconds>(), "FPSText", s.Fps.AddComponent<Text>());
        Serialize(settings, "fps", s.Fps);
        Add<StyleManager>("Style", canvas, "styleSettings", s.StyleSettings, "logo", s.Logo);
        s.LogoImage = Add<Image>("Logo", canvas);
        var logoSetter = s.LogoImage.gameObject.AddComponent<LogoSetter>();
        // When Logo.Changed is raised, this listener's Response passes the new logo to the setter
        // on the same image object.
        Serialize(s.LogoImage.gameObject.AddComponent<LogoListener>(), "Event", s.Logo.Changed).Response.AddListener(logoSetter.OnLogoChanged);
        var mixer = Add<MixerController>("Mixer", canvas, "loginScreen", s.LoginScreen, "loadingScreen", s.LoadingScreen, "jigDirectory", s.Jigs);
        s.VersionText = Add<TextMeshProUGUI>("Version", canvas);
        s.VersionText.gameObject.AddComponent<VersionTextSetter>();

        // A successful connection reaches the join controller first and then the mixer.
        connected.Register(v =>
        {
            join.OnConnected();
            mixer.OnConnected();
        });
        // The live flag and the settings variables call the controllers directly through Register,
        // without any listener components.
        s.IsShowLive.Changed.Register(designMode.OnLiveChanged);
        s.JoinGuideVisible.Changed.Register(join.OnJoinGuideVisibleChanged);
        s.FpsVisible.Changed.Register(settings.OnFpsVisibleChanged);
        s.Quality.Changed.Register(settings.OnQualityChanged);
        s.Resolution.Changed.Register(settings.OnResolutionChanged);
        // Activating the root lets the components' enable-time code run with every serialized
        // field already set. Their Start methods run in the next Engine.Frame.
        root.SetActive(true);
        return s;
    }

    /// <summary>One typed command; false when it quits.</summary>
    public bool Command(string line)
    {
        // The limit of 2 keeps the rest of the line as one argument: "code AB 12" gives "code" and
        // "AB 12". An empty line gives one empty word, which falls to the default case and prints
        // the help.
        string[] words = line.Trim().Split(' ', 2);
        switch (words[0])
        {
            case "code":
                // This sets the field and raises its end-of-edit event, which is what finishing
                // typing would do. "code" with no argument sets empty text.
                CodeInput.text = words.Length > 1 ? words[1] : "";
                CodeInput.onEndEdit.Invoke(CodeInput.text);
                break;
            case "connect":
                Controller.ConnectMessaging();
                break;
            case "clear":
                Login.ClearError();
                break;
            case "pause":
                // As with Unity's SendMessage, this calls PauseGame by name on the components of
                // the controller's object.
                Controller.gameObject.SendMessage("PauseGame");
                break;
            case "resume":
                Controller.gameObject.SendMessage("ResumeGame");
                break;
            case "quit":
                // Returning false tells Main to quit.
                return false;
            default:
                Console.WriteLine("Commands: code TEXT, connect, clear, pause, resume, quit");
                break;
        }
        return true;
    }

    /// <summary>Sets serialized fields (name, value, ...), private ones too, as a scene file does.</summary>
    public static T Serialize<T>(T target, params object[] fields)
    {
        // The fields alternate between a name and a value, so the loop moves two entries per step.
        for (int i = 0; i < fields.Length; i += 2)
        {
            var type = target.GetType();
            FieldInfo field = null;
            // The loop walks up the base types because GetField with NonPublic does not return
            // private fields that a base class declares.
            while (field == null && type != null)
            {
                field = type.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                type = type.BaseType;
            }
            // A name that no type in the chain declares leaves field null, and this line throws.
            field.SetValue(target, fields[i + 1]);
        }
        return target;
    }

    /// <summary>A new object under the parent with the component and its serialized fields.</summary>
    public static T Add<T>(string name, Transform parent, params object[] fields) where T : Component =>
        Serialize(Empty(name, parent).AddComponent<T>(), fields);

    static GameObject Empty(string name, Transform parent)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        return gameObject;
    }

    static V Variable<V, T>(T value) where V : ScriptableObject
    {
        var variable = ScriptableObject.CreateInstance<V>();
        // The reflection is needed because V is only known to be a ScriptableObject. The public
        // Value property is found on the atom variable base class, and its setter does the
        // equality check and raises Changed.
        typeof(V).GetProperty("Value").SetValue(variable, value);
        return variable;
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // The first command-line argument is the messaging base URL. Without one, the default from
        // ShowSettings is used.
        var scene = MainScene.Build(args.FirstOrDefault() ?? new ShowSettings().messagingBaseUrl);
        var commands = new ConcurrentQueue<string>();
        // Console.ReadLine blocks, so a background thread reads the lines and queues them for the
        // frame loop. End of input queues "quit", so closing the input ends the program.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Enqueue(line);
            commands.Enqueue("quit");
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        var last = TimeSpan.Zero;
        for (long frame = 1; ; frame++)
        {
            var now = clock.Elapsed;
            // Each frame gets the real time since the previous frame. The first frame measures
            // from the moment the clock started.
            Engine.Frame((float)(now - last).TotalSeconds);
            last = now;
            // All queued commands run on the main thread after the frame, in the order they were
            // typed.
            while (commands.TryDequeue(out var command))
            {
                if (!scene.Command(command))
                {
                    // Quitting runs OnApplicationQuit and drops any commands still queued.
                    Engine.Quit();
                    return;
                }
            }
            // Frames are paced against an absolute schedule, so late frames do not shift later
            // ones. For frame 3 the target is 3000/60 = 50 ms, so at 42 ms elapsed the loop sleeps
            // 8 ms, and when it is already past 50 it does not sleep.
            long wait = frame * 1000 / 60 - clock.ElapsedMilliseconds;
            if (wait > 0) Thread.Sleep((int)wait);
        }
    }
}
