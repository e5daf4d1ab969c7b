// The Visual Studio stand-in: a plain host for the package, not a rebuild of Visual Studio. It hands
// the package its services and DTE, fires F1, invokes commands and prints what Visual Studio would show.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.HelpAssist;
using DevExpress.Menu.Package;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv {
    public class VisualStudio : IServiceProvider, IEnvDTEProvider, IBrowserStart {
        const string StandardCommandSet97 = "{5EFC7975-14BC-11CF-9B2B-00AA00573819}";
        const int F1HelpCommandId = 0x179;
        readonly OleMenuCommandService commandService;
        readonly object activityLog;
        readonly DTE2 dte;
        _dispCommandEvents_BeforeExecuteEventHandler beforeExecute;

        public VisualStudio(string version, IEnumerable<string> references) {
            Keywords = new string[0];
            commandService = new OleMenuCommandService(this);
            // Entries are printed to the console instead of being written to Visual Studio's
            // activity log.
            activityLog = new ComObject(typeof(IVsActivityLog)) {
                { "LogEntry", args => Print("ActivityLog {0} {1}: {2}", (__ACTIVITYLOG_ENTRYTYPE)(uint)args[0], args[1], args[2]) }
            }.GetTransparentProxy();
            dte = (DTE2)CreateDTE(version, references.Select(FindReference).ToArray());
        }
        public string[] Keywords { get; set; }
        public bool WebSite { get; set; }
        public string DocumentPath { get; private set; }
        public int CaretLine { get; private set; }
        public int CaretColumn { get; private set; }

        public void OpenDocument(string path, int caretLine, int caretColumn) {
            DocumentPath = Path.GetFullPath(path);
            CaretLine = caretLine;
            CaretColumn = caretColumn;
        }

        static string FindReference(string path) {
            return Path.GetFullPath(File.Exists(path) ? path : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path));
        }
        static object Print(string format, params object[] args) {
            Console.WriteLine(format, args);
            return VSConstants.S_OK;
        }
        static object AssemblyReference(string path) {
            return new ComObject(typeof(VsWebSite.AssemblyReference)) {
                { "get_FullPath", args => path },
                { "get_StrongName", args => AssemblyName.GetAssemblyName(path).FullName }
            }.GetTransparentProxy();
        }
        object CreateDTE(string version, string[] references) {
            object webSite = new ComObject(typeof(VsWebSite.VSWebSite)) {
                { "get_References", args => new ComObject(typeof(VsWebSite.AssemblyReferences)) {
                    { "get_Count", a => references.Length },
                    { "Item", a => AssemblyReference(references[(int)a[0] - 1]) }
                }.GetTransparentProxy() }
            }.GetTransparentProxy();
            object project = new ComObject(typeof(Project)) {
                { "get_CodeModel", args => WebSite ? null : CodeModel.Create(references.Select(Assembly.LoadFrom)) },
                { "get_Object", args => WebSite ? webSite : null }
            }.GetTransparentProxy();
            object projectItem = new ComObject(typeof(ProjectItem)) {
                { "get_ContainingProject", args => project }
            }.GetTransparentProxy();
            object commandEvents = new ComObject(typeof(CommandEvents)) {
                { "add_BeforeExecute", args => { beforeExecute += (_dispCommandEvents_BeforeExecuteEventHandler)args[0]; return null; } },
                { "remove_BeforeExecute", args => { beforeExecute -= (_dispCommandEvents_BeforeExecuteEventHandler)args[0]; return null; } }
            }.GetTransparentProxy();
            object keyword = new ComObject(typeof(ContextAttribute)) {
                { "get_Name", args => "keyword" },
                { "get_Values", args => Keywords }
            }.GetTransparentProxy();
            ComObject highPriorityAttributes = ComObject.Collection(typeof(ContextAttributes), () => new object[0]);
            ComObject contextAttributes = ComObject.Collection(typeof(ContextAttributes), () => new[] { keyword });
            // Refresh does nothing on either collection, and the attributes hold only the keywords
            // last set on Keywords, whereas Visual Studio refreshes them from the current editor
            // context.
            highPriorityAttributes.Add("Refresh", args => null);
            contextAttributes.Add("Refresh", args => null);
            contextAttributes.Add("get_HighPriorityAttributes", args => highPriorityAttributes.GetTransparentProxy());
            return new ComObject(typeof(DTE2), typeof(DTE)) {
                { "get_Version", args => version },
                { "get_ContextAttributes", args => contextAttributes.GetTransparentProxy() },
                { "get_Events", args => new ComObject(typeof(Events)) { { "get_CommandEvents", a => commandEvents } }.GetTransparentProxy() },
                { "get_ActiveWindow", args => new ComObject(typeof(Window)) { { "get_Project", a => project } }.GetTransparentProxy() },
                { "get_ActiveDocument", args => DocumentPath == null ? null : CreateDocument(projectItem) }
            }.GetTransparentProxy();
        }
        object CreateDocument(object projectItem) {
            // GetText ignores the end point passed to it and rereads the whole file from disk,
            // whereas EditPoint.GetText returns the editor buffer's text between the two points.
            // StartPoint and EndPoint are also the same object here.
            object point = new ComObject(typeof(TextPoint)) {
                { "CreateEditPoint", args => new ComObject(typeof(EditPoint)) {
                    { "GetText", a => File.ReadAllText(DocumentPath) }
                }.GetTransparentProxy() }
            }.GetTransparentProxy();
            object selection = new ComObject(typeof(TextSelection)) {
                { "get_ActivePoint", args => new ComObject(typeof(VirtualPoint)) {
                    { "get_Line", a => CaretLine },
                    { "get_LineCharOffset", a => CaretColumn }
                }.GetTransparentProxy() }
            }.GetTransparentProxy();
            object textDocument = new ComObject(typeof(TextDocument)) {
                { "get_StartPoint", args => point },
                { "get_EndPoint", args => point },
                { "get_Selection", args => selection }
            }.GetTransparentProxy();
            return new ComObject(typeof(Document)) {
                { "get_ProjectItem", args => projectItem },
                { "get_FullName", args => DocumentPath },
                { "Object", args => (string)args[0] == "TextDocument" ? textDocument : null }
            }.GetTransparentProxy();
        }

        public object GetService(Type serviceType) {
            if(serviceType == typeof(IMenuCommandService))
                return commandService;
            if(serviceType == typeof(SVsActivityLog))
                return activityLog;
            if(serviceType == typeof(DTE))
                return dte;
            // Any other service type gives null here, whereas the Visual Studio shell offers many
            // more services.
            return null;
        }
        public DTE2 GetDTEObject() {
            return dte;
        }
        public void Start(string url) {
            Print("Browser: {0}", url);
        }

        public bool PressF1(params string[] keywords) {
            Keywords = keywords;
            bool cancelDefault = false;
            // Only BeforeExecute handlers run; no AfterExecute event fires and no help window
            // opens, and a console line is printed instead.
            if(beforeExecute != null)
                beforeExecute(StandardCommandSet97, F1HelpCommandId, null, null, ref cancelDefault);
            Print(cancelDefault ? "F1: Visual Studio's own help cancelled" : "F1: Visual Studio's own help shown");
            return cancelDefault;
        }
        public MenuCommand FindCommand(int id) {
            return commandService.FindCommand(new CommandID(GuidList.guidCmdSet, id));
        }
        public void RunCommand(int id, object argument) {
            MenuCommand command = FindCommand(id);
            if(command == null) {
                Print("Command {0}: not found", id);
                return;
            }
            if(command.Enabled)
                command.Invoke(argument);
            Print("Command {0}: Visible {1}, Enabled {2}, Checked {3}", id, command.Visible, command.Enabled, command.Checked);
        }
    }
}
