/*
 * Looks up types by full name in a list of referenced assemblies using reflection.
 * ReflectionResolutionContext holds the ReferenceInfo entries added through AddReferences. On
 * FindType it asks an IReflectionTypeFinder (DefaultReflectionTypeFinder unless one is supplied)
 * to search each qualifying assembly in list order, and the first hit is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace DevExpress.HelpAssist.TypeResolution {

    [Serializable]
    class DefaultReflectionTypeFinder : IReflectionTypeFinder {
        /// <summary>
        /// ReflectionOnlyLoadFrom loads the file for inspection only, so its code cannot run.
        /// GetType with throwOnError set to false returns null for a missing type, and load
        /// failures are swallowed and also give null.
        /// </summary>
        public Type GetType(string assemblyFullPath, string typeFullName) {
            try {
                Assembly assembly = Assembly.ReflectionOnlyLoadFrom(assemblyFullPath);
                if (assembly == null)
                    return null;
                Type type = assembly.GetType(typeFullName, false);
                return type;
            } catch (Exception) {
            }
            return null;
        }
    }

    /// <summary>
    /// Serializable, so instances can be copied by value. If the context is serialized, a finder
    /// passed to the constructor must be serializable as well, as DefaultReflectionTypeFinder is.
    /// </summary>
    [Serializable]
    class ReflectionResolutionContext : ITypeResolution {
        private const string StrDevExpress = "DevExpress.";
        private IReflectionTypeFinder typeFinder;
        public ReflectionResolutionContext() {
        }
        public ReflectionResolutionContext(IReflectionTypeFinder typeFinder) {
            this.typeFinder = typeFinder;
        }
        /// <summary>
        /// Creates the default finder on first use, so the parameterless constructor needs no
        /// setup.
        /// </summary>
        private IReflectionTypeFinder GetTypeFinder() {
            if (typeFinder == null) {
                typeFinder = new DefaultReflectionTypeFinder();
            }
            return typeFinder;
        }
        private List<ReferenceInfo> references = new List<ReferenceInfo>();
        /// <summary>
        /// Appends the entries without removing duplicates; a null sequence is ignored.
        /// </summary>
        public void AddReferences(IEnumerable<ReferenceInfo> references) {
            if (references == null)
                return;
            this.references.AddRange(references);
        }
        private Type FindType(ReferenceInfo reference, string fullName) {
            if (reference == null)
                return null;
            try {
                if (!IsDevExpressAssembly(reference))
                    return null;
                IReflectionTypeFinder finder = GetTypeFinder();
                if (finder == null)
                    return null;
                Type type = finder.GetType(reference.FullPath, fullName);
                if (type != null)
                    return type;
            } catch (Exception ex) {
                DevExpress.Diagnostics.Log.SendException(ex);
            }
            return null;
        }
        /// <summary>
        /// Only files whose name begins with the StrDevExpress prefix are searched. The check looks
        /// at the file name, not the directory, and is case-sensitive, so "C:\lib\Other.dll" is
        /// skipped.
        /// </summary>
        internal bool IsDevExpressAssembly(ReferenceInfo reference) {
            if (reference == null)
                return false;
            if (String.IsNullOrEmpty(reference.FullPath))
                return false;
            string fileName = Path.GetFileName(reference.FullPath);
            if (!fileName.StartsWith(StrDevExpress))
                return false;
            return true;
        }
        public Type FindType(string fullName) {
            if (String.IsNullOrEmpty(fullName))
                return null;
            if (references == null)
                return null;
            foreach (ReferenceInfo reference in references) {
                Type type = FindType(reference, fullName);
                if (type != null)
                    return type;
            }
            return null;
        }
    }
}
