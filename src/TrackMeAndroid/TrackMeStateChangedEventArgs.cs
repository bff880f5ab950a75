/*
 * Event data holding the new state whenever the client's state actually changes.
 */
namespace TrackMeAndroid
{
    public class TrackMeStateChangedEventArgs
    {
        public TrackMeState State { get; }

        public TrackMeStateChangedEventArgs(TrackMeState state)
        {
            State = state;
        }
    }
}
