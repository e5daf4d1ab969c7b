using System;
using System.IO;
using DevEnv;
using DevExpress.Menu.Package;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DevExpress.Menu.Package.Tests {
    // Starts the package as Visual Studio does, through VSPackage.StartServices and the stand-in host.
    static class PackageHost {
        public const string NotificationsKey = @"HKEY_CURRENT_USER\SOFTWARE\DevExpress\Notifications";
        public const string Utm = "?utm_source=visualstudio&utm_medium=DXHelpAssistant&utm_campaign=onlinehelp";
        public static StringWriter Output { get; private set; }

        public static VisualStudio Start(string version = "16.0", string reference = "DevExpress.XtraGrid.v19.1.dll") {
            Registry.SetValue(NotificationsKey, "CanUseActivityXml", "1");
            Output = new StringWriter();
            Console.SetOut(Output);
            VisualStudio visualStudio = new VisualStudio(version, new[] { reference });
            new VSPackage().StartServices(visualStudio, visualStudio, visualStudio);
            return visualStudio;
        }
        /// <summary>
        /// Gives the first "Browser: " line without its prefix and without the \r left by splitting
        /// on \n; null if no URL was opened.
        /// </summary>
        public static string OpenedUrl() {
            foreach(string line in Output.ToString().Split('\n'))
                if(line.StartsWith("Browser: "))
                    return line.Substring("Browser: ".Length).TrimEnd('\r');
            return null;
        }
    }
}
