/*
 * Maps assembly file names to a TechnologyType so that a resolved API's location can choose its
 * help section. The constructor loads every name from the static arrays into one case-insensitive
 * dictionary. GetAssemblyTechnology rewrites the version segment of the incoming name to the vXX.X
 * placeholder that the entries use, then looks it up exactly. Names not listed, and names whose
 * version segment does not fit the pattern, yield None. Classification is by file name only, so it
 * can differ from the namespace-prefix rules HelpUrlBuilder applies as a fallback.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.HelpAssist
{
    /// <summary>
    /// Built once per HelpUrlBuilder; after the constructor the map is only read.
    /// </summary>
    class KnownAssemblyTechnology
    {
        /// <summary>
        /// The dots are unescaped, so this matches a dot, v, two digits, any character, one digit
        /// and any character. Lib.v12.3.dll contains .v12.3. and becomes Lib.vXX.X.dll. A two-digit
        /// minor number such as .v12.10. does not match, so such names stay unchanged and miss the
        /// map.
        /// </summary>
        const string StrVersionPattern = ".v[0-9][0-9].[0-9].";
        /// <summary>
        /// Must equal the placeholder written in the array entries, or no versioned name would ever
        /// be found.
        /// </summary>
        const string StrVersionReplacementPattern = @".vXX.X.";

        /// <summary>
        /// Classified by file name, so the chart web assemblies whose names begin with XtraCharts
        /// count as AspNet here regardless of their namespaces.
        /// </summary>
        static readonly string[] AspNetAssemblies = new string[] {
            "DevExpress.Web.ASPxEditors.vXX.X.Scripts.dll",
            "DevExpress.Web.ASPxGauges.vXX.X.dll",
            "DevExpress.Web.ASPxGauges.vXX.X.Scripts.dll",
            "DevExpress.Web.ASPxGridView.vXX.X.Scripts.dll",
            "DevExpress.Web.ASPxHtmlEditor.vXX.X.dll",
            "DevExpress.Web.ASPxHtmlEditor.vXX.X.Scripts.dll",
            "DevExpress.Web.ASPxPivotGrid.vXX.X.dll",
            "DevExpress.Web.ASPxPivotGrid.vXX.X.Scripts.dll",
            "DevExpress.Web.ASPxRichEdit.vXX.X.dll",
            "DevExpress.Web.ASPxRichEdit.vXX.X.Scripts.dll",
            "DevExpress.Web.ASPxScheduler.vXX.X.dll",
            "DevExpress.Web.ASPxScheduler.vXX.X.Scripts.dll",
            "DevExpress.Web.ASPxSpellChecker.vXX.X.dll",
            "DevExpress.Web.ASPxSpellChecker.vXX.X.Scripts.dll",
            "DevExpress.Web.ASPxSpreadsheet.vXX.X.dll",
            "DevExpress.Web.ASPxSpreadsheet.vXX.X.Scripts.dll",
            "DevExpress.Web.ASPxTreeList.vXX.X.dll",
            "DevExpress.Web.ASPxTreeList.vXX.X.Scripts.dll",
            "DevExpress.Web.Mvc.vXX.X.dll",
            "DevExpress.Web.Mvc.vXX.X.Scripts.dll",
            "DevExpress.Web.Resources.vXX.X.dll",
            "DevExpress.Web.vXX.X.dll",
            "DevExpress.Web.vXX.X.Scripts.dll",
            "DevExpress.XtraCharts.vXX.X.Web.dll",
            "DevExpress.XtraCharts.vXX.X.Web.Scripts.dll"
        };
        /// <summary>
        /// These names also begin with the Web prefix yet map to AspNetBootstrap, a value the
        /// prefix-based fallback in HelpUrlBuilder never produces.
        /// </summary>
        static readonly string[] AspNetBootstrapAssemblies = new string[] {
            "DevExpress.Web.Bootstrap.vXX.X.dll",
            "DevExpress.Web.Bootstrap.vXX.X.Scripts.dll"
        };
        /// <summary>
        /// A one-name list; it goes through AddKnownAssemblies like the larger arrays.
        /// </summary>
        static readonly string[] CodedUIExtensionAssemblies = new string[] {
            "DevExpress.CodedUIExtension.vXX.X.dll"
        };
        /// <summary>
        /// Shared assemblies map to CoreLibraries, including the Mvvm and XtraCharts ones. For APIs
        /// resolved to these, this lookup is tried before the keyword prefix, which would say WPF
        /// or WindowsForms.
        /// </summary>
        static readonly string[] CoreLibrariesAssemblies = new string[] {
            "DevExpress.Charts.vXX.X.Core.dll",
            "DevExpress.CodeParser.vXX.X.dll",
            "DevExpress.Data.vXX.X.dll",
            "DevExpress.DataAccess.vXX.X.dll",
            "DevExpress.Design.vXX.X.dll",
            "DevExpress.Diagram.vXX.X.Core.dll",
            "DevExpress.Images.vXX.X.dll",
            "DevExpress.Map.vXX.X.Core.dll",
            "DevExpress.Mvvm.vXX.X.DataModel.dll",
            "DevExpress.Mvvm.vXX.X.DataModel.EF6.dll",
            "DevExpress.Mvvm.vXX.X.DataModel.WCF.dll",
            "DevExpress.Mvvm.vXX.X.dll",
            "DevExpress.Mvvm.vXX.X.ViewModel.dll",
            "DevExpress.Office.vXX.X.Core.dll",
            "DevExpress.Pdf.vXX.X.Core.dll",
            "DevExpress.Pdf.vXX.X.Drawing.dll",
            "DevExpress.PivotGrid.vXX.X.Core.dll",
            "DevExpress.Printing.vXX.X.Core.dll",
            "DevExpress.RichEdit.vXX.X.Core.dll",
            "DevExpress.Sparkline.vXX.X.Core.dll",
            "DevExpress.SpellChecker.vXX.X.Core.dll",
            "DevExpress.Spreadsheet.vXX.X.Core.dll",
            "DevExpress.TreeMap.vXX.X.Core.dll",
            "DevExpress.Xpo.vXX.X.dll",
            "DevExpress.Xpo.vXX.X.Extensions.dll",
            "DevExpress.XtraCharts.vXX.X.dll",
            "DevExpress.XtraGauges.vXX.X.Core.dll",
            "DevExpress.XtraScheduler.vXX.X.Core.dll"
        };
        /// <summary>
        /// Core, web and Windows dashboard assemblies all map to Dashboard rather than to their
        /// platform.
        /// </summary>
        static readonly string[] DashboardAssemblies = new string[] {
            "DevExpress.Dashboard.vXX.X.Core.dll",
            "DevExpress.Dashboard.vXX.X.Web.dll",
            "DevExpress.Dashboard.vXX.X.Web.Mvc.dll",
            "DevExpress.Dashboard.vXX.X.Web.Mvc.Scripts.dll",
            "DevExpress.Dashboard.vXX.X.Web.Scripts.dll",
            "DevExpress.Dashboard.vXX.X.Win.dll"
        };
        /// <summary>
        /// A single entry for DocumentServer.
        /// </summary>
        static readonly string[] DocumentServerAssemblies = new string[] {
            "DevExpress.Docs.vXX.X.dll"
        };
        /// <summary>
        /// Keys are compared case-insensitively, so the entry spelled with a lowercase e still
        /// matches a normally cased file name. The list also holds Persistent, EasyTest and
        /// Workflow assemblies, which map to eXpressAppFramework.
        /// </summary>
        static readonly string[] eXpressAppFrameworkAssemblies = new string[] {
            "DevExpress.EasyTest.vXX.X.dll",
            "DevExpress.ExpressApp.AuditTrail.vXX.X.dll",
            "DevExpress.ExpressApp.Chart.vXX.X.dll",
            "DevExpress.ExpressApp.Chart.Web.vXX.X.dll",
            "DevExpress.ExpressApp.Chart.Win.vXX.X.dll",
            "DevExpress.ExpressApp.CloneObject.vXX.X.dll",
            "DevExpress.ExpressApp.ConditionalAppearance.vXX.X.dll",
            "DevExpress.ExpressApp.EF.vXX.X.dll",
            "DevExpress.ExpressApp.FileAttachment.Web.vXX.X.dll",
            "DevExpress.ExpressApp.FileAttachment.Win.vXX.X.dll",
            "DevExpress.ExpressApp.HtmlPropertyEditor.Web.vXX.X.dll",
            "DevExpress.ExpressApp.HtmlPropertyEditor.Win.vXX.X.dll",
            "DevExpress.ExpressApp.Kpi.vXX.X.dll",
            "DevExpress.ExpressApp.Maps.Web.vXX.X.dll",
            "DevExpress.ExpressApp.Notifications.vXX.X.dll",
            "DevExpress.ExpressApp.Notifications.Web.vXX.X.dll",
            "DevExpress.ExpressApp.Notifications.Win.vXX.X.dll",
            "DevExpress.ExpressApp.PivotChart.vXX.X.dll",
            "DevExpress.ExpressApp.PivotChart.Web.vXX.X.dll",
            "DevExpress.ExpressApp.PivotChart.Win.vXX.X.dll",
            "DevExpress.ExpressApp.PivotGrid.vXX.X.dll",
            "DevExpress.ExpressApp.PivotGrid.Web.vXX.X.dll",
            "DevExpress.ExpressApp.PivotGrid.Win.vXX.X.dll",
            "DevExpress.ExpressApp.Reports.vXX.X.dll",
            "DevExpress.ExpressApp.Reports.Web.vXX.X.dll",
            "DevExpress.ExpressApp.Reports.Win.vXX.X.dll",
            "DevExpress.ExpressApp.ReportsV2.vXX.X.dll",
            "DevExpress.ExpressApp.ReportsV2.Web.vXX.X.dll",
            "DevExpress.ExpressApp.ReportsV2.Win.vXX.X.dll",
            "DevExpress.ExpressApp.Scheduler.vXX.X.dll",
            "DevExpress.ExpressApp.Scheduler.Web.vXX.X.dll",
            "DevExpress.ExpressApp.Scheduler.Win.vXX.X.dll",
            "DevExpress.ExpressApp.ScriptRecorder.vXX.X.dll",
            "DevExpress.ExpressApp.ScriptRecorder.Web.vXX.X.dll",
            "DevExpress.ExpressApp.ScriptRecorder.Win.vXX.X.dll",
            "DevExpress.ExpressApp.Security.EF.vXX.X.dll",
            "DevExpress.ExpressApp.Security.vXX.X.dll",
            "DevExpress.ExpressApp.Security.Xpo.vXX.X.dll",
            "DevExpress.ExpressApp.StateMachine.vXX.X.dll",
            "DevExpress.ExpressApp.TreeListEditors.vXX.X.dll",
            "DevExpress.ExpressApp.TreeListEditors.Web.vXX.X.dll",
            "DevExpress.ExpressApp.TreeListEditors.Win.vXX.X.dll",
            "DevExpress.ExpressApp.vXX.X.dll",
            "DevExpress.ExpressApp.Validation.vXX.X.dll",
            "DevExpress.ExpressApp.Validation.Web.vXX.X.dll",
            "DevExpress.ExpressApp.Validation.Win.vXX.X.dll",
            "DevExpress.ExpressApp.ViewVariantsModule.vXX.X.dll",
            "DevExpress.ExpressApp.Web.vXX.X.dll",
            "Devexpress.ExpressApp.Win.vXX.X.dll",
            "DevExpress.ExpressApp.Workflow.vXX.X.dll",
            "DevExpress.ExpressApp.Workflow.Win.vXX.X.dll",
            "DevExpress.ExpressApp.Xpo.vXX.X.dll",
            "DevExpress.Persistent.Base.vXX.X.dll",
            "DevExpress.Persistent.BaseImpl.EF.vXX.X.dll",
            "DevExpress.Persistent.BaseImpl.vXX.X.dll",
            "DevExpress.Workflow.Activities.vXX.X.dll"
        };
        /// <summary>
        /// Besides the Xtra-prefixed controls, Utils, Snap and the DataAccess UI assembly map to
        /// WindowsForms, which the keyword prefix rules alone would not yield.
        /// </summary>
        static readonly string[] WindowsFormsAssemblies = new string[] {
            "DevExpress.DataAccess.vXX.X.UI.dll",
            "DevExpress.Snap.vXX.X.Core.dll",
            "DevExpress.Snap.vXX.X.dll",
            "DevExpress.Snap.vXX.X.Extensions.dll",
            "DevExpress.Utils.vXX.X.dll",
            "DevExpress.Utils.vXX.X.UI.dll",
            "DevExpress.XtraBars.vXX.X.dll",
            "DevExpress.XtraCharts.vXX.X.Extensions.dll",
            "DevExpress.XtraCharts.vXX.X.UI.dll",
            "DevExpress.XtraCharts.vXX.X.Wizard.dll",
            "DevExpress.XtraDiagram.vXX.X.dll",
            "DevExpress.XtraEditors.vXX.X.dll",
            "DevExpress.XtraGauges.vXX.X.Presets.dll",
            "DevExpress.XtraGauges.vXX.X.Win.dll",
            "DevExpress.XtraGrid.vXX.X.dll",
            "DevExpress.XtraLayout.vXX.X.dll",
            "DevExpress.XtraMap.vXX.X.dll",
            "DevExpress.XtraNavBar.vXX.X.dll",
            "DevExpress.XtraPdfViewer.vXX.X.dll",
            "DevExpress.XtraPivotGrid.vXX.X.dll",
            "DevExpress.XtraPrinting.vXX.X.dll",
            "DevExpress.XtraRichEdit.vXX.X.dll",
            "DevExpress.XtraRichEdit.vXX.X.Extensions.dll",
            "DevExpress.XtraScheduler.vXX.X.dll",
            "DevExpress.XtraScheduler.vXX.X.Extensions.dll",
            "DevExpress.XtraScheduler.vXX.X.Reporting.dll",
            "DevExpress.XtraScheduler.vXX.X.Reporting.Extensions.dll",
            "DevExpress.XtraSpellChecker.vXX.X.dll",
            "DevExpress.XtraSpreadsheet.vXX.X.dll",
            "DevExpress.XtraTreeList.vXX.X.dll",
            "DevExpress.XtraTreeMap.vXX.X.dll",
            "DevExpress.XtraVerticalGrid.vXX.X.dll",
            "DevExpress.XtraWizard.vXX.X.dll"
        };
        /// <summary>
        /// Includes the charts designer assembly, whose name lacks the Xpf segment but still maps
        /// to WPF.
        /// </summary>
        static readonly string[] WPFAssemblies = new string[] {
            "DevExpress.Charts.Designer.vXX.X.dll",
            "DevExpress.Xpf.Carousel.vXX.X.dll",
            "DevExpress.Xpf.Charts.vXX.X.dll",
            "DevExpress.Xpf.Controls.vXX.X.dll",
            "DevExpress.Xpf.Core.vXX.X.dll",
            "DevExpress.Xpf.DataAccess.vXX.X.dll",
            "DevExpress.Xpf.Diagram.vXX.X.dll",
            "DevExpress.Xpf.Docking.vXX.X.dll",
            "DevExpress.Xpf.DocumentViewer.vXX.X.Core.dll",
            "DevExpress.Xpf.Gauges.vXX.X.dll",
            "DevExpress.Xpf.Grid.vXX.X.Core.dll",
            "DevExpress.Xpf.Grid.vXX.X.dll",
            "DevExpress.Xpf.Layout.vXX.X.Core.dll",
            "DevExpress.Xpf.LayoutControl.vXX.X.dll",
            "DevExpress.Xpf.Map.vXX.X.dll",
            "DevExpress.Xpf.NavBar.vXX.X.dll",
            "DevExpress.Xpf.PdfViewer.vXX.X.dll",
            "DevExpress.Xpf.PivotGrid.vXX.X.dll",
            "DevExpress.Xpf.Printing.vXX.X.dll",
            "DevExpress.Xpf.PropertyGrid.vXX.X.dll",
            "DevExpress.Xpf.ReportDesigner.vXX.X.dll",
            "DevExpress.Xpf.Ribbon.vXX.X.dll",
            "DevExpress.Xpf.RichEdit.vXX.X.dll",
            "DevExpress.Xpf.Scheduler.vXX.X.dll",
            "DevExpress.Xpf.SpellChecker.vXX.X.dll",
            "DevExpress.Xpf.Spreadsheet.vXX.X.dll",
            "DevExpress.Xpf.TreeMap.vXX.X.dll"
        };
        /// <summary>
        /// Web reporting assemblies map to XtraReports, not AspNet.
        /// </summary>
        static readonly string[] XtraReportsAssemblies = new string[] {
            "DevExpress.XtraReports.vXX.X.dll",
            "DevExpress.XtraReports.vXX.X.Extensions.dll",
            "DevExpress.XtraReports.vXX.X.Service.dll",
            "DevExpress.XtraReports.vXX.X.Web.Azure.dll",
            "DevExpress.XtraReports.vXX.X.Web.dll",
            "DevExpress.XtraReports.vXX.X.Web.Scripts.dll"
        };
        /// <summary>
        /// Unversioned names. ReplaceVersionPart leaves them unchanged, so they match exactly as
        /// written.
        /// </summary>
        static readonly string[] LogifyAssemblies = new string[] {
            "Logify.Client.Core.dll",
            "Logify.Client.Win.dll"
        };
        /// <summary>
        /// Unversioned as well, mapped to WorkingWithSpreadsheetSDK.
        /// </summary>
        static readonly string[] SpreadsheetSDKAssemblies = new string[] {
            "SpreadsheetSDK.dll"
        };
        /// <summary>
        /// Pdf.Core.vXX.X here and Pdf.vXX.X.Core in CoreLibraries are distinct keys, so both
        /// register without a duplicate-key error.
        /// </summary>
        static readonly string[] Win10AppsAssemblies = new string[] {
            "DevExpress.Core.vXX.X.dll",
            "DevExpress.Drawing.vXX.X.dll",
            "DevExpress.Pdf.Core.vXX.X.dll",
            "DevExpress.UI.Xaml.Charts.vXX.X.dll",
            "DevExpress.UI.Xaml.Controls.vXX.X.dll",
            "DevExpress.UI.Xaml.Editors.vXX.X.dll",
            "DevExpress.UI.Xaml.Gauges.vXX.X.dll",
            "DevExpress.UI.Xaml.Grid.vXX.X.dll",
            "DevExpress.UI.Xaml.Layout.vXX.X.dll",
            "DevExpress.UI.Xaml.Map.vXX.X.dll",
            "DevExpress.UI.Xaml.Ribbon.vXX.X.dll",
            "DevExpress.UI.Xaml.vXX.X.dll"
        };
        /// <summary>
        /// Mapped to Xamarin; both names carry the version placeholder.
        /// </summary>
        static readonly string[] XamarinAssemblies = new string[] {
            "DevExpress.Mobile.Core.vXX.X.dll",
            "DevExpress.Mobile.Grid.vXX.X.dll"
        };
        /// <summary>
        /// Unversioned, like the Logify entries. The prefix fallback in HelpUrlBuilder gives the
        /// same Blazor value for Blazor-prefixed keywords.
        /// </summary>
        static readonly string[] BlazorAssemblies = new string[] {
            "DevExpress.Blazor.dll"
        };

        /// <summary>
        /// Created lazily by AddKnownAssembly, and stays null only if no non-empty name was added;
        /// GetAssemblyTechnology checks for that.
        /// </summary>
        Dictionary<string, TechnologyType> map;
        /// <summary>
        /// Each name goes to its own key, so registration order does not change results. A name
        /// present in two arrays would make Dictionary.Add throw here and fail construction, and
        /// with it HelpUrlBuilder's constructor.
        /// </summary>
        public KnownAssemblyTechnology() {
            AddKnownAssemblies(AspNetAssemblies, TechnologyType.AspNet);
            AddKnownAssemblies(AspNetBootstrapAssemblies, TechnologyType.AspNetBootstrap);
            AddKnownAssemblies(CodedUIExtensionAssemblies, TechnologyType.CodedUIExtension);
            AddKnownAssemblies(CoreLibrariesAssemblies, TechnologyType.CoreLibraries);
            AddKnownAssemblies(DashboardAssemblies, TechnologyType.Dashboard);
            AddKnownAssemblies(DocumentServerAssemblies, TechnologyType.DocumentServer);
            AddKnownAssemblies(eXpressAppFrameworkAssemblies, TechnologyType.eXpressAppFramework);
            AddKnownAssemblies(WindowsFormsAssemblies, TechnologyType.WindowsForms);
            AddKnownAssemblies(WPFAssemblies, TechnologyType.WPF);

            AddKnownAssemblies(XtraReportsAssemblies, TechnologyType.XtraReports);
            AddKnownAssemblies(LogifyAssemblies, TechnologyType.Logify);
            AddKnownAssemblies(SpreadsheetSDKAssemblies, TechnologyType.WorkingWithSpreadsheetSDK);

            AddKnownAssemblies(Win10AppsAssemblies, TechnologyType.Win10Apps);
            AddKnownAssemblies(XamarinAssemblies, TechnologyType.Xamarin);
            AddKnownAssemblies(BlazorAssemblies, TechnologyType.Blazor);
        }
        void AddKnownAssemblies(IEnumerable<string> names, TechnologyType technology) {
            foreach(var assemblyName in names) {
                AddKnownAssembly(assemblyName, technology);
            }
        }
        /// <summary>
        /// Empty names are skipped. The map uses InvariantCultureIgnoreCase, so names differing
        /// only in case count as the same key.
        /// </summary>
        void AddKnownAssembly(string name, TechnologyType technology) {
            if(string.IsNullOrEmpty(name))
                return;
            if(map == null)
                map = new Dictionary<string, TechnologyType>(StringComparer.InvariantCultureIgnoreCase);
            map.Add(name, technology);
        }
        /// <summary>
        /// IgnoreCase also rewrites an uppercase V segment. Null or empty input yields an empty
        /// string rather than null.
        /// </summary>
        public string ReplaceVersionPart(string assemblyName) {
            if(string.IsNullOrEmpty(assemblyName))
                return string.Empty;
            return System.Text.RegularExpressions.Regex.Replace(assemblyName, StrVersionPattern, StrVersionReplacementPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }
        /// <summary>
        /// Expects a bare file name; HelpUrlBuilder strips the directory before calling.
        /// Lib.v12.3.dll is looked up as Lib.vXX.X.dll. Unknown names and a missing map both give
        /// None.
        /// </summary>
        public TechnologyType GetAssemblyTechnology(string assemblyName) {
            if(string.IsNullOrEmpty(assemblyName))
                return TechnologyType.None;
            if(map == null)
                return TechnologyType.None;
            assemblyName = ReplaceVersionPart(assemblyName);
            TechnologyType result = TechnologyType.None;
            // TryGetValue resets result on a miss, so the explicit None return below is what
            // callers see for unlisted names.
            if(map.TryGetValue(assemblyName, out result))
                return result;
            return TechnologyType.None;
        }
    }
}
