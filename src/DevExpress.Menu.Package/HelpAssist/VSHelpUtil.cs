/*
 * Decides whether Visual Studio help should open online or local content, with a source that
 * depends on the IDE version. For DTE version "10.0" it reads a Help Library config file, and
 * missing data there means local help. For any other version it reads the Visual Studio
 * user-settings registry, and missing data or any error there means online help.
 */
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Configuration;
using System.IO;
using DevExpress.Diagnostics;

namespace DevExpress.HelpAssist {
    static class VSHelpUtil {
        const string StrHelp = "Help";
        const string StrUseOnlineHelp = "UseOnlineHelp";
        static string GetConfigFilePath() {
            string strLocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Gives %LOCALAPPDATA%\Microsoft\HelpLibrary\HelpClient.cfg.
            return Path.Combine(strLocalAppData, Path.Combine(@"Microsoft\HelpLibrary", "HelpClient.cfg"));
        }
        static bool ReadUseOnlineHelpFromConfig() {
            string strConfigFilePath = GetConfigFilePath();
            if(!File.Exists(strConfigFilePath))
                return false;
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
            fileMap.ExeConfigFilename = strConfigFilePath;
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(fileMap,
                ConfigurationUserLevel.None);
            KeyValueConfigurationElement modeSetting = config.AppSettings.Settings["helpmode"];
            string strMode = modeSetting != null ? modeSetting.Value : null;
            // string.Compare treats a null strMode as unequal to "online", so a missing key gives
            // false.
            if(string.Compare(strMode, "online", StringComparison.OrdinalIgnoreCase) == 0)
                return true;
            return false;
        }
        static bool ReadUseOnlineHelpFromRegistry() {
            // True is the default for a missing root key, a missing Help subkey, a null value and
            // a caught exception.
            bool bResult = true;
            try {
                Microsoft.Win32.RegistryKey regKey = VSRegistry.RegistryRoot(__VsLocalRegistryType.RegType_UserSettings);
                if(regKey == null)
                    return bResult;
                Microsoft.Win32.RegistryKey regKeyHelpLocalOnly = regKey.OpenSubKey(StrHelp);
                if(regKeyHelpLocalOnly == null) {
                    regKey.Close();
                    return bResult;
                }
                try {
                    // The default of 1 makes an absent UseOnlineHelp value read as online.
                    object objValue = regKeyHelpLocalOnly.GetValue(StrUseOnlineHelp, 1);
                    if(objValue == null)
                        return bResult;
                    // If the stored value is not an int, the cast throws before bResult is
                    // reassigned. The catch below then logs the error and true is returned.
                    bResult = (((int)objValue) == 1);
                    return bResult;
                }
                finally {
                    regKeyHelpLocalOnly.Close();
                    regKey.Close();
                }
            }
            catch(Exception e) {
                Log.SendException(e);
            }
            return bResult;
        }
        public static bool UseOnlineHelp(DTE2 dte) {
            // Exact string equality is used here, so only "10.0" goes to the config-file path.
            if(dte.Version == "10.0")
                return ReadUseOnlineHelpFromConfig();
            return ReadUseOnlineHelpFromRegistry();
        }
    }
}
