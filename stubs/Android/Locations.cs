// Stand-in for Android.Locations: the device's gps (fine) and network (coarse) providers and their fixes.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Locations
{
    public class LocationManager
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        private readonly ConcurrentDictionary<ILocationListener, string> listeners = new ConcurrentDictionary<ILocationListener, string>();
        private readonly Dictionary<string, Location> lastKnownLocations = new Dictionary<string, Location>();

        public List<string> AllProviders { get; } = new List<string> { GpsProvider, NetworkProvider };

        /// <summary>
        /// Android loosens the criteria when none match; here a Fine request without gps gives
        /// null, and enabledOnly is ignored.
        /// </summary>
        public string GetBestProvider(Criteria criteria, bool enabledOnly)
        {
            var provider = criteria.Accuracy == Accuracy.Fine ? GpsProvider : NetworkProvider;
            return AllProviders.Contains(provider) ? provider : null;
        }

        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            listeners[listener] = provider;
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            listeners.TryRemove(listener, out _);
        }

        public Location GetLastKnownLocation(string provider)
        {
            return lastKnownLocations.GetValueOrDefault(provider);
        }

        /// <summary>
        /// No test provider needs adding first, and listeners get the fix at once on the caller's
        /// thread.
        /// </summary>
        public void SetTestProviderLocation(string provider, Location location)
        {
            lastKnownLocations[provider] = location;
            foreach (var listener in listeners.Where(x => x.Value == provider).Select(x => x.Key).ToList())
            {
                listener.OnLocationChanged(location);
            }
        }
    }

    public class Location
    {
        public Location(string provider)
        {
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float Accuracy { get; set; }
    }

    public class Criteria
    {
        public Accuracy Accuracy { get; set; }
    }

    public enum Accuracy
    {
        Fine = 1,
        Coarse = 2
    }

    public enum Availability
    {
        OutOfService = 0,
        TemporarilyUnavailable = 1,
        Available = 2
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }
}
