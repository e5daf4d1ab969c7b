// Stand-in for DevExpress's notifications client for Visual Studio 2019, which in the product talks to
// DevExpress's notification server: its service only logs that it starts and stops.
using DevExpress.Diagnostics;

namespace DevExpress.Notifications.Client {
    public class DXVSNotificationServiceFactory : IDXVSNotificationServiceFactory {
        public IDXVSNotificationService CreateDXVSNotificationService() {
            return new NotificationService();
        }

        class NotificationService : IDXVSNotificationService {
            public void Start(object serviceProvider) {
                Log.SendInfo("Notifications client started");
            }
            public void Stop() {
                Log.SendInfo("Notifications client stopped");
            }
        }
    }
}
