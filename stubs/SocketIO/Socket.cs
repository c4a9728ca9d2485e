// Replacement for the socket.io client plug-in that the scripts call: a small wrapper over NuGet's
// SocketIOClient. Every callback is posted to the main thread's SynchronizationContext.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Extensions.DependencyInjection;

namespace socket.io
{
    public enum SystemEvents { connect, disconnect, reconnect, reconnectFailed }

    /// <summary>Raises the client's events at once, so that they reach the main thread in order.</summary>
    sealed class InOrder : SocketIOClient.Infrastructure.IEventRunner
    {
        public void RunInBackground(EventHandler handler, object sender, EventArgs args) => handler?.Invoke(sender, args);
        public void RunInBackground<T>(EventHandler<T> handler, object sender, T args) => handler?.Invoke(sender, args);
    }

    public sealed class Socket
    {
        readonly SocketIOClient.SocketIO client;
        readonly SynchronizationContext mainThread = SynchronizationContext.Current ?? new SynchronizationContext();
        readonly Dictionary<string, Action<string>> handlers = new Dictionary<string, Action<string>>();
        readonly Dictionary<SystemEvents, Action<int>> systemHandlers = new Dictionary<SystemEvents, Action<int>>();
        int reconnectAttempts;
        bool connectedBefore;

        public bool IsConnected => client.Connected;

        Socket(string url)
        {
            var uri = new Uri(url);
            client = new SocketIOClient.SocketIO(new Uri(uri.GetLeftPart(UriPartial.Authority)), new SocketIOClient.SocketIOOptions
            {
                Query = HttpUtility.ParseQueryString(uri.Query),
                Transport = SocketIOClient.Common.TransportProtocol.WebSocket
            }, services => services.AddSingleton<SocketIOClient.Infrastructure.IEventRunner, InOrder>());
            client.OnAny((eventName, context) =>
            {
                var arguments = JsonDocument.Parse(context.RawText).RootElement;
                string data = arguments.GetArrayLength() > 1 ? arguments[1].GetRawText() : "";
                Post(() => handlers.GetValueOrDefault(eventName), data);
                return Task.CompletedTask;
            });
            client.OnConnected += (sender, e) =>
            {
                Raise(SystemEvents.connect, 0);
                if (connectedBefore) Raise(SystemEvents.reconnect, reconnectAttempts);
                connectedBefore = true;
            };
            client.OnReconnectAttempt += (sender, attempt) => reconnectAttempts = attempt;
            client.OnDisconnected += (sender, reason) => Raise(SystemEvents.disconnect, 0);
        }

        /// <summary>
        /// Connects in the background; the URL's query goes into the handshake query. When every
        /// attempt has failed, reconnectFailed is raised.
        /// </summary>
        public static Socket Connect(string url)
        {
            var socket = new Socket(url);
            socket.client.ConnectAsync().ContinueWith(t => socket.Raise(SystemEvents.reconnectFailed, 0), TaskContinuationOptions.OnlyOnFaulted);
            return socket;
        }

        public static void Disconnect(Socket socket) => socket.client.DisconnectAsync();

        /// <summary>
        /// The handler gets the raw JSON text of the event's first argument. One handler per event
        /// name: a later one replaces the earlier.
        /// </summary>
        public void On(string eventName, Action<string> handler) => handlers[eventName] = handler;

        public void On(SystemEvents systemEvent, Action handler) => On(systemEvent, attempts => handler());

        public void On(SystemEvents systemEvent, Action<int> handler) => systemHandlers[systemEvent] = handler;

        public void Emit(string eventName) => client.EmitAsync(eventName);

        /// <summary>Sends the JSON text as an object, not as a string.</summary>
        public void EmitJson(string eventName, string json) =>
            client.EmitAsync(eventName, new object[] { JsonDocument.Parse(json).RootElement });

        void Raise(SystemEvents systemEvent, int value) => Post(() => systemHandlers.GetValueOrDefault(systemEvent), value);

        /// <summary>The handler is looked up on the main thread, when the callback runs.</summary>
        void Post<T>(Func<Action<T>> handlerNow, T value) => mainThread.Post(state => handlerNow()?.Invoke(value), null);
    }
}
