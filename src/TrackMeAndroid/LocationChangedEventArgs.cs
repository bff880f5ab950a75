/*
 * Event data wrapping one Android location fix, raised by the listener and by the client.
 */
using System;
using Android.Locations;

namespace TrackMeAndroid
{
    public class LocationChangedEventArgs : EventArgs
    {
        public Location Location { get; }

        public LocationChangedEventArgs(Location location)
        {
            Location = location;
        }
    }
}
