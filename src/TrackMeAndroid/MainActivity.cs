/*
 * Main screen that lets the user start a new location stream, resume the last one, stop sending,
 * and share or open the stream's URL. On create it reuses the client stored on LocationService,
 * creating it if absent, and subscribes handlers that redraw the screen on state, location and
 * watcher-count changes. It also wires up the buttons. Starting a stream starts the foreground
 * service and then calls Connect with a secret key; stopping disconnects and stops the service.
 * The secret key and the last stream id persist in private shared preferences, so a stream can be
 * resumed after the app restarts.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Java.Security;
using System.Text;

namespace TrackMeAndroid
{
    [Activity(Label = "TrackMe", MainLauncher = true, Icon = "@drawable/icon")]
    public class MainActivity : Activity
    {
        /// <summary>
        /// Both location permissions are requested together when either one is missing.
        /// </summary>
        private readonly static string[] locationPermissions =
        {
            Android.Manifest.Permission.AccessCoarseLocation,
            Android.Manifest.Permission.AccessFineLocation
        };

        private TrackMeClient client;

        private Button sendNewStreamButton;
        private Button resumeLastStreamButton;
        private Button stopSendingButton;
        private TextView statusTextView;
        private TableLayout locationStatsTable;
        private TextView lastUpdatedTextView;
        private TextView latitudeTextView;
        private TextView longitudeTextView;
        private TextView accuracyTextView;
        private LinearLayout sendToButtons;

        /// <summary>
        /// The handlers are kept so that OnDestroy can unsubscribe them; the client outlives the
        /// activity, and a leftover subscription would update the views of a destroyed activity.
        /// </summary>
        private EventHandler<TrackMeStateChangedEventArgs> stateChangedHandler;
        private EventHandler<LocationChangedEventArgs> locationChangedHandler;
        private EventHandler<ClientsChangedEventArgs> clientsChangedHandler;

        private void SetState(TrackMeState state)
        {
            // These are the states from which a connection can be started; in them the start
            // buttons show and the stop button hides.
            var preConnect = state == TrackMeState.Disconnected
                || state == TrackMeState.ConnectionFailed
                || state == TrackMeState.LocationNotAvailable;
            sendNewStreamButton.Visibility = preConnect ? ViewStates.Visible : ViewStates.Gone;
            resumeLastStreamButton.Visibility = preConnect ? ViewStates.Visible : ViewStates.Gone;
            // Resume stays disabled until some stream has once reached Connected and had its id
            // saved.
            resumeLastStreamButton.Enabled = GetLastStreamId() != null;
            stopSendingButton.Visibility = (state == TrackMeState.Connecting || state == TrackMeState.Connected || state == TrackMeState.Reconnecting)
                ? ViewStates.Visible
                : ViewStates.Gone;
            locationStatsTable.Visibility = state == TrackMeState.Connected ? ViewStates.Visible : ViewStates.Gone;
            sendToButtons.Visibility = (state == TrackMeState.Connected || state == TrackMeState.Reconnecting)
                ? ViewStates.Visible
                : ViewStates.Gone;

            if (state == TrackMeState.Connected)
            {
                // Saving on every Connected keeps the id of the newest stream for the resume
                // button.
                SetLastStreamId(client.StreamId);
            } else
            {
                // Outside Connected the stats table is hidden, so its values are reset to blank.
                lastUpdatedTextView.Text = "Never";
                latitudeTextView.Text = string.Empty;
                longitudeTextView.Text = string.Empty;
                accuracyTextView.Text = string.Empty;
            }

            SetStatusText(state, client.NumClients, client.TotalNumClients);
        }

        private void SetStatusText(TrackMeState state, int numClients, int totalNumClients)
        {
            if (state == TrackMeState.Connected)
            {
                var peopleText = numClients == 1 ? "person" : "people";
                statusTextView.Text = $"Connected ({numClients} {peopleText} watching, {totalNumClients} total)";
            } else
            {
                statusTextView.Text = state.ToString();
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.Main);

            // A fresh activity has no client yet, so it picks up the shared one from the service;
            // a running stream therefore survives the activity being recreated.
            if (this.client == null)
            {
                if (TrackMeAndroid.LocationService.Client == null)
                {
                    TrackMeAndroid.LocationService.Client = new TrackMeClient((LocationManager)GetSystemService(LocationService));
                }
                client = TrackMeAndroid.LocationService.Client;
                client.StateChanged += stateChangedHandler = (o, e) => SetState(e.State);
                client.LocationChanged += locationChangedHandler = (o, e) =>
                {
                    lastUpdatedTextView.Text = DateTime.Now.ToString();
                    latitudeTextView.Text = e.Location.Latitude + "°";
                    longitudeTextView.Text = e.Location.Longitude + "°";
                    accuracyTextView.Text = e.Location.Accuracy + "m";
                };
                client.ClientsChanged += clientsChangedHandler = (o, e) =>
                {
                    // The counts only matter in the status text while connected; otherwise the
                    // status shows the state name.
                    if (client.State == TrackMeState.Connected)
                    {
                        SetStatusText(TrackMeState.Connected, e.NumClients, e.TotalNumClients);
                    }
                };
            }

            sendNewStreamButton = FindViewById<Button>(Resource.Id.SendNewStreamButton);
            sendNewStreamButton.Click += (o, e) =>
            {
                // The service is started first, and from then on its foreground notification
                // follows the client's state.
                StartService();
                // A new key replaces any saved one, and with no stream id Connect asks the server
                // to create a stream.
                client.Connect(CreateSecretKey());
            };
            resumeLastStreamButton = FindViewById<Button>(Resource.Id.ResumeLastStreamButton);
            resumeLastStreamButton.Click += (o, e) =>
            {
                StartService();
                // Reuses the saved key, or makes and saves one, together with the saved stream id,
                // so the server is asked to take control of the old stream.
                client.Connect(GetOrCreateSecretKey(), GetLastStreamId());
            };
            stopSendingButton = FindViewById<Button>(Resource.Id.StopSendingButton);
            stopSendingButton.Click += (o, e) =>
            {
                // The client is disconnected before the service stops, and the service's OnDestroy
                // then cancels the notification.
                client.Disconnect();
                StopService();
            };
            statusTextView = FindViewById<TextView>(Resource.Id.StatusTextView);
            locationStatsTable = FindViewById<TableLayout>(Resource.Id.LocationStatsTable);
            lastUpdatedTextView = FindViewById<TextView>(Resource.Id.LastUpdatedTextView);
            latitudeTextView = FindViewById<TextView>(Resource.Id.LatitudeTextView);
            longitudeTextView = FindViewById<TextView>(Resource.Id.LongitudeTextView);
            accuracyTextView = FindViewById<TextView>(Resource.Id.AccuracyTextView);
            sendToButtons = FindViewById<LinearLayout>(Resource.Id.SendToButtons);

            var shareButton = FindViewById<Button>(Resource.Id.ShareButton);
            shareButton.Click += (o, e) =>
            {
                var intent = new Intent(Intent.ActionSend);
                intent.PutExtra(Intent.ExtraSubject, "Track Me");
                // ClientUrl is the server URL followed by the current stream id.
                intent.PutExtra(Intent.ExtraText, $"See where I am: {client.ClientUrl}");
                intent.SetType("text/plain");
                var chooserIntent = Intent.CreateChooser(intent, "Share URL");
                TryStartIntent(chooserIntent);
            };

            var openUrlButton = FindViewById<Button>(Resource.Id.OpenUrlButton);
            openUrlButton.Click += (o, e) =>
            {
                var intent = new Intent(Intent.ActionView);
                intent.SetData(Android.Net.Uri.Parse(client.ClientUrl));
                TryStartIntent(intent);
            };
        }

        private void StartService()
        {
            var intent = new Intent(this, typeof(LocationService));
            intent.SetAction(Constants.StartService);
            StartService(intent);
        }

        private void StopService()
        {
            var intent = new Intent(this, typeof(LocationService));
            intent.SetAction(Constants.StopService);
            StopService(intent);
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Redraws the screen from the shared client's current state, which may have changed
            // while the activity was not visible.
            SetState(client.State);

            if (locationPermissions.Any(x => CheckSelfPermission(x) != Android.Content.PM.Permission.Granted))
            {
                RequestPermissions(locationPermissions, 0);
            }
        }

        protected override void OnDestroy()
        {
            client.StateChanged -= stateChangedHandler;
            client.LocationChanged -= locationChangedHandler;
            client.ClientsChanged -= clientsChangedHandler;
            base.OnDestroy();
        }

        /// <summary>
        /// Shows a toast instead of crashing when no app can handle the intent.
        /// </summary>
        private void TryStartIntent(Intent intent)
        {
            try
            {
                StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                Toast.MakeText(this, "No target found", ToastLength.Short).Show();
            }
        }

        private string GetLastStreamId()
        {
            // Reads the same preferences file that OpenPreferences opens; the result is null when
            // no stream has been saved.
            var preferences = Application.Context.GetSharedPreferences("TrackMePreferences", FileCreationMode.Private);
            return preferences.GetString("StreamId", null);
        }

        private void SetLastStreamId(string streamId)
        {
            var editor = OpenPreferences().Edit();
            editor.PutString("StreamId", streamId);
            editor.Commit();
        }

        private string GetOrCreateSecretKey()
        {
            var preferences = OpenPreferences();
            // Falls back to generating and saving a new key when none is stored yet.
            string key = preferences.GetString("secretKey", null);
            if (key == null)
            {
                key = CreateSecretKey();
            }
            return key;
        }

        private string CreateSecretKey()
        {
            var key = GenerateSecretKey();
            var editor = OpenPreferences().Edit();
            editor.PutString("secretKey", key);
            editor.Commit();
            return key;
        }

        /// <summary>
        /// The 40 random bytes become 80 lowercase hex characters, two per byte; for example, a
        /// byte of 10 is written as 0a.
        /// </summary>
        private static string GenerateSecretKey()
        {
            var random = new SecureRandom();
            var bytes = new byte[40];
            random.NextBytes(bytes);
            var sb = new StringBuilder();
            foreach (var b in bytes)
            {
                sb.AppendFormat("{0:x2}", b);
            }
            return sb.ToString();
        }

        private ISharedPreferences OpenPreferences()
        {
            return Application.Context.GetSharedPreferences("TrackMePreferences", FileCreationMode.Private);
        }
    }
}
