/*
 * The client's connection states, which drive button visibility and status text.
 */
namespace TrackMeAndroid
{
    public enum TrackMeState
    {
        Disconnected,
        Connecting,
        LocationNotAvailable,
        ConnectionFailed,
        Connected,
        Reconnecting
    }
}
