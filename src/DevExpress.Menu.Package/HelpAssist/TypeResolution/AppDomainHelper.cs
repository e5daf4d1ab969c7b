/*
 * Creates a separate application domain and, while it runs, answers assembly load requests in the
 * current domain from a list of registered assemblies. Start registers the assemblies, takes the
 * new domain's base directory from the first registered assembly unless ApplicationBase was
 * already set, hooks the resolve handler and creates the domain. CreateInstanceAndUnwrap works
 * only after Start. Stop detaches the handler, empties the list and unloads the domain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace DevExpress.HelpAssist.TypeResolution {
    [Serializable]
    public class AppDomainHelper {
        private AppDomain appDomain;
        private List<Assembly> assemblyList;
        public AppDomainHelper() {
            assemblyList = new List<Assembly>();
        }
        private bool CheckAssemblyName(Assembly assembly, string name) {
            AssemblyName assemblyName = assembly.GetName();
            AssemblyName requestedName = new AssemblyName(name);
            return string.Compare(assemblyName.Name, requestedName.Name, true) == 0;
        }
        /// <summary>
        /// Any lookup exception becomes null, which lets the runtime report the failed load itself.
        /// </summary>
        private Assembly ehAssemblyResolve(object sender, ResolveEventArgs args) {
            try {
                return FindRegisteredAssembly(args.Name);
            }
            catch(Exception) {
                return null;
            }
        }
        /// <summary>
        /// Matches are checked in registration order, so with duplicate names the earliest
        /// registered assembly wins.
        /// </summary>
        private Assembly FindRegisteredAssembly(string fullName) {
            foreach(Assembly assembly in assemblyList) {
                if(CheckAssemblyName(assembly, fullName)) {
                    return assembly;
                }
            }
            return null;
        }
        private void RegisterAssemblies(IEnumerable<Assembly> assemblies) {
            foreach(var assembly in assemblies) {                
                // Only the first assembly fills ApplicationBase, and only when it was empty before
                // Start.
                if(string.IsNullOrEmpty(ApplicationBase)) {          
                    ApplicationBase = Path.GetDirectoryName(assembly.Location);
                }
                assemblyList.Add(assembly);
            }
        }
        public void Start(string domainName, IEnumerable<Assembly> assemblies) {
            this.DomainName = domainName;
            RegisterAssemblies(assemblies);
            AppDomain.CurrentDomain.AssemblyResolve += ehAssemblyResolve;
            var setup = new AppDomainSetup();
            setup.ApplicationBase = ApplicationBase;
            appDomain = AppDomain.CreateDomain(DomainName, null, setup);
        }
        public void Stop() {
            AppDomain.CurrentDomain.AssemblyResolve -= ehAssemblyResolve;
            assemblyList.Clear();
            AppDomain.Unload(appDomain);
        }
        /// <summary>
        /// Returns null before Start; otherwise the type is created in the other domain from its
        /// own assembly's full name, and a failed cast also yields null.
        /// </summary>
        public TResult CreateInstanceAndUnwrap<TResult>() where TResult : class {
            if(appDomain == null) {
                return null;
            }
            Type resultType = typeof(TResult);
            Assembly assembly = resultType.Assembly;
            return appDomain.CreateInstanceAndUnwrap(assembly.FullName, resultType.FullName) as TResult;
        }
        public string DomainName { get; set; }
        public string ApplicationBase { get; set; }
    }
}
