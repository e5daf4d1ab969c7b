// Entry of the Visual Studio stand-in:
//   DevEnv [--version 16.0] [--reference DLL]... --f1 KEYWORD
//   DevEnv [--version 16.0] [--reference DLL]... --command ID [ARGUMENT]
using System;
using System.Collections.Generic;
using DevExpress.Menu.Package;
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv {
    static class Program {
        static int Main(string[] args) {
            string version = "16.0";
            List<string> references = new List<string>();
            int index = 0;
            for(; index + 1 < args.Length && args[index] != "--f1" && args[index] != "--command"; index += 2) {
                if(args[index] == "--version")
                    version = args[index + 1];
                else
                    references.Add(args[index + 1]);
            }
            if(index + 1 >= args.Length) {
                Console.WriteLine("DevEnv [--version 16.0] [--reference DLL]... (--f1 KEYWORD | --command ID [ARGUMENT])");
                return 1;
            }
            VisualStudio visualStudio = new VisualStudio(version, references);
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
