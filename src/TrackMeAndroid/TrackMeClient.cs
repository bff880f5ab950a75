/*
 * Connects to a Socket.IO server and streams the phone's location to one stream, while tracking a
 * connection state for the UI. Connect starts the location listener and the socket. On connect,
 * the client either asks the server to create a stream or takes control of a known one, then
 * becomes Connected and republishes the last fix. Each later fix is emitted as coordinates while
 * Connected, and clients-update messages switch the listener to fine updates whenever anyone is
 * watching. Socket callbacks go through InvokeOnContext to the thread that built the client before
 * state changes or events are raised.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Android.Locations;
using SocketIO.Client;
using Org.Json;
using System.Threading;

namespace TrackMeAndroid
{
    public class TrackMeClient
    {
        /// <summary>
        /// The server base URL, taken from the TRACKME_URL environment variable when that is set.
        /// </summary>
        private static readonly string url = Environment.GetEnvironmentVariable("TRACKME_URL") ?? "https://location-stream.example";

        public event EventHandler<TrackMeStateChangedEventArgs> StateChanged;
        public event EventHandler<LocationChangedEventArgs> LocationChanged;
        public event EventHandler<ClientsChangedEventArgs> ClientsChanged;
        public string ClientUrl { get { return $"{url}/{StreamId}"; } }
        public TrackMeState State { get; private set; }
        public int NumClients { get; private set; }
        public int TotalNumClients { get; private set; }
        public string StreamId { get; private set; }

        private readonly Socket socket;
        /// <summary>
        /// Captured at construction so that socket callbacks can post UI-facing work back to that
        /// thread.
        /// </summary>
        private readonly SynchronizationContext synchronizationContext;
        private readonly LocationListener locationListener;
        /// <summary>
        /// True between Connect and Disconnect; it decides whether a lost connection is retried or
        /// treated as a graceful stop.
        /// </summary>
        private bool shouldBeConnected = false;
        private string secretKey;

        static TrackMeClient()
        {
            // Needed for HTTP upgrade to HTTPS
            var c = new System.Security.Cryptography.AesCryptoServiceProvider();

            // Accepts a server certificate only when validation reported no SSL policy errors.
            ServicePointManager.ServerCertificateValidationCallback += (object o, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) => { return errors == SslPolicyErrors.None; };
        }

        public TrackMeClient(LocationManager locationManager)
        {
            synchronizationContext = SynchronizationContext.Current;

            locationListener = new LocationListener(locationManager);

            State = TrackMeState.Disconnected;

            // Reconnects without limit, waiting 1 to 5 seconds between tries, with a 5 second
            // connection timeout.
            socket = IO.Socket(url, new IO.Options
            {
                Reconnection = true,
                ReconnectionDelay = 1000,
                ReconnectionDelayMax = 5000,
                ReconnectionAttempts = -1,
                Timeout = 5000
            });

            socket.On("connect", (Java.Lang.Object[] data) =>
            {
                // No stream id means a new stream: the server replies with stream-created, handled
                // below, before the client becomes Connected.
                if (StreamId == null)
                {
                    socket.Emit("create", new JSONObject().Put("secretKey", secretKey));
                } else
                {
                    // A known stream id, from a resume or from a reconnect after stream-created,
                    // goes straight to take-control.
                    socket.Emit("take-control", new JSONObject().Put("secretKey", secretKey).Put("streamId", StreamId));
                    InvokeOnContext(() => {
                        SetState(TrackMeState.Connected);
                        locationListener.PublishLastKnownLocation();
                    });
                }
            });

            socket.On("connect_error", (Java.Lang.Object[] data) => HandleDisconnectionOrConnectError());
            socket.On("connect_timeout", (Java.Lang.Object[] data) => HandleDisconnectionOrConnectError());
            socket.On("disconnect", (Java.Lang.Object[] data) => HandleDisconnectionOrConnectError());

            socket.On("stream-created", (Java.Lang.Object[] data) =>
            {
                var result = (JSONObject)data[0];
                StreamId = (string)result.Get("streamId");
                socket.Emit("take-control", new JSONObject().Put("secretKey", secretKey).Put("streamId", StreamId));
                InvokeOnContext(() =>
                {
                    SetState(TrackMeState.Connected);
                    locationListener.PublishLastKnownLocation();
                });
            });

            socket.On("clients-update", (Java.Lang.Object[] data) =>
            {
                var result = (JSONObject)data[0];
                // The counts are stored at once, but the event and the precision switch run on the
                // captured context; for example, a count of 0 drops back to coarse updates.
                var numClients = (int)result.Get("numClients");
                var totalNumClients = (int)result.Get("totalNumClients");
                NumClients = numClients;
                TotalNumClients = totalNumClients;
                InvokeOnContext(() =>
                {
                    ClientsChanged?.Invoke(this, new ClientsChangedEventArgs(numClients, totalNumClients));
                    locationListener.SetIsFine(numClients > 0);
                });
            });

            locationListener.LocationChanged += (o, e) =>
            {
                // Fixes that arrive while the client is not Connected are neither sent nor shown.
                if (State != TrackMeState.Connected) { return; }

                var coords = new JSONObject()
                    .Put("latitude", e.Location.Latitude)
                    .Put("longitude", e.Location.Longitude)
                    .Put("accuracy", e.Location.Accuracy);
                var obj = new JSONObject().Put("streamId", StreamId).Put("coords", coords);
                socket.Emit("coordinates", obj);

                InvokeOnContext(() => LocationChanged?.Invoke(this, e));
            };
        }

        private void HandleDisconnectionOrConnectError()
        {
            InvokeOnContext(() => {
                if (shouldBeConnected)
                {   // Probably lost the connection - try to reconnect
                    // Shows Reconnecting while the socket tries again; the next connect event
                    // takes control of the same stream id.
                    SetState(TrackMeState.Reconnecting);
                    socket.Connect();
                }
                else
                {   // No longer wants to be connected, so stop gracefully
                    // Resets the watcher count and stops location updates before reporting
                    // Disconnected.
                    NumClients = 0;
                    locationListener.Stop();
                    SetState(TrackMeState.Disconnected);
                }
            });
        }

        public void Connect(string secretKey, string streamId = null)
        {
            if (State == TrackMeState.Connecting || State == TrackMeState.Connected || State == TrackMeState.Reconnecting)
            {   // Already connecting or connected
                return;
            }
            this.secretKey = secretKey;
            // A null stream id makes the next connect event create a new stream.
            StreamId = streamId;
            SetState(TrackMeState.Connecting);

            // Resets to coarse so that each session starts at the lower precision until watchers
            // arrive.
            locationListener.SetIsFine(false);

            if (locationListener.TryStart())
            {
                shouldBeConnected = true;
                socket.Connect();
            }
            else
            {
                // A missing coarse or fine provider leaves the socket unopened.
                SetState(TrackMeState.LocationNotAvailable);
            }
        }

        public void Disconnect()
        {
            if (State != TrackMeState.Connecting && State != TrackMeState.Connected && State != TrackMeState.Reconnecting)
            {   // Not connected
                return;
            }
            // Cleared before disconnecting, so the resulting disconnect event stops the listener
            // instead of reconnecting.
            shouldBeConnected = false;
            socket.Disconnect();
            // The later disconnect event sets Disconnected again, which SetState ignores as a
            // repeat.
            SetState(TrackMeState.Disconnected);
        }

        private void SetState(TrackMeState newState)
        {
            // A repeated state raises no event, so listeners see only real transitions.
            if (newState == State) { return; }

            State = newState;
            StateChanged?.Invoke(this, new TrackMeStateChangedEventArgs(newState));
        }

        void InvokeOnContext(Action action)
        {
            if (synchronizationContext != null)
            {
                // With no captured context, for example when the client is built off a UI thread,
                // the action runs inline on the calling thread.
                synchronizationContext.Post(_ => action(), null);
            } else
            {
                action();
            }
        }
    }
}
