/*
 * Wraps the Android LocationManager so that location updates run at one of two precisions: coarse
 * (every 120 s or 100 m) or fine (every 30 s or 50 m). TryStart picks a provider for each
 * precision and registers for updates, SetIsFine switches precision while running, and Stop
 * unregisters. Every fix is cached and raised as LocationChanged, and PublishLastKnownLocation
 * replays the cached fix or the coarse provider's last known one. Start and Stop must alternate,
 * and the calls that need a running listener throw otherwise.
 */
using System;
using Android.Locations;
using Android.OS;
using Android.Runtime;

namespace TrackMeAndroid
{
    public class LocationListener : Java.Lang.Object, ILocationListener
    {
        /// <summary>
        /// Minimum time in milliseconds and minimum distance in metres between updates; the derived
        /// properties below pick the fine or the coarse pair according to isFine.
        /// </summary>
        private const long FINE_MIN_TIME = 30000;
        private const long COARSE_MIN_TIME = 120000;
        private const float FINE_MIN_DISTANCE = 50;
        private const float COARSE_MIN_DISTANCE = 100;

        public event EventHandler<LocationChangedEventArgs> LocationChanged;

        private readonly LocationManager locationManager;
        private bool started = false;
        private string coarseProvider;
        private string fineProvider;
        private bool isFine = false;
        private string provider { get { return isFine ? fineProvider : coarseProvider; } }
        private long minTime { get { return isFine ? FINE_MIN_TIME : COARSE_MIN_TIME; } }
        private float minDistance { get { return isFine ? FINE_MIN_DISTANCE : COARSE_MIN_DISTANCE; } }
        private Location lastLocation;

        public LocationListener(LocationManager locationManager)
        {
            this.locationManager = locationManager;
        }

        public void SetIsFine(bool isFine)
        {
            // Setting the current value again does nothing, so it causes no needless
            // re-registration.
            if (this.isFine == isFine) { return; }

            this.isFine = isFine;
            if (started)
            {   // Update the location criteria if needed
                // Removing first replaces the old registration instead of adding a second one; for
                // example, switching to fine registers the fine provider at 30000 ms and 50 m.
                locationManager.RemoveUpdates(this);
                locationManager.RequestLocationUpdates(provider, minTime, minDistance, this);
            }
        }

        public bool TryStart()
        {
            if (started) { throw new InvalidOperationException("Already started"); }

            var coarseCriteria = new Criteria() { Accuracy = Accuracy.Coarse };
            // Passing false lets a provider be chosen even if it is currently disabled; null means
            // no provider matches the criteria.
            coarseProvider = locationManager.GetBestProvider(coarseCriteria, false);
            var fineCriteria = new Criteria() { Accuracy = Accuracy.Fine };
            fineProvider = locationManager.GetBestProvider(fineCriteria, false);
            if (coarseProvider != null && fineProvider != null)
            {
                started = true;
                locationManager.RequestLocationUpdates(provider, minTime, minDistance, this);
                return true;
            } else
            {
                return false;
            }
        }

        public void Stop()
        {
            if (!started) { throw new InvalidOperationException("Not started"); }
            started = false;
            // Clearing the cache stops a later start from republishing a fix from the previous
            // run.
            lastLocation = null;
            locationManager.RemoveUpdates(this);
        }

        public void PublishLastKnownLocation()
        {
            if (!started) { throw new InvalidOperationException("Not started"); }
            if (lastLocation == null)
            {
                // With no fix received yet, this falls back to the coarse provider's last known
                // location, which may also be null, in which case nothing is raised.
                lastLocation = locationManager.GetLastKnownLocation(coarseProvider);
            }
            if (lastLocation != null)
            {
                LocationChanged?.Invoke(this, new LocationChangedEventArgs(lastLocation));
            }
        }

        public void OnLocationChanged(Location location)
        {
            lastLocation = location;
            LocationChanged?.Invoke(this, new LocationChangedEventArgs(location));
        }

        public void OnProviderDisabled(string provider) { }
        public void OnProviderEnabled(string provider) { }
        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras) { }
    }
}
