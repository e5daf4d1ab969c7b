/*
 * Converts between the TechnologyType enum and fixed string names, in both directions, using one
 * string constant per technology. ToString maps a value to its constant and FromString maps the
 * same constant back, so for every technology except None, FromString(ToString(x)) returns x. A
 * technology missing from either switch falls through to null or None.
 */
namespace DevExpress.HelpAssist {
    static class TechnologyTypeUtil {
        /// <summary>
        /// These are const rather than static readonly because FromString uses them as switch case
        /// labels, which must be compile-time constants. Some names differ from their values, e.g.
        /// StrReportingTech is "XtraReports".
        /// </summary>
        public const string StrWPFTech = "WPF";
        public const string StrWindowsFormsTech = "WindowsForms";
        public const string StrASPNetTech = "AspNet";
        public const string StrASPNetBootstrapTech = "AspNetBootstrap"; 
        public const string StrReportingTech = "XtraReports";
        public const string StrExpressAppTech = "eXpressAppFramework";
        public const string StrCodedUIExtension = "CodedUIExtension";
        public const string StrCoreLibraries = "CoreLibraries";
        public const string StrDashboard = "Dashboard";
        public const string StrDocumentServer = "DocumentServer";
        public const string StrLogify = "Logify";
        public const string StrWin10Apps = "Win10Apps";
        public const string StrWorkingWithSpreadsheetSDK = "WorkingWithSpreadsheetSDK";
        public const string StrXamarin = "Xamarin";
        public const string StrBlazor = "Blazor";
        /// <summary>
        /// Because it is named ToString, technology.ToString() binds to the enum's own instance
        /// ToString and returns the member name. This mapping runs only when called as
        /// TechnologyTypeUtil.ToString(technology). The result is null both for None and for any
        /// value outside the listed cases, so callers must expect null.
        /// </summary>
        public static string ToString(this TechnologyType technology) {
            switch (technology) {
                case TechnologyType.None:
                    return null;
                case TechnologyType.WPF:
                    return StrWPFTech;
                case TechnologyType.WindowsForms:
                    return StrWindowsFormsTech;
                case TechnologyType.AspNet:
                    return StrASPNetTech;
                case TechnologyType.XtraReports:
                    return StrReportingTech;
                case TechnologyType.eXpressAppFramework:
                    return StrExpressAppTech;
                case TechnologyType.CodedUIExtension:
                    return StrCodedUIExtension;
                case TechnologyType.CoreLibraries:
                    return StrCoreLibraries;
                case TechnologyType.Dashboard:
                    return StrDashboard;
                case TechnologyType.DocumentServer:
                    return StrDocumentServer;
                case TechnologyType.Logify:
                    return StrLogify;
                case TechnologyType.Win10Apps:
                    return StrWin10Apps;
                case TechnologyType.WorkingWithSpreadsheetSDK:
                    return StrWorkingWithSpreadsheetSDK;
                case TechnologyType.Xamarin:
                    return StrXamarin;
                case TechnologyType.AspNetBootstrap:
                    return StrASPNetBootstrapTech;
                case TechnologyType.Blazor:
                    return StrBlazor;
                // An undefined value such as (TechnologyType)999 lands here and gets null, the
                // same as None.
                default:
                    return null;
            }
        }
        /// <summary>
        /// Parses the names produced by ToString back into the enum. Any input it does not
        /// recognise gives None rather than an exception.
        /// </summary>
        public static TechnologyType FromString(string technology) {
            // Null and "" both short-circuit to None before the switch.
            if(string.IsNullOrEmpty(technology)) {
                return TechnologyType.None;
            }
            // C# string switches compare ordinally and are case-sensitive, so "wpf" does not match
            // "WPF" and falls to None.
            switch(technology) {
                case StrWPFTech:
                    return TechnologyType.WPF;
                case StrWindowsFormsTech:
                    return TechnologyType.WindowsForms;
                case StrASPNetTech:
                    return TechnologyType.AspNet;
                case StrReportingTech:
                    return TechnologyType.XtraReports;
                case StrExpressAppTech:
                    return TechnologyType.eXpressAppFramework;
                case StrCodedUIExtension:
                    return TechnologyType.CodedUIExtension;
                case StrCoreLibraries:
                    return TechnologyType.CoreLibraries;
                case StrDashboard:
                    return TechnologyType.Dashboard;
                case StrDocumentServer:
                    return TechnologyType.DocumentServer;
                case StrLogify:
                    return TechnologyType.Logify;
                case StrWin10Apps:
                    return TechnologyType.Win10Apps;
                case StrWorkingWithSpreadsheetSDK:
                    return TechnologyType.WorkingWithSpreadsheetSDK;
                case StrXamarin:
                    return TechnologyType.Xamarin;
                case StrASPNetBootstrapTech:
                    return TechnologyType.AspNetBootstrap;
                case StrBlazor:
                    return TechnologyType.Blazor;
                default:
                    return TechnologyType.None;
            }
        }
    }
}
