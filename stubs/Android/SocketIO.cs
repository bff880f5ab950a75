// Stand-in for the binding of socket.io's Java client, handing on to the NuGet package SocketIOClient.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Org.Json;

namespace SocketIO.Client
{
    public static class IO
    {
        public class Options
        {
            public bool Reconnection { get; set; }
            public long ReconnectionDelay { get; set; }
            public long ReconnectionDelayMax { get; set; }
            public int ReconnectionAttempts { get; set; }
            public long Timeout { get; set; }
        }

        public static Socket Socket(string uri, Options options)
        {
            return new Socket(uri, options);
        }
    }

    public class Socket
    {
        private readonly global::SocketIOClient.SocketIO io;
        private readonly Dictionary<string, Action<Java.Lang.Object[]>> listeners = new Dictionary<string, Action<Java.Lang.Object[]>>();
        private Task sending = Task.CompletedTask;
        private bool opening;
        private bool open;

        internal Socket(string uri, IO.Options options)
        {
            // The Java client's reconnection gives up at once with ReconnectionAttempts -1, as the app sets it,
            // so the app reconnects by itself: each Connect() is one attempt.
            // It opens on WebSocket at once, as SocketIOClient can lose what is sent while it upgrades from polling.
            io = new global::SocketIOClient.SocketIO(new Uri(uri), new global::SocketIOClient.SocketIOOptions
            {
                Reconnection = false,
                Transport = global::SocketIOClient.Common.TransportProtocol.WebSocket,
                ConnectionTimeout = TimeSpan.FromMilliseconds(options.Timeout)
            });
            io.OnConnected += (o, e) =>
            {
                open = true;
                Raise("connect");
            };
            io.OnDisconnected += (o, reason) =>
            {
                if (Closed())
                {
                    Raise("disconnect");
                }
            };
        }

        public void On(string eventName, Action<Java.Lang.Object[]> listener)
        {
            listeners[eventName] = listeners.GetValueOrDefault(eventName) + listener;
            io.On(eventName, context =>
            {
                Raise(eventName, JSONObject.Wrap(context.GetValue<JsonNode>(0)));
                return Task.CompletedTask;
            });
        }

        public void Emit(string eventName, JSONObject data)
        {
            lock (listeners)
            {
                sending = sending.ContinueWith(_ => io.EmitAsync(eventName, new object[] { data.Json })).Unwrap();
            }
        }

        public void Connect()
        {
            lock (listeners)
            {
                if (io.Connected || opening) { return; }
                opening = true;
            }
            Task.Run(async () =>
            {
                try
                {
                    await io.ConnectAsync();
                    opening = false;
                }
                catch (Exception e)
                {
                    opening = false;
                    Raise(e is TimeoutException ? "connect_timeout" : "connect_error");
                }
            });
        }

        public void Disconnect()
        {
            if (io.Connected && Closed())
            {
                io.DisconnectAsync().Wait();
                Raise("disconnect");
            }
        }

        // Whether the connection was open: it raises disconnect once, whichever side closes it.
        private bool Closed()
        {
            lock (listeners)
            {
                var wasOpen = open;
                open = false;
                return wasOpen;
            }
        }

        /// <summary>
        /// Listeners run on whichever thread raises the event, the caller's thread for Disconnect,
        /// whereas the Java client runs them all on its own event thread.
        /// </summary>
        private void Raise(string eventName, params Java.Lang.Object[] data)
        {
            listeners.GetValueOrDefault(eventName)?.Invoke(data);
        }
    }
}
