/*
 * Carries JSON messages between the app and a socket.io server. RenmerelWebSocket owns the socket,
 * logs in as a display, and routes each incoming "message" event to handlers keyed by
 * "module:event", each with an integer subscription id. RenmerelMessageHelper records the ids it
 * registers for one module so that Dispose can remove them all. RenmerelMessageSubscriber builds
 * on the helper to keep one object in step: after each login it sends a "req" message and then
 * listens for "sync" messages. Connect must run before anything is sent, but handlers can be added
 * before connecting because they live in the web socket's tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class RenmerelMessageHelper {
    private string module;
    private List<int> connSubs;
    /// <summary>
    /// Sync subscription ids by object name. The event key is rebuilt from the name as
    /// module.objName.message with event sync, both when subscribing and in Dispose.
    /// </summary>
    private Dictionary<string, List<int>> syncSubs;
    /// <summary>
    /// Plain message subscription ids by event name, registered under module:eventName.
    /// </summary>
    private Dictionary<string, List<int>> messageSubs;

    public bool IsConnected {
        get {
            return SOSingleton<RenmerelWebSocket>.Instance.IsConnected;
        }
    }

    public RenmerelMessageHelper(string module) {
        this.module = module;
        this.connSubs = new List<int>();
        this.syncSubs = new Dictionary<string, List<int>>();
        this.messageSubs = new Dictionary<string, List<int>>();
    }

    public void SubscribeSyncMessage<T>(string objName, Action<T> messageHandler) {
        // For module "style" and objName "displayStyle", this listens on
        // style.displayStyle.message:sync.
        string eventName = module + "." + objName + ".message";
        int sid = SOSingleton<RenmerelWebSocket>.Instance.SubscribeMessage<T>(eventName, "sync", messageHandler);

        if (!syncSubs.ContainsKey(objName)) {
            syncSubs.Add(objName, new List<int>());
        }

        syncSubs[objName].Add(sid);
    }

    /// <summary>
    /// Same as SubscribeSyncMessage, but the handler gets the raw text of the data field and does
    /// its own parsing.
    /// </summary>
    public void SubscribeRawSyncMessage(string objName, Action<string> messageHandler) {
        string eventName = module + "." + objName + ".message";
        int sid = SOSingleton<RenmerelWebSocket>.Instance.SubscribeRawMessage(eventName, "sync", messageHandler);

        if (!syncSubs.ContainsKey(objName)) {
            syncSubs.Add(objName, new List<int>());
        }

        syncSubs[objName].Add(sid);
    }

    public void SubscribeMessage<T>(string eventName, Action<T> messageHandler) {
        int sid = SOSingleton<RenmerelWebSocket>.Instance.SubscribeMessage<T>(module, eventName, messageHandler);

        if (!messageSubs.ContainsKey(eventName)) {
            messageSubs.Add(eventName, new List<int>());
        }

        messageSubs[eventName].Add(sid);
    }

    public void SubscribeConnect(Action connectHandler) {
        int sid = SOSingleton<RenmerelWebSocket>.Instance.SubscribeConnect(connectHandler);
        this.connSubs.Add(sid);
    }

    /// <summary>
    /// Sends module.objName.message with event req and null data on the socket's message event,
    /// which is the same module name the sync subscriptions listen on.
    /// </summary>
    public void SendSyncRequest(string objName) {
        SOSingleton<RenmerelWebSocket>.Instance.SendMessage<Message>("message", new Message {
            module = module + "." + objName + ".message",
            eventName = "req",
            data = null
        });
    }

    /// <summary>
    /// The generic overload serializes data with its static type T. The other two pass data as
    /// object or send null.
    /// </summary>
    public void SendAction<T>(string actionName, T data) {
        SOSingleton<RenmerelWebSocket>.Instance.SendMessage<Message<T>>("message", new Message<T> {
            module = module,
            eventName = actionName,
            data = data
        });
    }

    public void SendAction(string actionName, object data) {
        SOSingleton<RenmerelWebSocket>.Instance.SendMessage<Message>("message", new Message {
            module = module,
            eventName = actionName,
            data = data
        });
    }

    public void SendAction(string actionName) {
        SOSingleton<RenmerelWebSocket>.Instance.SendMessage<Message>("message", new Message {
            module = module,
            eventName = actionName,
            data = null
        });
    }

    /// <summary>
    /// Builds the same wire message as SendAction&lt;T&gt;.
    /// </summary>
    public void SendMessage<T>(string eventName, T data) {
        SOSingleton<RenmerelWebSocket>.Instance.SendMessage<Message<T>>("message", new Message<T> {
            module = module,
            eventName = eventName,
            data = data
        });
    }

    /// <summary>
    /// Each id is removed using the same keys it was registered under. The local lists are not
    /// cleared, so a second Dispose only repeats removals that find nothing.
    /// </summary>
    public void Dispose() {
        foreach (int sid in this.connSubs) {
            SOSingleton<RenmerelWebSocket>.Instance.UnSubscribeConnect(sid);
        }
        foreach (KeyValuePair<string,List<int>> kvp in this.syncSubs) {
            foreach (int sid in kvp.Value) {
                SOSingleton<RenmerelWebSocket>.Instance.UnSubscribeMessage(module + "." + kvp.Key + ".message" , "sync", sid);
            }
        }

        foreach (KeyValuePair<string,List<int>> kvp in this.messageSubs) {
            foreach (int sid in kvp.Value) {
                SOSingleton<RenmerelWebSocket>.Instance.UnSubscribeMessage(module, kvp.Key, sid);
            }
        }
    }
}

public interface IRenmerelMessageSubscriber {
    void Dispose();
}

/// <summary>
/// Keeps one object in step with a server-side value. TInput is the parsed message passed to
/// callbacks, and TTarget is the object that autoSave fills in place from the same JSON.
/// </summary>
public class RenmerelMessageSubscriber<TInput, TTarget>: IRenmerelMessageSubscriber {
    protected string module;
    protected string objName;
    protected TTarget currentTarget;
    protected bool autoSave;
    /// <summary>
    /// Raw JSON of the newest sync message, replayed to handlers that subscribe after it arrived.
    /// </summary>
    protected string lastMessage;
    protected RenmerelMessageHelper messageHelper;
    protected Dictionary<int, Action<TInput, TTarget>> changeListeners;
    protected Dictionary<int, Action<TInput>> singleChangeListeners;
    protected int subscriberId = 1;

    /// <summary>
    /// True once any sync message has been received for this object.
    /// </summary>
    public bool IsSynced { get; private set; }

    public RenmerelMessageSubscriber(string module, string objName) {
        this.module = module;
        this.objName = objName;
        this.autoSave = false;
        this.Initialize();
    }

    /// <summary>
    /// The ref only copies the target at construction, and later reassignment of the caller's
    /// variable is not seen. Updates reach the caller only through a reference-type object that is
    /// populated in place.
    /// </summary>
    public RenmerelMessageSubscriber(string module, string objName, ref TTarget target, bool autoSave = true) {
        this.module = module;
        this.objName = objName;
        this.currentTarget = target;
        this.autoSave = autoSave;
        this.Initialize();
    }

    public void SubscribeChanges(Action<TInput, TTarget> cb) {
        // ParseInput runs once per handler, so each callback gets its own TInput instance.
        Action<string> msgHandler = (string message) => {
            TInput data = ParseInput(message);

            cb.Invoke(data, currentTarget);        

            // The callback runs before the target is populated, so at that point currentTarget
            // still holds the previous state.
            if (autoSave) {
                JsonConvert.PopulateObject(message, this.currentTarget);
            }
        };
        messageHelper.SubscribeRawSyncMessage(objName, msgHandler);

        // A handler added after the first sync gets the last value immediately instead of waiting
        // for the next message.
        if (IsSynced) {
            msgHandler(lastMessage);
        }
    }

    /// <summary>
    /// Same as the two-argument overload, but the callback sees only the parsed input.
    /// </summary>
    public void SubscribeChanges(Action<TInput> cb) {
        Action<string> msgHandler = (string message) => {
            TInput data = ParseInput(message);

            cb.Invoke(data);        

            if (autoSave) {
                JsonConvert.PopulateObject(message, this.currentTarget);
            }
        };
        messageHelper.SubscribeRawSyncMessage(objName, msgHandler);

        if (IsSynced) {
            msgHandler(lastMessage);
        }
    }

    public void Dispose() {
        messageHelper.Dispose();
    }

    /// <summary>
    /// Runs at construction if the socket is already connected, and again after every login, asking
    /// for the current value.
    /// </summary>
    protected void OnConnect() {
        messageHelper.SendSyncRequest(objName);
    }

    protected void OnSync(string message) {
        IsSynced = true;
        lastMessage = message;
    }

    /// <summary>
    /// The helper created here owns all of this subscriber's ids, so Dispose removes the OnSync,
    /// connect and change handlers together.
    /// </summary>
    private void Initialize() {
        this.changeListeners = new Dictionary<int, Action<TInput, TTarget>>();
        this.singleChangeListeners = new Dictionary<int, Action<TInput>>();
        this.messageHelper = new RenmerelMessageHelper(this.module);
        if (this.messageHelper.IsConnected) {
            OnConnect();
        }
        this.messageHelper.SubscribeRawSyncMessage(objName, OnSync);
        this.messageHelper.SubscribeConnect(OnConnect);
    }

    /// <summary>
    /// Virtual so that subclasses can build TInput differently from the same JSON text.
    /// </summary>
    protected virtual TInput ParseInput(string data) {
        return JsonConvert.DeserializeObject<TInput>(data);
    }
}

/// <summary>
/// Shorthand for when the parsed input and the saved target have the same type.
/// </summary>
public class RenmerelMessageSubscriber<T>: RenmerelMessageSubscriber<T,T> {
    public RenmerelMessageSubscriber(string module, string objName) : base(module, objName) { }
    public RenmerelMessageSubscriber(string module, string objName, ref T target, bool autoSave = true) : base(module, objName, ref target, autoSave) { }
}

public class RenmerelSOMessageSubscriber<TInput, TTarget>: RenmerelMessageSubscriber<TInput, TTarget> where TInput: ScriptableObject {
    public RenmerelSOMessageSubscriber(string module, string objName) : base(module, objName) { }
    public RenmerelSOMessageSubscriber(string module, string objName, ref TTarget target, bool autoSave = true) : base(module, objName, ref target, autoSave) { }

    /// <summary>
    /// ScriptableObjects are created with CreateInstance, so the JSON is populated into a fresh
    /// instance instead of being deserialized directly.
    /// </summary>
    protected override TInput ParseInput(string data) {
        var input = ScriptableObject.CreateInstance<TInput>();        
        JsonConvert.PopulateObject(data, input);
        return input;
    }
}

public class RenmerelSOMessageSubscriber<T>: RenmerelSOMessageSubscriber<T,T> where T: ScriptableObject {
    public RenmerelSOMessageSubscriber(string module, string objName) : base(module, objName) { }
    public RenmerelSOMessageSubscriber(string module, string objName, ref T target, bool autoSave = true) : base(module, objName, ref target, autoSave) { }
}

/// <summary>
/// Wire shape of outgoing messages. eventName is written as "event", the same key OnMessage reads
/// from incoming ones.
/// </summary>
public class Message<T> {
    public string module;
    [JsonProperty("event")]
    public string eventName;
    public T data;
}

public class Message: Message<object> {}

/// <summary>
/// Scriptable object holding the socket and all handler tables, reached in this code through
/// SOSingleton&lt;RenmerelWebSocket&gt;.Instance.
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName = "New Renmerel WebSocket", menuName = "Renmerel WebSocket", order = 59)]
public class RenmerelWebSocket: SOSingleton<RenmerelWebSocket> {
    public RenmerelWebSocketError Error { get; private set; }
    public bool HasError { get { return this.Error != RenmerelWebSocketError.None; } }
    public bool IsConnected { get { return socket != null && socket.IsConnected; } }

    string loginToken;
    string connectionUrl;
    socket.io.Socket socket;

    /// <summary>
    /// Handlers are stored by "module:event" and then by subscription id. Ids come from one counter
    /// shared with the connect handlers, so an id is unique across both tables.
    /// </summary>
    Dictionary<string, Dictionary<int, Action<string>>> messageHandlers;
    Dictionary<int, Action> onConnectHandlers;
    [SerializeField]
    UnityAtoms.VoidEvent ConnectedEvent;

    [SerializeField]
    WebSocketErrorEvent ConnectionErrorEvent;

    private void OnEnable() {
        // Random.Range with ints excludes the upper bound, so the token always ends in six digits
        // from 111111 to 999998. It is reused by every forced login while this object stays
        // enabled.
        this.loginToken = String.Format("unity-display-{0}", UnityEngine.Random.Range(111111,999999));
        this.messageHandlers = new Dictionary<string, Dictionary<int, Action<string>>>();
        this.onConnectHandlers = new Dictionary<int, Action>();
        this.Error = RenmerelWebSocketError.None;
    }

    public void Connect(string url) {
        // Once a socket object exists, further calls return at once, even with a different url.
        if (this.socket != null) {
            return;
        }
        
        this.connectionUrl = url;
        this.Error = RenmerelWebSocketError.None;
        // global:: is needed because the field named socket hides the socket.io namespace.
        this.socket = global::socket.io.Socket.Connect(this.connectionUrl);

        // On connect, the event handlers are attached, clock-sync is emitted and a forced login is
        // sent. Subscribers' connect handlers run only later, when the server answers with
        // logged-in.
        this.socket.On(global::socket.io.SystemEvents.connect, () => {
            Debug.Log("Connected!");
            this.OnConnect();

            this.socket.On("message", (string data) => {
                Debug.Log(data);
                this.OnMessage(data);
            });
            this.socket.On("clock-sync", (string data) => {
                Debug.Log(data);
            });
            this.socket.On("logged-in", (string data) => {
                Debug.Log(data);
                this.OnLoggedIn(data);
            });
            this.socket.On("disconnect-reason", (string data) => {
                Debug.Log("Disconnect Reason: " + data);
            });
            this.socket.On("error", (string data) => {
                Debug.Log("Error: " + data);
            });
            this.socket.On("connect_error", (string data) => {
                Debug.Log("Connect Error: " + data);
            });

            this.socket.Emit("clock-sync");
            this.SendForcedLogin();
        });

        this.socket.On(global::socket.io.SystemEvents.reconnectFailed, () => {
            Debug.Log("Reconnect Failed!");
        });

        // A reconnect logs in again, which reruns the connect handlers and so repeats each
        // subscriber's sync request.
        this.socket.On(global::socket.io.SystemEvents.reconnect, (int reconnectAttempt) => {
            Debug.Log("Reconnected: " + reconnectAttempt);
            this.SendForcedLogin();
        });

        this.socket.On(global::socket.io.SystemEvents.disconnect, () => {
            Debug.Log("Disconnected!");
        });
    }

    /// <summary>
    /// Requests serverUrl/shows/code. A network error sets NetworkError, HTTP 404 sets NoSuchShow
    /// and other HTTP errors set UnknownError; each raises ConnectionErrorEvent without calling cb.
    /// A reply whose hash is not a plain JSON value also sets UnknownError but calls cb with null.
    /// </summary>
    public IEnumerator GetHash(string serverUrl, string code, Action<string> cb) {
        string url = serverUrl + "/shows/" + code;
        using UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        if (www.isNetworkError)
        {
            Debug.LogError(www.error);
            this.Error = RenmerelWebSocketError.NetworkError;
            ConnectionErrorEvent.Raise(this.Error);
        }
        else if (www.isHttpError)
        {
            Debug.LogError(www.error);
            if (www.responseCode == 404) {
                this.Error = RenmerelWebSocketError.NoSuchShow;
            } else {
                this.Error = RenmerelWebSocketError.UnknownError;
            }
            ConnectionErrorEvent.Raise(this.Error);
        }
        else
        {
            // A body without a hash key gives a null token, which fails the JValue test and takes
            // the error branch.
            var raw = JObject.Parse(www.downloadHandler.text)["hash"];
            if (raw is JValue ret) {
                cb(ret.ToString());
            } else {
                this.Error = RenmerelWebSocketError.UnknownError;
                ConnectionErrorEvent.Raise(this.Error);
                cb(null);
            }
        }
    }

    public void Disconnect() {
        if (this.IsConnected) {
            global::socket.io.Socket.Disconnect(this.socket);
        }
    }

    int subscriptionId = 1;

    public int SubscribeMessage<T>(string module, string eventName, Action<T> messageHandler) {
        string fullEventName = module + ":" + eventName;
        if (!this.messageHandlers.ContainsKey(fullEventName)) {
            this.messageHandlers.Add(fullEventName, new Dictionary<int, Action<string>>());
        }

        int sid = subscriptionId++;

        // Wraps the typed handler so the table stores only string handlers; the text is
        // deserialized to T on each delivery.
        Action<string> msgHandler = (string messageStr) => {
            T message = JsonConvert.DeserializeObject<T>(messageStr);
            messageHandler.Invoke(message);   
        };

        this.messageHandlers[fullEventName].Add(sid, msgHandler);
        return sid;
    }

    public int SubscribeRawMessage(string module, string eventName, Action<string> messageHandler) {
        string fullEventName = module + ":" + eventName;
        if (!this.messageHandlers.ContainsKey(fullEventName)) {
            this.messageHandlers.Add(fullEventName, new Dictionary<int, Action<string>>());
        }

        int sid = subscriptionId++;

        this.messageHandlers[fullEventName].Add(sid, messageHandler);
        return sid;
    }

    /// <summary>
    /// Unknown names or ids are ignored.
    /// </summary>
    public void UnSubscribeMessage(string module, string eventName, int sid) {
        string fullEventName = module + ":" + eventName;
        if (!this.messageHandlers.ContainsKey(fullEventName)) {
            return;
        }
        this.messageHandlers[fullEventName].Remove(sid);
    }

    public int SubscribeConnect(Action messageHandler) {
        int sid = subscriptionId++;
        this.onConnectHandlers.Add(sid, messageHandler);
        return sid;
    }

    public void UnSubscribeConnect(int sid) {
        this.onConnectHandlers.Remove(sid);
    }

    /// <summary>
    /// Needs Connect to have run, because it emits on the socket field. Messages sent earlier are
    /// not queued.
    /// </summary>
    public void SendMessage<T>(string eventName, T data) {
        string json = JsonConvert.SerializeObject(data);

        Debug.Log("Sending message: " + eventName + ", " + json);
        this.socket.EmitJson(eventName, json);
    }

    void SendForcedLogin() {
        Debug.Log("Sending forced (re)login...");
        
        // Sent with the same loginToken on every connect and reconnect.
        this.socket.EmitJson("login", new JObject {
            {"requestId", null},
            {"loginToken", this.loginToken},
            {"type", "display"},
            {"features", new JArray {
                "unity3d"    
            }},
            {"clientGroup", null},
            {"force", true}
        }.ToString(Formatting.None));
    }

    void OnConnect() {
        this.ConnectedEvent.Raise();
    }

    void OnLoggedIn(string data) {
        // Every registered connect handler runs on each logged-in event; the message content is
        // not inspected.
        foreach (KeyValuePair<int, Action> kvp in this.onConnectHandlers) {
            kvp.Value.Invoke();
        }
    }

    void OnMessage(string data) {
        JObject json = JObject.Parse(data);

        string module = "";
        string eventName = "";
        string messageData = "";

        // module and event must be plain JSON values. A missing, object-valued or empty one drops
        // the message with a log line.
        if (json["module"] is JValue moduleRaw) {
            module = moduleRaw.ToString();
        }
        if (json["event"] is JValue eventRaw) {
            eventName = eventRaw.ToString();
        }
        // data is turned back into text with ToString for handlers to parse. Without a data key,
        // handlers receive an empty string.
        if (json.ContainsKey("data")) {
            messageData = json["data"].ToString();
        }

        if (module == "" || eventName == "") {
            Debug.Log("Invalid message format: " + data);
            return;
        }

        // For example, a message with module mixer.display-jigs.message and event sync reaches
        // every handler under mixer.display-jigs.message:sync, which is where MixerController's
        // subscriber listens.
        string fullEventName = module + ":" + eventName;

        if (this.messageHandlers.ContainsKey(fullEventName)) {
            foreach(KeyValuePair<int, Action<string>> kvp in this.messageHandlers[fullEventName])
            {
                kvp.Value.Invoke(messageData);
            }
        }
    }
}
