/*
 * Adds a checkable menu command that turns user notifications on and off in registry-backed
 * storage. Start reads the current disabled setting from storage, registers the command with the
 * host's menu command service and sets its check mark. Each click flips the cached flag, writes
 * the new state to storage and refreshes the check mark. The flag is read from storage only once,
 * in Start, and after that the cached value alone drives the toggle.
 */
using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using DevExpress.Diagnostics;
using DevExpress.Menu.Package;

namespace DevExpress.Notifications.VSPackage {
    class NotificationsMenuItem {
        object serviceProvider;

        /// <summary>
        /// Cached copy of the stored setting; the command's Checked state is always its inverse.
        /// </summary>
        bool notificationsDisabled;
        MenuCommand notificationsMenuCommand;

        public NotificationsMenuItem(object serviceProvider) {
            this.serviceProvider = serviceProvider;
        }
        IClientNotificationStorage GetRegistryStorage() {
            RegistryClientNotificationStorage storage = new RegistryClientNotificationStorage();
            return storage;
        }
        bool NotificationsAreDisabled() {
            IClientNotificationStorage storage = GetRegistryStorage();
            return ClientNotificationService.CheckNotificationsAreDisabled(storage);
        }
        void EnableNotifications() {
            Log.SendMessage(LogLevel.Info, "EnableNotifications");
            IClientNotificationStorage storage = GetRegistryStorage();
            ClientNotificationService.EnableNotifications(storage);
        }
        void DisableNotifications() {
            Log.SendMessage(LogLevel.Info, "DisableNotifications");
            IClientNotificationStorage storage = GetRegistryStorage();
            ClientNotificationService.DisableNotifications(storage);
        }
        /// <summary>
        /// Uses command id 4757 in the package's command set. The command is hidden and disabled
        /// when the host VS version does not support user notifications.
        /// </summary>
        MenuCommand CreateMenuCommand() {
            bool visible = VSVersion.SupportsUserNotifications(serviceProvider);
            Guid cmdSet = new Guid(GuidList.guidCmdSetString);
            CommandID commandId = new CommandID(cmdSet, 4757);
            MenuCommand result = new MenuCommand(ehToggleNotifications, commandId);
            result.Visible = visible;
            result.Enabled = visible;
            return result;
        }
        void AddNotificationsCommand() {
            notificationsDisabled = NotificationsAreDisabled();
            // Only an OleMenuCommandService is accepted. If the service is of any other type or is
            // missing, the method returns silently and no command is registered.
            OleMenuCommandService commandService = ((IServiceProvider)serviceProvider).GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if(commandService == null)
                return;
            notificationsMenuCommand = CreateMenuCommand();
            if(notificationsMenuCommand == null)
                return;
            commandService.AddCommand(notificationsMenuCommand);
            UpdateNotificationsMenuCommand();
        }
        void UpdateNotificationsMenuCommand() {
            if(notificationsDisabled)
                Log.SendMessage(LogLevel.Info, "Notifications are disabled");
            else
                Log.SendMessage(LogLevel.Info, "Notifications are enabled");
            notificationsMenuCommand.Checked = !notificationsDisabled;
        }
        void ToggleNotificationsState() {
            // The flag is flipped before storage is written, so the branch below writes the new
            // state rather than the old one.
            notificationsDisabled = !notificationsDisabled;
            if(notificationsDisabled)
                DisableNotifications();
            else
                EnableNotifications();
            UpdateNotificationsMenuCommand();
        }
        void ehToggleNotifications(object sender, EventArgs args) {
            ToggleNotificationsState();
        }
        public void Start() {
            Log.SendMessage(LogLevel.Info, "Adding notifications menu item");
            AddNotificationsCommand();
        }
        /// <summary>
        /// Drops only the provider reference; the registered command stays in place.
        /// </summary>
        public void Stop() {
            serviceProvider = null;
        }
    }
}
