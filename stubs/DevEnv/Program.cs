// Entry of the Visual Studio stand-in:
//   DevEnv [OPTION]... --f1 [KEYWORD]
//   DevEnv [OPTION]... --command ID [ARGUMENT]
// Options: --version 16.0; --reference DLL, repeated; --website: the project is a web site, with no code
// model and its references given by VsWebSite; --document FILE LINE:COLUMN: the active document and its caret.
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Menu.Package;
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv {
    static class Program {
        const string StrUsage = "DevEnv [--version 16.0] [--website] [--reference DLL]... [--document FILE LINE:COLUMN] (--f1 [KEYWORD] | --command ID [ARGUMENT])";
        static int Main(string[] args) {
            string version = "16.0";
            bool webSite = false;
            List<string> references = new List<string>();
            string[] document = null;
            int index = 0;
            for(; index < args.Length && args[index] != "--f1" && args[index] != "--command"; index++) {
                if(args[index] == "--version")
                    version = args[++index];
                else if(args[index] == "--reference")
                    references.Add(args[++index]);
                else if(args[index] == "--website")
                    webSite = true;
                else if(args[index] == "--document")
                    document = new[] { args[++index], args[++index] };
                else
                    break;
            }
            if(index >= args.Length || (args[index] == "--command" && index + 1 >= args.Length)) {
                Console.WriteLine(StrUsage);
                return 1;
            }
            VisualStudio visualStudio = new VisualStudio(version, references);
            visualStudio.WebSite = webSite;
            if(document != null)
                visualStudio.OpenDocument(document[0], int.Parse(document[1].Split(':')[0]), int.Parse(document[1].Split(':')[1]));
            VSPackage package = new VSPackage();
            package.StartServices(visualStudio, visualStudio, visualStudio);
            if(args[index] == "--f1")
                visualStudio.PressF1(args.Skip(index + 1).ToArray());
            else
                visualStudio.RunCommand(Convert.ToInt32(args[index + 1], args[index + 1].StartsWith("0x") ? 16 : 10), index + 2 < args.Length ? args[index + 2] : null);
            ((IVsPackage)package).Close();
            return 0;
        }
    }
}
