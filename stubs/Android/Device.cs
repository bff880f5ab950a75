// Stand-in for the phone itself: the state that Android keeps for the app (its task, services, preferences,
// permissions, location and notifications) and what the phone and the tests play on it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Locations;

namespace Android.App
{
    public static class Device
    {
        public static LocationManager LocationManager { get; private set; }
        public static NotificationManager NotificationManager { get; private set; }
        public static List<Activity> Activities { get; private set; }
        public static List<Intent> StartedIntents { get; private set; }
        public static HashSet<string> HandledActions { get; private set; }
        public static List<string> Toasts { get; private set; }
        internal static Dictionary<Type, Service> Services { get; private set; }
        internal static Dictionary<string, SharedPreferences> Preferences { get; private set; }
        internal static HashSet<string> GrantedPermissions { get; private set; }

        static Device()
        {
            Reset();
        }

        public static void Reset()
        {
            LocationManager = new LocationManager();
            NotificationManager = new NotificationManager();
            Activities = new List<Activity>();
            StartedIntents = new List<Intent>();
            HandledActions = new HashSet<string> { Intent.ActionChooser, Intent.ActionView };
            Toasts = new List<string>();
            Services = new Dictionary<Type, Service>();
            Preferences = new Dictionary<string, SharedPreferences>();
            GrantedPermissions = new HashSet<string>();
        }

        /// <summary>
        /// Android goes on to OnResume and does this later on its main thread; here only OnCreate
        /// and OnStart run, at once.
        /// </summary>
        public static Activity Launch(Type activityType)
        {
            var activity = (Activity)Activator.CreateInstance(activityType);
            Activities.Add(activity);
            activity.OnCreate(null);
            activity.OnStart();
            return activity;
        }

        /// <summary>
        /// Only OnDestroy runs here, without Android's OnPause and OnStop.
        /// </summary>
        public static void Back()
        {
            var activity = Activities[Activities.Count - 1];
            Activities.RemoveAt(Activities.Count - 1);
            activity.OnDestroy();
        }
    }
}
