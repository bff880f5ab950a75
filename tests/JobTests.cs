using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.Views;
using Android.Widget;
using Xunit;

namespace TrackMeAndroid.Tests
{
    /// <summary>
    /// xunit builds one TrackMeServer for the whole class but a new JobTests for each test, so the
    /// server is shared while the constructor runs before every test.
    /// </summary>
    public class JobTests : IClassFixture<TrackMeServer>, IDisposable
    {
        private readonly TrackMeServer server;
        private readonly List<SocketIOClient.SocketIO> viewers = new List<SocketIOClient.SocketIO>();
        private Android.App.Activity activity;

        /// <summary>
        /// The client is a static on LocationService, not on an activity, so it outlives closed
        /// activities, and it would outlive a test without the constructor's reset.
        /// </summary>
        private static TrackMeClient Client { get { return LocationService.Client; } }
        private string Status { get { return View<TextView>(Resource.Id.StatusTextView).Text; } }
        private string LastUpdated { get { return View<TextView>(Resource.Id.LastUpdatedTextView).Text; } }
        /// <summary>
        /// Null when no notification is active under the service's running id, which J5 and J9 use
        /// to see the notification taken down.
        /// </summary>
        private static Notification Notification { get { return Device.NotificationManager.ActiveNotifications.GetValueOrDefault(Constants.ServiceRunningNotificationId); } }

        /// <summary>
        /// Without the reset, granted permissions, preferences, running services, notifications and
        /// the last client would carry over from earlier tests.
        /// </summary>
        public JobTests(TrackMeServer server)
        {
            this.server = server;
            Device.Reset();
            LocationService.Client = null;
        }

        public void Dispose()
        {
            Client?.Disconnect();
            viewers.ForEach(x => x.Dispose());
        }

        // xunit runs each test under its own synchronization context, and the app's client posts to the one it is created under;
        // without one, the client calls back at once, as on the phone stand-in.
        private void Launch()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            activity = Device.Launch(typeof(MainActivity));
        }

        /// <summary>
        /// Null for an id that no inflated view has; a view of another type makes the cast throw.
        /// </summary>
        private T View<T>(int id) where T : View
        {
            return activity.FindViewById<T>(id);
        }

        private void Tap(int id)
        {
            var view = View<View>(id);
            Assert.True(view.IsShown && view.Enabled);
            view.PerformClick();
        }

        /// <summary>
        /// Polls every 20 ms, about 500 times, then fails with "timed out" after 10 seconds; the
        /// app changes state on other threads, so a single check could come too early.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "timed out");
                Thread.Sleep(20);
            }
        }

        private static void Fix(string provider, double latitude)
        {
            Device.LocationManager.SetTestProviderLocation(provider, new Location(provider) { Latitude = latitude, Longitude = -0.12, Accuracy = 20 });
        }

        // The listener changes provider just after the status shows the viewers, so the fix is given until it comes through.
        private void FixUntilShown(string provider, double latitude)
        {
            WaitFor(() =>
            {
                Fix(provider, latitude);
                // Each round sends the fix again, so a viewer may get several copies, of which the
                // tests read only the first; a latitude of 48.85 must show as "48.85°".
                return View<TextView>(Resource.Id.LatitudeTextView).Text == latitude + "°";
            });
        }

        private void SendNewStream()
        {
            Launch();
            Tap(Resource.Id.SendNewStreamButton);
            WaitFor(() => Client.State == TrackMeState.Connected);
        }

        // Joins the stream as a viewer, as the stream's page does.
        private async Task<BlockingCollection<JsonNode>> Watch(string streamId)
        {
            // Reconnection is off, so a viewer that J4 disconnects stays gone and the count can
            // fall to zero.
            var viewer = new SocketIOClient.SocketIO(new Uri(server.Url), new SocketIOClient.SocketIOOptions { Reconnection = false, Transport = SocketIOClient.Common.TransportProtocol.WebSocket });
            var coordinates = new BlockingCollection<JsonNode>();
            // Set before connecting and sending watch, so coordinates sent as soon as the server
            // takes the viewer are not missed.
            viewer.On("coordinates", context =>
            {
                coordinates.Add(context.GetValue<JsonNode>(0));
                return Task.CompletedTask;
            });
            viewers.Add(viewer);
            await viewer.ConnectAsync();
            await viewer.EmitAsync("watch", new object[] { new { streamId } });
            return coordinates;
        }

        private static JsonNode Next(BlockingCollection<JsonNode> coordinates)
        {
            // Reads one message per call, in arrival order; if none comes within 10 seconds, the
            // test fails with "no coordinates".
            Assert.True(coordinates.TryTake(out var data, TimeSpan.FromSeconds(10)), "no coordinates");
            return data;
        }

        [Fact]
        public void J1_LaunchShowsDisconnectedScreenAndAsksForLocation()
        {
            Assert.Equal(Permission.Denied, Application.Context.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation));
            Launch();

            Assert.Equal("Disconnected", Status);
            Assert.True(View<Button>(Resource.Id.SendNewStreamButton).IsShown);
            Assert.True(View<Button>(Resource.Id.ResumeLastStreamButton).IsShown);
            // Shown but disabled on a fresh Device, whose preferences hold no earlier stream; J6
            // taps it after a stream was sent.
            Assert.False(View<Button>(Resource.Id.ResumeLastStreamButton).Enabled);
            Assert.False(View<Button>(Resource.Id.StopSendingButton).IsShown);
            Assert.False(View<TableLayout>(Resource.Id.LocationStatsTable).IsShown);
            Assert.False(View<Button>(Resource.Id.ShareButton).IsShown);
            Assert.False(View<Button>(Resource.Id.OpenUrlButton).IsShown);
            Assert.Equal(Permission.Granted, Application.Context.CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation));
            Assert.Equal(Permission.Granted, Application.Context.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation));
        }

        [Fact]
        public void J2_SendNewStreamConnectsAndPublishesLastKnownLocation()
        {
            // No listener is registered yet, so this fix is only stored as the network provider's
            // last known location; seeing 51.5° at the end shows the app published it after
            // connecting.
            Fix(LocationManager.NetworkProvider, 51.5);
            SendNewStream();

            var preferences = Application.Context.GetSharedPreferences("TrackMePreferences", FileCreationMode.Private);
            Assert.Equal(80, preferences.GetString("secretKey", null).Length);
            Assert.Equal(Client.StreamId, preferences.GetString("StreamId", null));
            Assert.Equal("Connected (0 people watching, 0 total)", Status);
            Assert.Equal("Connected (0 people watching, 0 total)", Notification.Text);
            Assert.True(View<Button>(Resource.Id.StopSendingButton).IsShown);
            Assert.True(View<Button>(Resource.Id.ShareButton).IsShown);
            WaitFor(() => View<TextView>(Resource.Id.LatitudeTextView).Text == "51.5°");
        }

        [Fact]
        public async Task J3_LocationUpdatesReachViewersAndTable()
        {
            SendNewStream();
            var coordinates = await Watch(Client.StreamId);
            WaitFor(() => Status == "Connected (1 person watching, 1 total)");

            FixUntilShown(LocationManager.GpsProvider, 48.85);

            var data = Next(coordinates);
            Assert.Equal(Client.StreamId, (string)data["streamId"]);
            Assert.Equal(48.85, (double)data["coords"]["latitude"]);
            Assert.Equal(-0.12, (double)data["coords"]["longitude"]);
            Assert.Equal(20, (double)data["coords"]["accuracy"]);
            Assert.Equal("48.85°", View<TextView>(Resource.Id.LatitudeTextView).Text);
            Assert.Equal("-0.12°", View<TextView>(Resource.Id.LongitudeTextView).Text);
            Assert.Equal("20m", View<TextView>(Resource.Id.AccuracyTextView).Text);
            Assert.NotEqual("Never", LastUpdated);
        }

        /// <summary>
        /// With viewers, the app is expected to follow gps and ignore network, and with none the
        /// reverse. The total keeps viewers that left, so two joining and then leaving gives "0
        /// people watching, 2 total".
        /// </summary>
        [Fact]
        public async Task J4_ViewersTurnIntoStatusAndChooseTheProvider()
        {
            SendNewStream();
            await Watch(Client.StreamId);
            WaitFor(() => Status == "Connected (1 person watching, 1 total)");
            Assert.Equal(Status, Notification.Text);
            await Watch(Client.StreamId);
            WaitFor(() => Status == "Connected (2 people watching, 2 total)");
            Assert.Equal(Status, Notification.Text);

            FixUntilShown(LocationManager.GpsProvider, 1);
            Fix(LocationManager.NetworkProvider, 2);
            Assert.Equal("1°", View<TextView>(Resource.Id.LatitudeTextView).Text);
            await viewers[0].DisconnectAsync();
            await viewers[1].DisconnectAsync();
            WaitFor(() => Status == "Connected (0 people watching, 2 total)");
            FixUntilShown(LocationManager.NetworkProvider, 3);
            Fix(LocationManager.GpsProvider, 4);
            Assert.Equal("3°", View<TextView>(Resource.Id.LatitudeTextView).Text);
        }

        [Fact]
        public void J5_StopSendingDisconnectsAndStopsTheService()
        {
            SendNewStream();
            Fix(LocationManager.NetworkProvider, 1);

            Tap(Resource.Id.StopSendingButton);

            Assert.Equal(TrackMeState.Disconnected, Client.State);
            Assert.Equal("Disconnected", Status);
            Assert.Null(Notification);
            Assert.Equal("Never", LastUpdated);
            Assert.Equal(string.Empty, View<TextView>(Resource.Id.LatitudeTextView).Text);
            Assert.False(View<Button>(Resource.Id.StopSendingButton).IsShown);
            // A fix after stopping must not reach the table, so the app is expected to have
            // removed its location listener.
            Fix(LocationManager.NetworkProvider, 2);
            Assert.Equal("Never", LastUpdated);
        }

        [Fact]
        public async Task J6_ResumeLastStreamTakesControlOfTheSameStream()
        {
            SendNewStream();
            var streamId = Client.StreamId;
            var url = Client.ClientUrl;
            // The viewer joins before stopping and stays connected, so the resumed stream counts
            // it at once and it receives the new fix.
            var coordinates = await Watch(streamId);
            Tap(Resource.Id.StopSendingButton);

            Tap(Resource.Id.ResumeLastStreamButton);

            WaitFor(() => Status == "Connected (1 person watching, 1 total)");
            Assert.Equal(streamId, Client.StreamId);
            Assert.Equal(url, Client.ClientUrl);
            FixUntilShown(LocationManager.GpsProvider, 7);
            Assert.Equal(7, (double)Next(coordinates)["coords"]["latitude"]);
        }

        [Fact]
        public void J7_ShareOffersTheStreamUrl()
        {
            SendNewStream();

            Tap(Resource.Id.ShareButton);

            var chooser = Device.StartedIntents.Single();
            Assert.Equal(Intent.ActionChooser, chooser.Action);
            Assert.Equal("Share URL", chooser.Extras[Intent.ExtraTitle]);
            var share = (Intent)chooser.Extras[Intent.ExtraIntent];
            Assert.Equal(Intent.ActionSend, share.Action);
            Assert.Equal("text/plain", share.Type);
            Assert.Equal("Track Me", share.Extras[Intent.ExtraSubject]);
            Assert.Equal($"See where I am: {server.Url}/{Client.StreamId}", share.Extras[Intent.ExtraText]);
        }

        [Fact]
        public void J8_OpenUrlViewsTheStreamOrSaysNoTargetFound()
        {
            SendNewStream();

            Tap(Resource.Id.OpenUrlButton);
            var view = Device.StartedIntents.Single();
            Assert.Equal(Intent.ActionView, view.Action);
            Assert.Equal($"{server.Url}/{Client.StreamId}", view.Data.ToString());

            Device.HandledActions.Remove(Intent.ActionView);
            Tap(Resource.Id.OpenUrlButton);
            Assert.Equal("No target found", Device.Toasts.Single());
        }

        [Fact]
        public void J9_NotificationOpensTheAppAndStopsSending()
        {
            SendNewStream();
            Assert.Equal("TrackMe", Notification.Title);
            Assert.Equal("Connected (0 people watching, 0 total)", Notification.Text);

            Notification.ContentIntent.Send();
            Assert.Same(activity, Device.Activities.Single());
            var closed = activity;
            // Back destroys the only activity, so the next Send finds nothing on top and launches
            // a new activity, which shows the status of the still-connected static client.
            Device.Back();
            Notification.ContentIntent.Send();
            activity = Device.Activities.Single();
            Assert.Equal("Connected (0 people watching, 0 total)", Status);

            Notification.Actions.Single(x => x.Title == "Stop Sending").ActionIntent.Send();
            Assert.Null(Notification);
            Assert.Equal(TrackMeState.Disconnected, Client.State);
            Assert.Equal("Disconnected", Status);
            // The activity closed with back no longer follows the client.
            Assert.Equal("Connected (0 people watching, 0 total)", closed.FindViewById<TextView>(Resource.Id.StatusTextView).Text);
        }

        [Fact]
        public async Task J10_ReconnectsToTheSameStreamWhenTheServerComesBack()
        {
            SendNewStream();
            var streamId = Client.StreamId;

            server.Stop();
            WaitFor(() => Client.State == TrackMeState.Reconnecting);
            Assert.Equal("Reconnecting", Status);
            // A fix made while reconnecting is not shown, yet the first coordinates a viewer gets
            // after the restart are expected to carry its latitude of 1.
            Fix(LocationManager.NetworkProvider, 1);
            Assert.Equal("Never", LastUpdated);
            server.Start();

            WaitFor(() => Client.State == TrackMeState.Connected);
            Assert.Equal(streamId, Client.StreamId);
            var coordinates = await Watch(streamId);
            Assert.Equal(1, (double)Next(coordinates)["coords"]["latitude"]);
            WaitFor(() => Status == "Connected (1 person watching, 1 total)");
            FixUntilShown(LocationManager.GpsProvider, 2);
            Assert.Equal(2, (double)Next(coordinates)["coords"]["latitude"]);
        }

        [Fact]
        public void J11_NoLocationProviderKeepsTheSendButtons()
        {
            Device.LocationManager.AllProviders.Clear();
            Launch();

            Tap(Resource.Id.SendNewStreamButton);

            Assert.Equal(TrackMeState.LocationNotAvailable, Client.State);
            Assert.Equal("LocationNotAvailable", Status);
            Assert.True(View<Button>(Resource.Id.SendNewStreamButton).IsShown);
            Assert.True(View<Button>(Resource.Id.ResumeLastStreamButton).IsShown);
        }

        [Fact]
        public void LocationListenerNeedsBothProvidersAndGuardsItsStart()
        {
            // Stop and PublishLastKnownLocation throw before a start. A start with gps missing
            // returns false and leaves the listener unstarted, as the next TryStart succeeds,
            // while a third call throws.
            var listener = new LocationListener(Device.LocationManager);
            Assert.Throws<InvalidOperationException>(() => listener.Stop());
            Assert.Throws<InvalidOperationException>(() => listener.PublishLastKnownLocation());
            Device.LocationManager.AllProviders.Remove(LocationManager.GpsProvider);
            Assert.False(listener.TryStart());

            Device.LocationManager.AllProviders.Add(LocationManager.GpsProvider);
            Assert.True(listener.TryStart());
            Assert.Throws<InvalidOperationException>(() => listener.TryStart());
        }
    }
}
