/*
 * Records a named event as an info-level message through Log.
 */
namespace DevExpress.Diagnostics.Events {
    public static class EventTracker {
        public static void Send(string eventName) {
            Log.SendInfo("Event: {0}", eventName);
        }
    }
}
