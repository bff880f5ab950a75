/*
 * Shared intent action strings and the foreground notification id used by the activity and the
 * location service.
 */
namespace TrackMeAndroid
{
    public static class Constants
    {
        public const string StartService = "TrackMe.action.START_SERVICE";
        public const string StopService = "TrackMe.action.STOP_SERVICE";
        public const int ServiceRunningNotificationId = 10000;

        public const string ActionMainActivity = "TrackMe.action.MAIN_ACTIVITY";
    }
}
