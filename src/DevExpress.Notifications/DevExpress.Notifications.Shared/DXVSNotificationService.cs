/*
 * Wraps a notification service implementation that is loaded at run time from a client assembly
 * chosen by the running Visual Studio version. Start picks the assembly name, loads a factory type
 * from that assembly by its full name, creates the service from it and starts the service. Stop
 * forwards to the same instance. If loading fails, the wrapper logs a message and then does
 * nothing, so a later Stop has no effect.
 */
using System;
using DevExpress.Diagnostics;

namespace DevExpress.Notifications.VSPackage {
    public class DXVSNotificationService {

        const string StrDevExpressNotificationsClient = "DevExpress.Notifications.Client";
        const string StrDevExpressNotificationsClient2015 = "DevExpress.Notifications.Client2015";
        const string StrDevExpressNotificationsClient2017 = "DevExpress.Notifications.Client2017";
        const string StrDevExpressNotificationsClient2019 = "DevExpress.Notifications.Client2019";
        const string StrDXVSNotificationServiceFactory = "DevExpress.Notifications.Client.DXVSNotificationServiceFactory";

        IDXVSNotificationService serviceImpl;

        /// <summary>
        /// Returns null when no factory could be loaded, and Start treats that as the service being
        /// unavailable.
        /// </summary>
        IDXVSNotificationService LoadDXVSNotificationService(object serviceProvider) {
            string notificationsClientAssemblyName = GetNotificationsClientAssemblyName(serviceProvider);
            ServiceFactoryLoader serviceFactoryLoader = new ServiceFactoryLoader();
            IDXVSNotificationServiceFactory factory = serviceFactoryLoader.LoadServiceFactory<IDXVSNotificationServiceFactory>(notificationsClientAssemblyName, StrDXVSNotificationServiceFactory);
            if(factory == null)
                return null;
            return factory.CreateDXVSNotificationService();
        }
        /// <summary>
        /// Compares the running VS version with the 2015, 2017 and 2019 versions in turn. Any other
        /// version, older or newer, falls back to the unsuffixed client assembly name.
        /// </summary>
        internal string GetNotificationsClientAssemblyName(object serviceProvider) {
            Version vsVersion = VSVersion.GetVSVersion(serviceProvider);
            if(vsVersion == VSVersion.GetVSVersion(VisualStudioVersion.VS2015))
                return StrDevExpressNotificationsClient2015;
            if(vsVersion == VSVersion.GetVSVersion(VisualStudioVersion.VS2017))
                return StrDevExpressNotificationsClient2017;
            if(vsVersion == VSVersion.GetVSVersion(VisualStudioVersion.VS2019))
                return StrDevExpressNotificationsClient2019;
            else
                return StrDevExpressNotificationsClient;

        }

        public void Start(object serviceProvider) {
            serviceImpl = LoadDXVSNotificationService(serviceProvider);
            if(serviceImpl == null) {
                Log.SendMessage(LogLevel.Info, "Can not load NotificationService");
                return;
            }
            serviceImpl.Start(serviceProvider);
        }

        /// <summary>
        /// Does nothing when Start never ran or when loading failed, because serviceImpl is then
        /// null.
        /// </summary>
        public void Stop() {
            if(serviceImpl == null)
                return;
            serviceImpl.Stop();
        }
    }
}
