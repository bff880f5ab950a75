// Stand-in for the phone: starts TrackMe's launcher activity on the Android stand-in, prints its screen,
// and plays the user and the device from typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Locations;
using TrackMeAndroid;

namespace Phone
{
    public static class Program
    {
        private const string Help = "commands: tap ID | fix PROVIDER LATITUDE LONGITUDE ACCURACY | notifications | notification ID [ACTION] | back | activities | toasts | screen | quit";

        private static readonly Dictionary<int, string> idNames = typeof(Resource.Id).GetFields().ToDictionary(x => (int)x.GetValue(null), x => x.Name);

        public static void Main(string[] args)
        {
            if (args.Contains("--no-location"))
            {
                Device.LocationManager.AllProviders.Clear();
            }
            if (args.Contains("--no-browser"))
            {
                Device.HandledActions.Remove(Intent.ActionView);
            }
            // A phone starts the activity its manifest marks as launcher; here it is found by
            // reflection, by the MainLauncher flag of its Activity attribute.
            Device.Launch(typeof(MainActivity).Assembly.GetTypes().First(x => x.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
            Console.WriteLine(Help);
            PrintScreen();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                switch (words.FirstOrDefault())
                {
                    case "tap":
                        var view = Device.Activities.LastOrDefault()?.Views.FirstOrDefault(x => idNames.GetValueOrDefault(x.Id) == words[1]);
                        if (view != null && view.IsShown && view.Enabled)
                        {
                            view.PerformClick();
                        }
                        break;
                    case "fix":
                        Device.LocationManager.SetTestProviderLocation(words[1], new Location(words[1])
                        {
                            Latitude = double.Parse(words[2], CultureInfo.InvariantCulture),
                            Longitude = double.Parse(words[3], CultureInfo.InvariantCulture),
                            Accuracy = float.Parse(words[4], CultureInfo.InvariantCulture)
                        });
                        break;
                    case "notifications":
                        foreach (var (id, notification) in Device.NotificationManager.ActiveNotifications)
                        {
                            var actions = string.Join(", ", notification.Actions.Select(x => $"[{x.Title}]"));
                            Console.WriteLine($"notification {id}: {notification.Title} | {notification.Text} {actions}");
                        }
                        break;
                    case "notification":
                        var tapped = Device.NotificationManager.ActiveNotifications[int.Parse(words[1])];
                        var action = string.Join(" ", words.Skip(2));
                        (action == "" ? tapped.ContentIntent : tapped.Actions.First(x => x.Title == action).ActionIntent).Send();
                        break;
                    case "back":
                        Device.Back();
                        break;
                    case "activities":
                        Device.StartedIntents.ForEach(x => Console.WriteLine("started: " + Describe(x)));
                        break;
                    case "toasts":
                        Device.Toasts.ForEach(x => Console.WriteLine("toast: " + x));
                        break;
                    case "screen":
                        break;
                    case "quit":
                        return;
                    default:
                        Console.WriteLine(Help);
                        break;
                }
                PrintScreen();
            }
        }

        private static void PrintScreen()
        {
            var activity = Device.Activities.LastOrDefault();
            Console.WriteLine(activity == null ? "-- home screen --" : $"-- {activity.GetType().Name} --");
            foreach (var view in activity?.Views.Where(x => idNames.ContainsKey(x.Id)) ?? [])
            {
                var text = (view as Android.Widget.TextView)?.Text;
                Console.WriteLine($"{idNames[view.Id],-24} {(view.IsShown ? "shown " : "hidden")} {(view.Enabled ? "" : "disabled ")}{text}");
            }
        }

        private static string Describe(Intent intent)
        {
            var extras = intent.Extras.Select(x => $"{x.Key}={(x.Value is Intent inner ? "{" + Describe(inner) + "}" : x.Value)}");
            return string.Join(" ", new[] { intent.Action ?? intent.Component?.Name, intent.Type, intent.Data?.ToString() }.Concat(extras).Where(x => x != null));
        }
    }
}
