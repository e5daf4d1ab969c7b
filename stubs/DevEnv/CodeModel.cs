// Part of the Visual Studio stand-in: the code model of a project (EnvDTE.CodeModel), answered by
// reflection over the project's reference assemblies, as Visual Studio shows external types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.HelpAssist.TypeResolution;
using EnvDTE;

namespace DevEnv {
    static class CodeModel {
        const BindingFlags DeclaredPublic = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
        const string StrExternalLocation = "ExternalLocation";

        public static object Create(IEnumerable<Assembly> references) {
            return new ComObject(typeof(EnvDTE.CodeModel)) {
                { "CodeTypeFromFullName", args => CodeType(FindType(references, (string)args[0])) }
            }.GetTransparentProxy();
        }
        static Type FindType(IEnumerable<Assembly> references, string fullName) {
            Type type = references.Select(assembly => assembly.GetType(fullName)).FirstOrDefault(t => t != null);
            if(type == null)
                throw new ArgumentException("The parameter is incorrect.", "Name");
            return type;
        }
        static object Elements(IEnumerable<object> elements) {
            return ComObject.Collection(typeof(CodeElements), () => elements).GetTransparentProxy();
        }
        static object CodeType(Type type) {
            // Kind is only ever enum or class, so interfaces, structs and delegates show as
            // classes here, whereas Visual Studio reports their own vsCMElement kinds.
            return new ComObject(typeof(CodeType), typeof(CodeElement)) {
                { "get_Name", args => type.Name },
                { "get_Kind", args => type.IsEnum ? vsCMElement.vsCMElementEnum : vsCMElement.vsCMElementClass },
                { "get_Members", args => Elements(type.GetMembers(DeclaredPublic).Where(IsDeclared).Select(Member)) },
                { "get_Bases", args => Elements(new[] { type.BaseType }.Where(t => t != null).Select(CodeType)) },
                { "get_InfoLocation", args => vsCMInfoLocation.vsCMInfoLocationExternal },
                { "get_ExtenderNames", args => new object[] { StrExternalLocation } },
                { "get_Extender", args => (string)args[0] == StrExternalLocation ? Location(type.Assembly.Location) : null }
            }.GetTransparentProxy();
        }
        static bool IsDeclared(MemberInfo member) {
            MethodBase method = member as MethodBase;
            FieldInfo field = member as FieldInfo;
            return !(method != null && method.IsSpecialName) && !(field != null && field.IsSpecialName);
        }
        static object Member(MemberInfo member) {
            MethodBase method = member as MethodBase;
            // Non-method members such as properties and fields answer only Name here, while Visual
            // Studio returns CodeProperty or CodeVariable elements that carry a kind, a type and
            // more.
            if(method == null)
                return new ComObject(typeof(CodeElement)) { { "get_Name", args => member.Name } }.GetTransparentProxy();
            return new ComObject(typeof(CodeFunction), typeof(CodeElement)) {
                { "get_Name", args => member.Name },
                { "get_Parameters", args => Elements(method.GetParameters().Select(Parameter)) }
            }.GetTransparentProxy();
        }
        static object Parameter(ParameterInfo parameter) {
            object type = new ComObject(typeof(CodeTypeRef)) {
                { "get_AsFullName", args => parameter.ParameterType.FullName }
            }.GetTransparentProxy();
            return new ComObject(typeof(CodeParameter), typeof(CodeElement)) {
                { "get_Name", args => parameter.Name },
                { "get_Type", args => type }
            }.GetTransparentProxy();
        }
        static object Location(string path) {
            return new ComObject(typeof(ICSCodeTypeLocation)) {
                { "get_ExternalLocation", args => path }
            }.GetTransparentProxy();
        }
    }
}
