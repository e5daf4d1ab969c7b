/*
 * Keeps a per-user "NotificationsDisabled" flag, stored as "1" or "0" under a registry key.
 * ClientNotificationService reads and writes the flag only through IClientNotificationStorage.
 * RegistryClientNotificationStorage puts that storage in the registry, reading through
 * RegistryServiceImpl and writing with Registry.SetValue.
 */
using Microsoft.Win32;

namespace DevExpress.Notifications {
    public interface IClientNotificationStorage {
        string GetValue(string name);
        void SetValue(string name, string value);
    }

    public class RegistryClientNotificationStorage : IClientNotificationStorage {
        const string StrRegKey = @"HKEY_CURRENT_USER\SOFTWARE\DevExpress\Notifications";
        public string GetValue(string name) {
            string value;
            // The key path names HKEY_CURRENT_USER, so the value is read from the current user's
            // hive; a missing key or value gives null.
            new RegistryServiceImpl().TryGetLocalMachineStringValue(StrRegKey, name, out value);
            return value;
        }
        public void SetValue(string name, string value) {
            Registry.SetValue(StrRegKey, name, value);
        }
    }

    public static class ClientNotificationService {
        const string StrNotificationsDisabled = "NotificationsDisabled";
        const string StrTrue = "1";
        const string StrFalse = "0";
        public static bool CheckNotificationsAreDisabled(IClientNotificationStorage storage) {
            // Null, or any text other than "1", counts as enabled.
            return storage.GetValue(StrNotificationsDisabled) == StrTrue;
        }
        public static void EnableNotifications(IClientNotificationStorage storage) {
            storage.SetValue(StrNotificationsDisabled, StrFalse);
        }
        public static void DisableNotifications(IClientNotificationStorage storage) {
            storage.SetValue(StrNotificationsDisabled, StrTrue);
        }
    }
}
