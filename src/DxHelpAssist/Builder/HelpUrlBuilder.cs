/*
 * Turns a help context into a help URL for an API whose name starts with StrDevExpressPrefix.
 * GetHelpUrl takes the first prefixed value of the DXHelpKeyword attribute, or else of the Keyword
 * attribute, and splits it into HelpUrlArgs for GetHelpUrlInfo. That step asks the type resolution
 * service for the element kind and parameter types, then builds the path segment. It picks the
 * technology from an explicit token first, then from the resolved assembly's file name through
 * KnownAssemblyTechnology, then from namespace prefixes. The URL joins the base address,
 * technology, a slash, the path and a fixed query string.
 */
using DevExpress.Diagnostics;
using DevExpress.HelpAssist.TypeResolution;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.HelpAssist {
    /// <summary>
    /// The only state is the resolution service and a KnownAssemblyTechnology map built once in the
    /// constructor; neither changes per call.
    /// </summary>
    class HelpUrlBuilder {
        const string StrBaseUrl = "https://docs.devexpress.example/";
        const string StrKeyword = "Keyword";
        const string StrDXHelpKeyword = "DXHelpKeyword";
        const string StrDevExpressPrefix = "DevExpress.";
        const string StrDevExpressXpfPrefix = "DevExpress.Xpf.";
        const string StrDevExpressMvvmPrefix = "DevExpress.Mvvm.";
        const string StrDevExpressXtraPrefix = "DevExpress.Xtra";
        const string StrDevExpressWebDotPrefix = "DevExpress.Web.";
        const string StrDevExpressWebPrefix = "DevExpress.Web";
        const string StrDevExpressExpressAppPrefix = "DevExpress.ExpressApp.";
        const string StrDevExpressPersistentPrefix = "DevExpress.Persistent.";
        const string StrDevExpressXtraReportsPrefix = "DevExpress.XtraReports.";
        const string StrDevExpressBlazorPrefix = "DevExpress.Blazor.";
        /// <summary>
        /// Appended verbatim after the path. It already starts with the query separator, so
        /// PathToAPI must not carry a query of its own.
        /// </summary>
        const string StrUtmPostfix = "?utm_source=visualstudio&utm_medium=DXHelpAssistant&utm_campaign=onlinehelp";
        const string StrDot = ".";
        const string StrCtor = "-ctor";
        const string StrSlash = "/";

        KnownAssemblyTechnology knownTechnology;
        IHelpTypeResolutionService typeResolution;

        public HelpUrlBuilder(IHelpTypeResolutionService typeResolution) {
            this.typeResolution = typeResolution;
            this.knownTechnology = new KnownAssemblyTechnology();
        }
        /// <summary>
        /// Keeps only non-empty values that start with StrDevExpressPrefix, in their original
        /// order. Null or empty input yields an empty array, never null.
        /// </summary>
        IEnumerable<string> FilterDevExpressKeywordValues(IEnumerable<string> values) {
            if(values == null)
                return new string[0];
            if(values.Count() == 0)
                return new string[0];
            List<string> result = new List<string>();
            foreach(string value in values) {
                if(string.IsNullOrEmpty(value))
                    continue;
                if(!value.StartsWith(StrDevExpressPrefix))
                    continue;
                result.Add(value);
            }
            return result;
        }
        string GetDXHelpKeywordValue(HelpContext context) {
            return GetKeywordValue(context, StrDXHelpKeyword);
        }
        string GetFirstKeywordValue(HelpContext context) {
            return GetKeywordValue(context, StrKeyword);
        }
        /// <summary>
        /// A missing attribute gives null. Otherwise the result is the first prefixed value, or
        /// null when none qualifies; for example, values "System.String" then a prefixed name yield
        /// the prefixed name.
        /// </summary>
        string GetKeywordValue(HelpContext context, string keywordName) {
            HelpContextAttribute attribute = context.GetAttribute(keywordName);
            if(attribute == null)
                return null;
            var all = FilterDevExpressKeywordValues(attribute.Values);
            if(all == null)
                return null;
            return all.FirstOrDefault();
        }
        bool IsDevExpressAPI(string keyword) {
            if(string.IsNullOrEmpty(keyword))
                return false;
            if(!keyword.StartsWith(StrDevExpressPrefix))
                return false;
            return true;
        }
        bool IsWpfTechnology(string keyword) {
            if(keyword.StartsWith(StrDevExpressXpfPrefix))
                return true;
            if(keyword.StartsWith(StrDevExpressMvvmPrefix))
                return true;
            return false;
        }
        bool IsWinFormsTechnology(string keyword) {
            if(keyword.StartsWith(StrDevExpressXtraPrefix))
                return true;
            return false;
        }
        /// <summary>
        /// The second prefix has no trailing dot, so it also accepts any segment that merely begins
        /// with Web right after the prefix.
        /// </summary>
        bool IsAspNetTechnology(string keyword) {
            if(keyword.StartsWith(StrDevExpressWebDotPrefix))
                return true;
            if(keyword.StartsWith(StrDevExpressWebPrefix))
                return true;
            return false;
        }
        bool IsReportingTechnology(string keyword) {
            if(keyword.StartsWith(StrDevExpressXtraReportsPrefix))
                return true;
            return false;
        }
        bool IsExpressAppTechnology(string keyword) {
            if(keyword.StartsWith(StrDevExpressExpressAppPrefix))
                return true;
            if(keyword.StartsWith(StrDevExpressPersistentPrefix))
                return true;
            return false;
        }
        bool IsBlazorTechnology(string keyword) {
            if(keyword.StartsWith(StrDevExpressBlazorPrefix))
                return true;
            return false;
        }
        /// <summary>
        /// Order matters. StrDevExpressXtraReportsPrefix also starts with StrDevExpressXtraPrefix,
        /// so reports must be tested before WinForms, or a reports keyword would come out as
        /// WindowsForms. A prefixed name that matches no rule yields None.
        /// </summary>
        TechnologyType GetTechnologyEnum(string keyword) {
            if(string.IsNullOrEmpty(keyword))
                return TechnologyType.None;

            if(IsReportingTechnology(keyword))
                return TechnologyType.XtraReports;
            if(IsWpfTechnology(keyword))
                return TechnologyType.WPF;
            if(IsWinFormsTechnology(keyword))
                return TechnologyType.WindowsForms;
            if(IsAspNetTechnology(keyword))
                return TechnologyType.AspNet;
            if(IsExpressAppTechnology(keyword))
                return TechnologyType.eXpressAppFramework;
            if(IsBlazorTechnology(keyword))
                return TechnologyType.Blazor;
            return TechnologyType.None;
        }
        string GetTechnology(string keyword) {
            TechnologyType enumValue = GetTechnologyEnum(keyword);
            return TechnologyTypeUtil.ToString(enumValue);
        }
        /// <summary>
        /// Only the file name of ExternalLocation is used, so the directory plays no part; the
        /// keyword is only checked for emptiness.
        /// </summary>
        TechnologyType GetTechnology(string keyword, ElementTypeInfo elementTypeInfo) {
            if(string.IsNullOrEmpty(keyword))
                return TechnologyType.None;
            if(elementTypeInfo == null)
                return TechnologyType.None;

            string externalLocation = elementTypeInfo.ExternalLocation;
            if(string.IsNullOrEmpty(externalLocation))
                return TechnologyType.None;

            string fileName = System.IO.Path.GetFileName(externalLocation);
            return knownTechnology.GetAssemblyTechnology(fileName);
        }
        /// <summary>
        /// Builds the path segment that follows the technology. An unresolved kind returns the
        /// keyword unchanged. Namespaces, types, enums, enum elements and members get dashes for
        /// generic backticks plus a parameter list; any other kind yields null, which
        /// GetHelpUrlInfo rejects.
        /// </summary>
        string GetPathToAPI(string keyword, ElementType elementType, string[] parameterTypes) {
            if(string.IsNullOrEmpty(keyword)) {
                Log.SendInfo("Keyword is empty");
                return null;
            }
            Log.SendInfo("Keyword: {0}", keyword);
            if(elementType == ElementType.Unknown) {
                Log.SendInfo("Can not resolve element type {0}", keyword);
                return keyword;
            }
            Log.SendInfo("Element type resolved: {0}", elementType);

            // Drops the text after the last dot and appends the ctor suffix, so A.B.Type.Name
            // gives A.B.Type.-ctor. A dot is always present here because GetHelpUrl only proceeds
            // for keywords starting with the dotted prefix.
            if(elementType == ElementType.Ctor) {
                int lastDotPos = keyword.LastIndexOf(StrDot);
                string typeName = keyword.Substring(0, lastDotPos);
                return typeName + StrDot + StrCtor;
            }
            if(elementType == ElementType.Namespace || elementType == ElementType.Type || elementType == ElementType.Enum || elementType == ElementType.EnumElement || elementType == ElementType.Member) {
                // For example, List`1 becomes List-1.
                string result = keyword.Replace("`", "-");
                result = AddParameters(result, parameterTypes);
                return result;
            }
            return null;
        }
        /// <summary>
        /// Path A.M with {Int32, String} gives A.M(Int32-String). A null or empty list leaves the
        /// path unchanged, so no empty parentheses appear.
        /// </summary>
        string AddParameters(string path, string[] parameterTypes) {
            if(parameterTypes == null || parameterTypes.Length == 0)
                return path;
            path += "(";
            string divider = "";
            foreach(var param in parameterTypes) {
                path += divider + param;
                divider = "-";
            }
            path += ")";
            return path;
        }
        /// <summary>
        /// Reads keyword;technology;elementType, so Ns.Type.Member;#WPF;Member yields technology
        /// WPF and ElementType Member. Empty tokens are removed before indexing, so Ns.T;;Member
        /// puts Member in the technology slot. When the third token is missing or does not parse as
        /// an ElementType, ElementType keeps its prior value.
        /// </summary>
        void ParseHelpUrlArgs(HelpUrlArgs helpUrlArgs, string keyword) {
            if(string.IsNullOrEmpty(keyword))
                return;
            var tokens = keyword.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            string keywordValue = null;
            if(tokens.Length >= 1) keywordValue = tokens[0];
            string technology = null;
            if(tokens.Length >= 2) technology = tokens[1];
            string elementType = null;
            if(tokens.Length >= 3) elementType = tokens[2];
            // If there is #, skip it
            if(!string.IsNullOrEmpty(technology) && technology.StartsWith("#")) {
                technology = technology.Substring(1);
            }

            helpUrlArgs.Keyword = keywordValue;
            helpUrlArgs.Technology = technology;
            ElementType elementTypeEnumValue;
            if(Enum.TryParse<ElementType>(elementType, out elementTypeEnumValue)) {
                helpUrlArgs.ElementType = elementTypeEnumValue;
            }
        }

        /// <summary>
        /// Only the Keyword attribute is consulted here, not DXHelpKeyword, and classification is
        /// by namespace prefix alone.
        /// </summary>
        internal TechnologyType GetTechnologyEnum(HelpContext context) {
            string keyword = GetFirstKeywordValue(context);
            return GetTechnologyEnum(keyword);
        }
        internal string GetTechnology(HelpContext context) {
            string keyword = GetFirstKeywordValue(context);
            return GetTechnology(keyword);
        }
        /// <summary>
        /// A keyword without a semicolon sets only Keyword, leaving Technology null and ElementType
        /// at the enum default.
        /// </summary>
        HelpUrlArgs GetHelpUrlArgs(string keyword) {
            if(string.IsNullOrEmpty(keyword))
                return null;
            HelpUrlArgs res = new HelpUrlArgs();
            if(keyword.Contains(";")) {
                ParseHelpUrlArgs(res, keyword);
            } else {
                res.Keyword = keyword;
            }
            return res;
        }
        /// <summary>
        /// Technology precedence is an explicit token, then the resolved assembly, then the keyword
        /// prefix. Returns null rather than a partial result when either technology or path is
        /// still empty.
        /// </summary>
        HelpUrlInfo GetHelpUrlInfo(HelpUrlArgs args) {
            if(args == null)
                return null;

            HelpUrlInfo res = new HelpUrlInfo();
            res.Technology = args.Technology;
            res.PathToAPI = null;
            // Only an unknown kind triggers resolution. The resolved kind is written back into
            // args, and its parameter types feed the path, so overloads get a parameter list. A
            // kind given in the keyword string adds no parameters and skips the assembly lookup.
            if(args.ElementType == ElementType.Unknown) {
                var resolution = typeResolution.ResolveElementTypeByFullName(args.Keyword);
                string[] parameters = new string[0];
                if(resolution != null) {
                    args.ElementType = resolution.ElementType;
                    parameters = resolution.ParameterTypes;
                }
                res.PathToAPI = GetPathToAPI(args.Keyword, args.ElementType, parameters);
                if(string.IsNullOrEmpty(res.Technology)) {
                    // A null resolution returns None here, leaving the prefix fallback below to
                    // decide.
                    TechnologyType technology = GetTechnology(args.Keyword, resolution);
                    res.Technology = TechnologyTypeUtil.ToString(technology);
                }
            } else {
                res.PathToAPI = GetPathToAPI(args.Keyword, args.ElementType, new string[0]);
            }

            if(string.IsNullOrEmpty(res.Technology)) {
                res.Technology = GetTechnology(args.Keyword);
            }
            if(string.IsNullOrEmpty(res.Technology)) {
                Log.SendInfo("Can not determine technology");
                return null;
            }
            if(string.IsNullOrEmpty(res.PathToAPI)) {
                Log.SendInfo("Can not determine path to API");
                return null;
            }
            return res;
        }

        /// <summary>
        /// DXHelpKeyword wins over Keyword, and each early exit logs its reason and returns null.
        /// On success, an explicit WPF token with path A.B gives the base address, then WPF/A.B,
        /// then the query string.
        /// </summary>
        public string GetHelpUrl(HelpContext context) {
            if(context == null)
                return null;
            string keyword = GetDXHelpKeywordValue(context);
            if(string.IsNullOrEmpty(keyword))
                keyword = GetFirstKeywordValue(context);
            if(string.IsNullOrEmpty(keyword)) {
                Log.SendInfo("No keyword in help context");
                return null;
            }
            Log.SendInfo("Help context keyword: " + keyword);
            HelpUrlArgs helpUrlArgs = GetHelpUrlArgs(keyword);
            if(helpUrlArgs == null) {
                Log.SendInfo("No valid help url args in help context");
                return null;
            }
            if(!IsDevExpressAPI(helpUrlArgs.Keyword)) {
                Log.SendInfo("Can not determine API");
                return null;
            }
            HelpUrlInfo helpUrlInfo = GetHelpUrlInfo(helpUrlArgs);
            if(helpUrlInfo == null || helpUrlInfo.IsEmpty) {
                Log.SendInfo("Can not determine help url info");
                return null;
            }
            return StrBaseUrl + helpUrlInfo.Technology + StrSlash + helpUrlInfo.PathToAPI + StrUtmPostfix;
        }
        /// <summary>
        /// Parsed form of the keyword string. GetHelpUrlInfo overwrites ElementType after
        /// resolution.
        /// </summary>
        class HelpUrlArgs {
            public string Keyword {
                get;
                set;
            }

            public string Technology {
                get;
                set;
            }
            public ElementType ElementType {
                get;
                set;
            }
        }
        /// <summary>
        /// GetHelpUrl treats an IsEmpty result as failure, the same as null.
        /// </summary>
        class HelpUrlInfo {
            public bool IsEmpty {
                get {
                    return string.IsNullOrEmpty(this.Technology) || string.IsNullOrEmpty(this.PathToAPI);
                }
            }
            public string Technology {
                get;
                set;
            }

            public string PathToAPI {
                get;
                set;
            }
        }
    }
}
