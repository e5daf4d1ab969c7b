// Entry of the Visual Studio stand-in:
//   DevEnv [--version 16.0] [--website] [--reference DLL]... --f1 KEYWORD
//   DevEnv [--version 16.0] [--website] [--reference DLL]... --command ID [ARGUMENT]
// --website: the project is a web site, with no code model and its references given by VsWebSite.
using System;
using System.Collections.Generic;
using DevExpress.Menu.Package;
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv {
    static class Program {
        const string StrUsage = "DevEnv [--version 16.0] [--website] [--reference DLL]... (--f1 KEYWORD | --command ID [ARGUMENT])";
        static int Main(string[] args) {
            string version = "16.0";
            bool webSite = false;
            List<string> references = new List<string>();
            int index = 0;
            for(; index + 1 < args.Length && args[index] != "--f1" && args[index] != "--command"; index++) {
                if(args[index] == "--version")
                    version = args[++index];
                else if(args[index] == "--reference")
                    references.Add(args[++index]);
                else if(args[index] == "--website")
                    webSite = true;
                else
                    break;
            }
            if(index + 1 >= args.Length || (args[index] != "--f1" && args[index] != "--command")) {
                Console.WriteLine(StrUsage);
                return 1;
            }
            VisualStudio visualStudio = new VisualStudio(version, references);
            visualStudio.WebSite = webSite;
            VSPackage package = new VSPackage();
            package.StartServices(visualStudio, visualStudio, visualStudio);
            if(args[index] == "--f1")
                visualStudio.PressF1(args[index + 1]);
            else
                visualStudio.RunCommand(Convert.ToInt32(args[index + 1], args[index + 1].StartsWith("0x") ? 16 : 10), index + 2 < args.Length ? args[index + 2] : null);
            ((IVsPackage)package).Close();
            return 0;
        }
    }
}
