/*
 * Holds the result of classifying a full name: the kind of element, an optional external location,
 * and the full type names of a method's parameters in declaration order. It is serializable so
 * that a copy can be returned from the reflection resolver running in another application domain.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.HelpAssist.TypeResolution {

    [Serializable]
    public class ElementTypeInfo {
        public static ElementTypeInfo Create(ElementType elementType) {
            ElementTypeInfo info = new ElementTypeInfo();
            info.ElementType = elementType;
            return info;
        }
        /// <summary>
        /// Sets the location as well as the kind; the one-argument overload leaves ExternalLocation
        /// null.
        /// </summary>
        public static ElementTypeInfo Create(ElementType elementType, string location) {
            ElementTypeInfo info = new ElementTypeInfo();
            info.ElementType = elementType;
            info.ExternalLocation = location;
            return info;
        }
        public ElementTypeInfo() {
        }
        /// <summary>
        /// Only the add methods change this list, and ParameterTypes returns a new array each time,
        /// so callers cannot alter the stored names through it.
        /// </summary>
        private List<string> parameterTypes = new List<string>();
        public void AddParameterType(string fullName) {
            parameterTypes.Add(fullName);
        }
        /// <summary>
        /// Appends in the order the sequence yields; a null sequence throws.
        /// </summary>
        public void AddParameterTypes(IEnumerable<string> fullNames) {
            foreach (string fullName in fullNames) {
                AddParameterType(fullName);
            }
        }
        public ElementType ElementType {
            get;
            set;
        }
        public string[] ParameterTypes {
            get {
                return parameterTypes.ToArray();
            }
        }
        public string ExternalLocation {
            get;
            set;
        }
    }

    [Serializable]
    class ReferenceInfo {
        public string StrongName {
            get;
            set;
        }
        public string FullPath {
            get;
            set;
        }
    }
}
