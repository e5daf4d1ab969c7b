/*
 * Reads a string from a full registry key path. A missing key or value, or one that is not a
 * string, gives null and false.
 */
using Microsoft.Win32;

namespace DevExpress.Notifications {
    public interface IRegistryService {
        bool TryGetLocalMachineStringValue(string keyName, string valueName, out string value);
    }

    public class RegistryServiceImpl : IRegistryService {
        public bool TryGetLocalMachineStringValue(string keyName, string valueName, out string value) {
            value = Registry.GetValue(keyName, valueName, null) as string;
            return value != null;
        }
    }
}
