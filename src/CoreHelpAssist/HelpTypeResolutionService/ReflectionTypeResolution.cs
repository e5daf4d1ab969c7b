/*
 * Classifies a dotted full name as a type, an enum, a constructor, an enum element or a member by
 * looking it up through a caller-supplied ITypeResolution and inspecting the result with
 * reflection. The name is tried first as a type; if no type is found, the text after the last dot
 * is treated as a member of the type named before it. As a MarshalByRefObject it can be created in
 * another application domain and called through a proxy. Start hooks that domain's
 * assembly-resolve events so dependencies load by name, and Stop must be called afterwards to
 * unhook them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DevExpress.HelpAssist.TypeResolution {
    [Serializable]
    public class ReflectionTypeResolution : MarshalByRefObject {
        /// <summary>
        /// Returns the full names of a method's or constructor's parameters in order; a null member
        /// or any other kind of member yields an empty array.
        /// </summary>
        private string[] GetParameterTypes(MemberInfo member) {
            if (member == null)
                return new string[0];
            MethodBase method = member as MethodBase;
            if (method == null)
                return new string[0];
            ParameterInfo[] parameterInfos = method.GetParameters();
            if (parameterInfos == null)
                return new string[0];
            List<string> parameters = new List<string>();
            try {
                foreach (ParameterInfo parameterInfo in parameterInfos) {
                    if (parameterInfo != null) {
                        Type type = parameterInfo.ParameterType;
                        if (type != null) {
                            string parameterTypeName = type.FullName;
                            parameters.Add(parameterTypeName);
                        }
                    }
                }
            } catch (Exception ex) {
                // An exception while reading parameter types is logged, and the names gathered
                // before it are still returned.
                DevExpress.Diagnostics.Log.SendException(ex);
            }
            return parameters.ToArray();
        }
        private ElementTypeInfo TryResolveMemberElementTypeByFullNameViaReflection(ITypeResolution context, string fullName) {
            if (context == null)
                return ElementTypeInfo.Create(ElementType.Unknown);
            // Splits at the last dot: for "A.B.C.Method" the type part is "A.B.C" and the member
            // part is "Method". A name with no dot, or with its only dot at the start, gives
            // Unknown.
            int dotIndex = fullName.LastIndexOf('.');
            if (dotIndex <= 0)
                return ElementTypeInfo.Create(ElementType.Unknown);
            string fullTypeName = fullName.Substring(0, dotIndex);
            string memberName = fullName.Substring(dotIndex + 1);
            Type type = context.FindType(fullTypeName);
            if (type == null)
                return ElementTypeInfo.Create(ElementType.Unknown);
            // A constructor is recognised only by this marker and is returned without parameter
            // types, so its overloads are not told apart.
            if (memberName == "#ctor")
                return ElementTypeInfo.Create(ElementType.Ctor);
            System.Reflection.MemberInfo[] members = type.GetMember(memberName);
            if (members == null)
                return ElementTypeInfo.Create(ElementType.Unknown);
            // When a name is overloaded, only the first member that GetMember returns supplies the
            // parameter list.
            System.Reflection.MemberInfo member = members.FirstOrDefault();
            if (member == null)
                return ElementTypeInfo.Create(ElementType.Unknown);
            // Any member name found on an enum type is reported as an enum element.
            if (type.IsEnum)
                return ElementTypeInfo.Create(ElementType.EnumElement);
            ElementTypeInfo result = ElementTypeInfo.Create(ElementType.Member);
            string[] parameters = GetParameterTypes(member);
            if (parameters != null && parameters.Length > 0)
                result.AddParameterTypes(parameters);
            return result;
        }
        /// <summary>
        /// Loads the requested assembly by its display name. Returning null after a failure leaves
        /// the load to fail as it would without this handler.
        /// </summary>
        private System.Reflection.Assembly ehAssemblyResolve(object sender, ResolveEventArgs args) {
            try {
                string assemblyName = args.Name;
                return System.Reflection.Assembly.Load(assemblyName);
            } catch (Exception ex) {
                DevExpress.Diagnostics.Log.SendException(ex);
            }
            return null;
        }
        /// <summary>
        /// Does the same for the reflection-only context.
        /// </summary>
        private System.Reflection.Assembly ehReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args) {
            try {
                string assemblyName = args.Name;
                return System.Reflection.Assembly.ReflectionOnlyLoad(assemblyName);
            } catch (Exception ex) {
                DevExpress.Diagnostics.Log.SendException(ex);
            }
            return null;
        }
        public void Start() {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ehAssemblyResolve);
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += new ResolveEventHandler(ehReflectionOnlyAssemblyResolve);
        }
        /// <summary>
        /// Removing a newly created delegate works because delegates compare equal by target and
        /// method, so it matches the one added in Start.
        /// </summary>
        public void Stop() {
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(ehAssemblyResolve);
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= new ResolveEventHandler(ehReflectionOnlyAssemblyResolve);
        }
        /// <summary>
        /// If the context finds the enum, "System.DayOfWeek" gives Enum here, while
        /// "System.DayOfWeek.Monday" is not a type and falls through to member lookup, which gives
        /// EnumElement.
        /// </summary>
        public ElementTypeInfo ResolveElementTypeByFullName(ITypeResolution context, string fullName) {
            if(context == null)
                return ElementTypeInfo.Create(ElementType.Unknown);

            Type type = context.FindType(fullName);
            if(type != null) {
                if(type.IsEnum)
                    return ElementTypeInfo.Create(ElementType.Enum);
                return ElementTypeInfo.Create(ElementType.Type);
            }

            return TryResolveMemberElementTypeByFullNameViaReflection(context, fullName);
        }
    }
}
