/*
 * Resolves assemblies the runtime cannot find by handling the current AppDomain's AssemblyResolve
 * event between Start and Stop. A request is answered first from an already loaded assembly with
 * the same full name. Failing that, it loads a DLL from the constructor's folder whose file name
 * matches the simple assembly name. Results, failures included, are cached per requested name in
 * assemblyMap under a lock, and subclasses can narrow or replace the lookup through
 * CanResolveAssembly and TryToResolveNewAssembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace DevExpress.Menu {
    public class PackageAssemblyResolver {
        private string folder;
        private Dictionary<string, Assembly> assemblyMap;
        public PackageAssemblyResolver(string folder) {
            this.folder = folder;
            this.assemblyMap = new Dictionary<string, Assembly>();
        }
        private Dictionary<string, Assembly> GetAppDomainAssemblies() {
            if(assemblyMap != null)
                return assemblyMap;
            assemblyMap = new Dictionary<string, Assembly>();
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach(Assembly assembly in assemblies) {
                AssemblyName assemblyName = assembly.GetName();
                if(!assemblyMap.ContainsKey(assemblyName.FullName)) {
                    assemblyMap.Add(assemblyName.FullName, assembly);
                }
            }
            return assemblyMap;
        }
        private Assembly FindAssemblyInLoadedAssembliesByFullName(string assemblyName) {
            return FindAssemblyInLoadedAssemblies(delegate(AssemblyName assembly) {
                return assembly.FullName == assemblyName;
            });
        }
        private Assembly FindOnDisk(string assemblyName) {
            int commaIndex = assemblyName.IndexOf(',');
            if(commaIndex > 0) {
                string fileName = assemblyName.Substring(0, commaIndex);
                string[] resultFiles = Directory.GetFiles(folder, fileName + ".dll");
                if(resultFiles.Length > 0) {
                    return LoadAssembly(resultFiles[0]);
                }
            }
            return null;
        }
        private Assembly LoadAssembly(string filePath) {
            try {
                // LoadFile loads that exact path, and any load failure returns null.
                return Assembly.LoadFile(filePath);
            } catch(Exception) {
            }
            return null;
        }
        /// <summary>
        /// A null placeholder is stored before resolving. Because the lock is re-entrant, a nested
        /// AssemblyResolve for the same name on this thread then finds the placeholder and gets
        /// null instead of recursing. The final result stays cached, null included, so a name that
        /// failed once is not retried.
        /// </summary>
        private Assembly TryToResolveAssembly(string assemblyName) {
            if(!CanResolveAssembly(assemblyName))
                return null;
            Assembly resultAssembly = null;
            lock(assemblyMap) {
                if(assemblyMap.TryGetValue(assemblyName, out resultAssembly))
                    return resultAssembly;
                assemblyMap.Add(assemblyName, resultAssembly);
                resultAssembly = TryToResolveNewAssembly(assemblyName);
                assemblyMap[assemblyName] = resultAssembly;
                return resultAssembly;
            }
        }
        /// <summary>
        /// No exception leaves the event handler; any failure reports the assembly as unresolved
        /// (null).
        /// </summary>
        private Assembly ehCurrentDomainAssemblyResolve(object sender, ResolveEventArgs args) {
            try {
                return TryToResolveAssembly(args.Name);
            } catch(Exception) {
            }
            return null;
        }
        #region Protected methods
        protected Assembly FindAssemblyInLoadedAssemblies(Predicate<AssemblyName> check) {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach(Assembly assembly in assemblies) {
                AssemblyName assemblyName = assembly.GetName();
                if(check(assemblyName))
                    return assembly;
            }
            return null;
        }
        protected virtual bool CanResolveAssembly(string assemblyName) {
            return true;
        }
        protected virtual Assembly TryToResolveNewAssembly(string assemblyName) {
            Assembly foundAssembly = FindAssemblyInLoadedAssembliesByFullName(assemblyName);
            if(foundAssembly != null)
                return foundAssembly;
            foundAssembly = FindOnDisk(assemblyName);
            if(foundAssembly != null)
                return foundAssembly;
            return null;
        }
        #endregion
        /// <summary>
        /// Stop removes the handler that Start added: a new delegate over the same instance method
        /// compares equal, so the removal finds it.
        /// </summary>
        public void Start() {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ehCurrentDomainAssemblyResolve);
        }
        public void Stop() {
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(ehCurrentDomainAssemblyResolve);
        }
    }
}
