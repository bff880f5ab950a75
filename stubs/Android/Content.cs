// Stand-in for Android.Content, Android.Content.PM and Android.Net: contexts, intents and shared preferences.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Android.Content
{
    public class Context
    {
        public const string LocationService = "location";
        public const string NotificationService = "notification";

        private static int lastStartId;

        /// <summary>
        /// Any name but LocationService gives the NotificationManager here, where Android returns
        /// null for an unknown name.
        /// </summary>
        public object GetSystemService(string name)
        {
            return name == LocationService ? Device.LocationManager : Device.NotificationManager;
        }

        /// <summary>
        /// Android starts the service later on its main thread, calling OnCreate first for a new
        /// one; this stub calls OnStartCommand at once on the caller's thread.
        /// </summary>
        public void StartService(Intent intent)
        {
            if (!Device.Services.TryGetValue(intent.Component, out var service))
            {
                service = Device.Services[intent.Component] = (Service)Activator.CreateInstance(intent.Component);
            }
            service.OnStartCommand(intent, 0, ++lastStartId);
        }

        public void StopService(Intent intent)
        {
            if (Device.Services.Remove(intent.Component, out var service))
            {
                service.OnDestroy();
            }
        }

        public void StartActivity(Intent intent)
        {
            if (intent.Component == null && !Device.HandledActions.Contains(intent.Action))
            {
                throw new ActivityNotFoundException();
            }
            Device.StartedIntents.Add(intent);
            var top = Device.Activities.LastOrDefault();
            // ClearTop is ignored, and a SingleTop intent for the top activity starts nothing,
            // with none of Android's OnNewIntent.
            if (intent.Component != null && !(top?.GetType() == intent.Component && intent.Flags.HasFlag(ActivityFlags.SingleTop)))
            {
                Device.Launch(intent.Component);
            }
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            if (!Device.Preferences.TryGetValue(name, out var preferences))
            {
                preferences = Device.Preferences[name] = new SharedPreferences();
            }
            return preferences;
        }

        public PM.Permission CheckSelfPermission(string permission)
        {
            return Device.GrantedPermissions.Contains(permission) ? PM.Permission.Granted : PM.Permission.Denied;
        }
    }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        public Intent(Context context, Type type)
        {
            Component = type;
        }

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; set; }
        public Type Component { get; }
        public ActivityFlags Flags { get; private set; }
        public string Type { get; private set; }
        public Net.Uri Data { get; private set; }
        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras[name] = value;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetData(Net.Uri data)
        {
            Data = data;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser).PutExtra(ExtraTitle, title);
            chooser.Extras[ExtraIntent] = target;
            return chooser;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 67108864,
        SingleTop = 536870912
    }

    public class ActivityNotFoundException : Exception
    {
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    internal class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public string GetString(string key, string defValue)
        {
            return values.GetValueOrDefault(key, defValue);
        }

        /// <summary>
        /// Edits land at once in the in-memory store, unlike Android's editor, which holds them
        /// until commit or apply.
        /// </summary>
        public ISharedPreferencesEditor Edit()
        {
            return this;
        }

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            values[key] = value;
            return this;
        }

        public bool Commit()
        {
            return true;
        }
    }

    public enum FileCreationMode
    {
        Private = 0
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string uriString;

        private Uri(string uriString)
        {
            this.uriString = uriString;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return uriString;
        }
    }
}
