using DevExpress.Notifications;
using Xunit;

namespace DevExpress.Menu.Package.Tests {
    public class NotificationsTests {
        [Fact]
        public void StateOutlivesItsStorageObject() {
            ClientNotificationService.DisableNotifications(new RegistryClientNotificationStorage());
            Assert.True(ClientNotificationService.CheckNotificationsAreDisabled(new RegistryClientNotificationStorage()));
            ClientNotificationService.EnableNotifications(new RegistryClientNotificationStorage());
            Assert.False(ClientNotificationService.CheckNotificationsAreDisabled(new RegistryClientNotificationStorage()));
        }

        [Fact]
        public void MissingClientAssemblyGivesNoFactory() {
            Assert.Null(new ServiceFactoryLoader().LoadServiceFactory<IDXVSNotificationServiceFactory>(
                "DevExpress.Notifications.Client1999", "DevExpress.Notifications.Client.DXVSNotificationServiceFactory"));
        }
    }
}
