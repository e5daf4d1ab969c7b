/*
 * Finds out which Visual Studio version is running, and whether it is at least 12.0, the minimum
 * for user notifications. One overload reads the version string from the DTE automation object.
 * The other maps named releases to version numbers.
 */
using System;
using EnvDTE80;
using DevExpress.Diagnostics;

namespace DevExpress.Notifications.VSPackage {
    class VSVersion {
        public static Version GetVSVersion(object provider) {
            try {
                // If provider does not implement IServiceProvider, the cast throws; the catch
                // below turns that into null.
                EnvDTE.DTE dte = ((IServiceProvider)provider).GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
                if(dte == null)
                    return null;
                // The DTE version string, for example "16.0", parses to Version 16.0; a malformed
                // string throws and is caught.
                return new Version(((DTE2)dte).Version);
            }
            catch(Exception e) {
                Log.SendException(e);
                return null;
            }
        }
        public static Version GetVSVersion(VisualStudioVersion vsVersion) {
            switch(vsVersion) {
                case VisualStudioVersion.VS2002:
                    return new Version("7.0");
                case VisualStudioVersion.VS2003:
                    return new Version("7.1");
                case VisualStudioVersion.VS2005:
                    return new Version("8.0");
                case VisualStudioVersion.VS2008:
                    return new Version("9.0");
                case VisualStudioVersion.VS2010:
                    return new Version("10.0");
                case VisualStudioVersion.VS2012:
                    return new Version("11.0");
                case VisualStudioVersion.VS2013:
                    return new Version("12.0");
                case VisualStudioVersion.VS2015:
                    // The mapping skips from 12.0 to 14.0, so no member yields 13.0.
                    return new Version("14.0");
                case VisualStudioVersion.VS2017:
                    return new Version("15.0");
                case VisualStudioVersion.VS2019:
                    return new Version("16.0");
                // Values cast from integers outside the named members fall back to 1.0.
                default:
                    return new Version("1.0");
            }
        }
        public static bool SupportsUserNotifications(object serviceProvider) {
            Version vsVersion = GetVSVersion(serviceProvider);
            if(vsVersion == null)
                return false;
            // For example, 16.0 passes and 11.0 fails; an unknown version returns false at the
            // null check.
            return vsVersion >= GetVSVersion(VisualStudioVersion.VS2013);
        }
    }
}
