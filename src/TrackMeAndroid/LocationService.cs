/*
 * Foreground service that keeps the app alive while a stream is sent, showing an ongoing
 * notification with the client's state and watcher counts. The start action subscribes to the
 * shared static client's events and enters the foreground. The stop action, sent by the
 * notification's Stop Sending button, disconnects the client and stops the service. Client must be
 * assigned before a start intent arrives, because the start path dereferences it.
 */
using Android.App;
using Android.Runtime;
using Android.Content;

namespace TrackMeAndroid
{
    [Service]
    public class LocationService : Service
	{
		/// <summary>
		/// Guards against subscribing twice when start intents repeat, and silences notification
		/// updates once the service is stopped.
		/// </summary>
		private bool isStarted = false;
        /// <summary>
        /// The single client shared with the activity, which creates it on first launch.
        /// </summary>
        public static TrackMeClient Client { get; set; }

		public override Android.OS.IBinder OnBind(Intent intent)
		{
			// Returning null means components cannot bind to this service; it is driven only by
			// start intents.
			return null;
		}

		[return: GeneratedEnum]
		public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
		{
			if (intent?.Action == Constants.StartService)
			{
				if (isStarted == false)
				{
					Client.StateChanged += ClientStateChanged;
                    Client.ClientsChanged += ClientsChanged;
                    StartForeground(Constants.ServiceRunningNotificationId, CreateNotification(Client.State, Client.NumClients, Client.TotalNumClients));
					isStarted = true;
				}
			} else if (intent?.Action == Constants.StopService)
			{
				Client?.Disconnect();
				StopForeground(true);
				StopSelf();
				isStarted = false;
			}

			// Sticky asks the system to recreate the service after it is killed; the recreated
			// call may pass a null intent, which the null-conditional checks skip.
			return StartCommandResult.Sticky;
		}

        private void ClientStateChanged(object sender, TrackMeStateChangedEventArgs e)
        {
            UpdateNotification(e.State, Client.NumClients, Client.TotalNumClients);
        }

        private void ClientsChanged(object sender, ClientsChangedEventArgs e)
        {
            UpdateNotification(Client.State, e.NumClients, e.TotalNumClients);
        }

        private Notification CreateNotification(TrackMeState state, int numClients, int totalNumClients)
        {
            string stateText;
            if (state == TrackMeState.Connected)
            {
                // For example, counts of 1 and 3 give "Connected (1 person watching, 3 total)";
                // any other state shows its enum name.
                var peopleText = numClients == 1 ? "person" : "people";
                stateText = $"Connected ({numClients} {peopleText} watching, {totalNumClients} total)";
            } else
            {
                stateText = state.ToString();
            }

            return new Notification.Builder(this)
                .SetContentTitle("TrackMe")
                .SetContentText(stateText)
                .SetSmallIcon(Resource.Drawable.Icon)
                .SetContentIntent(BuildIntentToShowMainActivity())
                .SetOngoing(true)
                .AddAction(BuildStopServiceAction())
                .Build();
        }

        private void UpdateNotification(TrackMeState state, int numClients, int totalNumClients)
        {
            // Client events can still arrive after a stop, so updates are dropped until the next
            // start.
            if (!isStarted) { return; }

            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            notificationManager.Notify(Constants.ServiceRunningNotificationId, CreateNotification(state, numClients, totalNumClients));
        }

        PendingIntent BuildIntentToShowMainActivity()
        {
            var notificationIntent = new Intent(this, typeof(MainActivity));
            notificationIntent.SetAction(Constants.ActionMainActivity);
            // SingleTop together with ClearTop brings an existing activity forward instead of
            // stacking a new one.
            notificationIntent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            return PendingIntent.GetActivity(this, 0, notificationIntent, PendingIntentFlags.UpdateCurrent);
        }

        Notification.Action BuildStopServiceAction()
        {
            var stopServiceIntent = new Intent(this, typeof(LocationService));
            stopServiceIntent.SetAction(Constants.StopService);
            var stopServicePendingIntent = PendingIntent.GetService(this, 0, stopServiceIntent, 0);

            return new Notification.Action.Builder(17301533, "Stop Sending", stopServicePendingIntent).Build();
        }

        public override void OnDestroy()
        {
            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            notificationManager.Cancel(Constants.ServiceRunningNotificationId);
            isStarted = false;
            base.OnDestroy();
        }
	}
}
