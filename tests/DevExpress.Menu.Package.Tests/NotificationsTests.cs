/*
 * Tests the notifications part of the package: menu command 4757 toggles its check mark and the
 * registry-backed disabled flag and is hidden for 10.0, the client for the version is loaded at
 * start, and NotificationsAssemblyResolver serves matching assemblies from a folder.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;
using DevEnv;
using DevExpress.Notifications;
using Xunit;

namespace DevExpress.Menu.Package.Tests {
    public class NotificationsTests {
        const int NotificationsCommandId = 4757;

        static bool NotificationsAreDisabled() {
            return ClientNotificationService.CheckNotificationsAreDisabled(new RegistryClientNotificationStorage());
        }

        [Fact]
        public void MenuItemTurnsNotificationsOffAndOn() {
            // Enabling first makes the item start checked whatever an earlier run left in the
            // registry.
            ClientNotificationService.EnableNotifications(new RegistryClientNotificationStorage());
            VisualStudio visualStudio = PackageHost.Start();
            MenuCommand item = visualStudio.FindCommand(NotificationsCommandId);
            Assert.True(item.Visible && item.Enabled && item.Checked);
            // Each run flips both the check mark and the stored flag: checked means enabled.
            visualStudio.RunCommand(NotificationsCommandId, null);
            Assert.False(item.Checked);
            Assert.True(NotificationsAreDisabled());
            visualStudio.RunCommand(NotificationsCommandId, null);
            Assert.True(item.Checked);
            Assert.False(NotificationsAreDisabled());
        }

        [Fact]
        public void MenuItemIsHiddenBeforeVisualStudio2013() {
            MenuCommand item = PackageHost.Start("10.0").FindCommand(NotificationsCommandId);
            Assert.False(item.Visible);
            Assert.False(item.Enabled);
        }

        /// <summary>
        /// 16.0 loads the 2019 client stub, whose service logs its start; 15.0 only logs that the
        /// service can't be loaded.
        /// </summary>
        [Theory]
        [InlineData("16.0", "ActivityLog ALE_INFORMATION DevExpressMenu: Notifications client started")]
        [InlineData("15.0", "ActivityLog ALE_INFORMATION DevExpressMenu: Can not load NotificationService")]
        public void ClientOfTheVersionIsLoadedAndStarted(string version, string logged) {
            PackageHost.Start(version);
            Assert.Contains(logged, PackageHost.Output.ToString());
        }

        [Fact]
        public void ResolverFindsOnlyNotificationsAssembliesInItsFolder() {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string client = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DevExpress.Notifications.Client2019.dll");
            Directory.CreateDirectory(folder);
            // Both copies hold the same 2019 client; a load by name gets the DevExpress copy from
            // the folder, while the Other one fails with FileNotFoundException.
            File.Copy(client, Path.Combine(folder, "DevExpress.Notifications.Client2015.dll"));
            File.Copy(client, Path.Combine(folder, "Other.Notifications.Client2015.dll"));
            NotificationsAssemblyResolver resolver = new NotificationsAssemblyResolver(folder);
            resolver.Start();
            try {
                Assert.Equal(Path.Combine(folder, "DevExpress.Notifications.Client2015.dll"),
                    Assembly.Load("DevExpress.Notifications.Client2015, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null").Location);
                Assert.Throws<FileNotFoundException>(() => Assembly.Load("Other.Notifications.Client2015, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"));
            } finally {
                // Stop runs before the folder is deleted, so the resolver doesn't outlive the
                // test.
                resolver.Stop();
                Directory.Delete(folder, true);
            }
        }
    }
}
