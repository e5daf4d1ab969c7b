/*
 * Narrows the path-based package resolver to assembly names that begin with the notifications
 * prefix; null or empty names are declined.
 */
using System;

namespace DevExpress.Menu {
    class NotificationsAssemblyResolver : PackageAssemblyResolver {
        private const string StrDevExpressNotifications = "DevExpress.Notifications";
        public NotificationsAssemblyResolver(string path) : base(path) {
        }
        protected override bool CanResolveAssembly(string assemblyName) {
            if(String.IsNullOrEmpty(assemblyName))
                return false;
            // The match is case-sensitive.
            return assemblyName.StartsWith(StrDevExpressNotifications);
        }
    }
}
