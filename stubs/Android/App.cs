// Stand-in for Android.App: activities, services and notifications, played on the Device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        internal static readonly XNamespace AndroidNamespace = "http://schemas.android.com/apk/res/android";

        private readonly List<View> views = new List<View>();

        public IReadOnlyList<View> Views { get { return views; } }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Android inflates a compiled layout resource; this stub finds the layout's name by
        /// reflection on the app's Resource class, parses that .axml file from the output folder
        /// and sets only each view's id and text.
        /// </summary>
        public void SetContentView(int layoutResID)
        {
            var resource = GetType().Assembly.GetTypes().First(x => x.Name == "Resource");
            var layout = resource.GetNestedType("Layout").GetFields().First(x => (int)x.GetValue(null) == layoutResID).Name;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", "layout", layout + ".axml");
            Inflate(XDocument.Load(file).Root, null, resource.GetNestedType("Id"));
        }

        private void Inflate(XElement element, View parent, Type ids)
        {
            var view = (View)Activator.CreateInstance(Type.GetType("Android.Widget." + element.Name.LocalName));
            var id = (string)element.Attribute(AndroidNamespace + "id");
            if (id != null)
            {
                view.Id = (int)ids.GetField(id.Substring(id.IndexOf('/') + 1)).GetValue(null);
            }
            if (view is Widget.TextView textView)
            {
                textView.Text = (string)element.Attribute(AndroidNamespace + "text");
            }
            view.Parent = parent;
            views.Add(view);
            foreach (var child in element.Elements())
            {
                Inflate(child, view, ids);
            }
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)views.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Android asks the user and reports later through OnRequestPermissionsResult; this stub at
        /// once grants, with no callback, each requested permission that the app's manifest
        /// declares.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"));
            var declared = manifest.Root.Elements("uses-permission").Select(x => (string)x.Attribute(AndroidNamespace + "name"));
            Device.GrantedPermissions.UnionWith(permissions.Intersect(declared));
        }
    }

    public abstract class Service : Context
    {
        private int foregroundId;

        public abstract IBinder OnBind(Intent intent);

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            return StartCommandResult.Sticky;
        }

        public void StartForeground(int id, Notification notification)
        {
            foregroundId = id;
            Device.NotificationManager.Notify(id, notification);
        }

        public void StopForeground(bool removeNotification)
        {
            if (removeNotification)
            {
                Device.NotificationManager.Cancel(foregroundId);
            }
        }

        public void StopSelf()
        {
            StopService(new Intent(this, GetType()));
        }

        public virtual void OnDestroy()
        {
        }
    }

    public enum StartCommandResult
    {
        Sticky = 1
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2
    }

    public class Notification
    {
        public string Title { get; private set; }
        public string Text { get; private set; }
        public PendingIntent ContentIntent { get; private set; }
        public IReadOnlyList<Action> Actions { get; private set; }

        public class Builder
        {
            private readonly Notification notification = new Notification();
            private readonly List<Action> actions = new List<Action>();

            public Builder(Context context)
            {
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            /// <summary>
            /// The icon is dropped in this stub, and SetOngoing below is ignored too, while Android
            /// keeps both on the notification.
            /// </summary>
            public Builder SetSmallIcon(int icon)
            {
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Builder SetOngoing(bool ongoing)
            {
                return this;
            }

            public Builder AddAction(Action action)
            {
                actions.Add(action);
                return this;
            }

            public Notification Build()
            {
                notification.Actions = actions;
                return notification;
            }
        }

        public class Action
        {
            public string Title { get; private set; }
            public PendingIntent ActionIntent { get; private set; }

            public class Builder
            {
                private readonly Action action = new Action();

                public Builder(int icon, string title, PendingIntent intent)
                {
                    action.Title = title;
                    action.ActionIntent = intent;
                }

                public Action Build()
                {
                    return action;
                }
            }
        }
    }

    public class NotificationManager
    {
        public SortedDictionary<int, Notification> ActiveNotifications { get; } = new SortedDictionary<int, Notification>();

        public void Notify(int id, Notification notification)
        {
            ActiveNotifications[id] = notification;
        }

        public void Cancel(int id)
        {
            ActiveNotifications.Remove(id);
        }
    }

    public class PendingIntent
    {
        private readonly Intent intent;
        private readonly bool toService;

        private PendingIntent(Intent intent, bool toService)
        {
            this.intent = intent;
            this.toService = toService;
        }

        /// <summary>
        /// requestCode and flags are ignored here, so each call makes a new PendingIntent, while
        /// Android uses them to match and update an existing one, as with UpdateCurrent.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(intent, false);
        }

        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(intent, true);
        }

        public void Send()
        {
            if (toService)
            {
                Application.Context.StartService(intent);
            } else
            {
                Application.Context.StartActivity(intent);
            }
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728
    }
}
