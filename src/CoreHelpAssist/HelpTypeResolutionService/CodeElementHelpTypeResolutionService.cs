/*
 * Resolves what kind of code element a dotted full name refers to (type, enum, member, enum
 * element or constructor), using the Visual Studio code model of the active project.
 * ResolveElementTypeByFullName first tries the whole name as a type. If that fails, it splits off
 * the last segment as a member name and searches the type and its bases. Results for types defined
 * outside the project carry their external location string. When no code model is available, it
 * falls back to reflection over the web site's assembly references gathered by
 * GetWebSiteReferences. All automation calls go through the DTE2 object passed to the constructor,
 * and most failures are logged and turned into null or Unknown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using VsWebSite;

namespace DevExpress.HelpAssist.TypeResolution {
    internal class CodeElementHelpTypeResolutionService : IHelpTypeResolutionService {
        /// <summary>
        /// Extender name that GetExternalLocation requests from an external code type to read its
        /// location.
        /// </summary>
        private const string StrExternalLocation = "ExternalLocation";
        private EnvDTE80.DTE2 dte;
        public CodeElementHelpTypeResolutionService(EnvDTE80.DTE2 dte) {
            this.dte = dte;
        }
        /// <summary>
        /// Converts a web site assembly reference into a ReferenceInfo. A reference with no full
        /// path yields null and is skipped by the caller, and StrongName is set only when it is
        /// non-empty. Exceptions from the COM properties are logged and also yield null.
        /// </summary>
        private ReferenceInfo GetReferenceInfo(VsWebSite.AssemblyReference reference) {
            if (reference == null)
                return null;
            try {
                string fullPath = reference.FullPath;
                if (!String.IsNullOrEmpty(fullPath)) {
                    ReferenceInfo referenceInfo = new ReferenceInfo();
                    referenceInfo.FullPath = fullPath;
                    if(!String.IsNullOrEmpty(reference.StrongName))
                        referenceInfo.StrongName = reference.StrongName;
                    return referenceInfo;
                }
            } catch (Exception ex) {
                DevExpress.Diagnostics.Log.SendException(ex);
            }
            return null;
        }
        /// <summary>
        /// Returns null when GetWebSiteReferences returns null (no project, not a web site, or a
        /// failure). An empty reference list still yields a context, whose FindType then finds
        /// nothing.
        /// </summary>
        private ReflectionResolutionContext GetWebSiteResolutionContext() {
            List<ReferenceInfo> references = GetWebSiteReferences();
            if (references == null)
                return null;
            ReflectionResolutionContext result = new ReflectionResolutionContext();
            result.AddReferences(references);
            return result;
        }
        /// <summary>
        /// Fallback used when no code model is available: resolution over the web site references
        /// is handed to SeparateAppDomainReflectionTypeResolution with a freshly built context, and
        /// a missing context gives Unknown.
        /// </summary>
        private ElementTypeInfo TryResolveWebSiteElementTypeByFullName(string fullName) {
            ReflectionResolutionContext context = GetWebSiteResolutionContext();
            if (context == null)
                return ElementTypeInfo.Create(ElementType.Unknown);
            SeparateAppDomainReflectionTypeResolution slave = new SeparateAppDomainReflectionTypeResolution();
            return slave.ResolveElementTypeByFullName(context, fullName);
        }

        /// <summary>
        /// Reflection counterpart of ResolveElementTypeByFullName: a name that is itself a type
        /// gives Enum or Type, otherwise the name is retried as Type.Member. This path attaches no
        /// external location or parameter types.
        /// </summary>
        private ElementTypeInfo TryResolveElementTypeByFullNameViaReflection(ReflectionResolutionContext context, string fullName) {
            if (context == null)
                return ElementTypeInfo.Create(ElementType.Unknown);
            Type type = context.FindType(fullName);
            if (type != null) {
                if (type.IsEnum)
                    return ElementTypeInfo.Create(ElementType.Enum);
                return ElementTypeInfo.Create(ElementType.Type);
            }
            return TryResolveMemberElementTypeByFullNameViaReflection(context, fullName);
        }

        private ElementTypeInfo TryResolveMemberElementTypeByFullNameViaReflection(ReflectionResolutionContext context, string fullName) {
            if (context == null)
                return ElementTypeInfo.Create(ElementType.Unknown);
            // Splits at the last dot, so "A.B.C.Run" gives type "A.B.C" and member "Run". No dot
            // (-1) or a leading dot (0) leaves no type part, so the result is Unknown.
            int dotIndex = fullName.LastIndexOf('.');
            if (dotIndex <= 0)
                return ElementTypeInfo.Create(ElementType.Unknown);
            string fullTypeName = fullName.Substring(0, dotIndex);
            string memberName = fullName.Substring(dotIndex + 1);
            Type type = context.FindType(fullTypeName);
            if (type == null)
                return ElementTypeInfo.Create(ElementType.Unknown);
            // Constructors are recognized by the "#ctor" token alone, before any member lookup.
            if (memberName == "#ctor")
                return ElementTypeInfo.Create(ElementType.Ctor);
            // GetMember with only a name searches public members. The first match only proves the
            // name exists, and for an enum type a found member is reported as an enum element.
            System.Reflection.MemberInfo[] members = type.GetMember(memberName);
            if (members == null)
                return ElementTypeInfo.Create(ElementType.Unknown);
            System.Reflection.MemberInfo member = members.FirstOrDefault();
            if (member == null)
                return ElementTypeInfo.Create(ElementType.Unknown);
            if (type.IsEnum)
                return ElementTypeInfo.Create(ElementType.EnumElement);
            ElementTypeInfo result = ElementTypeInfo.Create(ElementType.Member);
            return result;
        }
        /// <summary>
        /// Depth-first lookup by simple name: the type's own members come first, then each base
        /// type in the order listed, recursing through their own bases. The first element whose
        /// Name matches wins, so among overloads the first one listed is returned.
        /// </summary>
        private EnvDTE.CodeElement FindMember(EnvDTE.CodeType codeType, string memberName) {
            if (codeType == null)
                return null;
            if (codeType.Members == null)
                return null;
            CodeElement memberResult = FindMemberByName(codeType, memberName);
            if (memberResult != null)
                return memberResult;
            memberResult = FindMemberInBaseTypes(codeType, memberName);
            if (memberResult != null)
                return memberResult;
            return null;
        }
        private EnvDTE.CodeElement FindMemberByName(EnvDTE.CodeType codeType, string memberName) {
            try {
                if (codeType == null)
                    return null;
                if (codeType.Members == null)
                    return null;
                CodeElements members = codeType.Members;
                // String == is an ordinal, case-sensitive comparison, so "run" does not match
                // "Run".
                foreach (CodeElement member in members) {
                    if (member != null && member.Name == memberName)
                        return member;
                }
                return null;
            } catch (Exception ex) {
                DevExpress.Diagnostics.Log.SendException(ex);
            }
            return null;
        }
        private EnvDTE.CodeElement FindMemberInBaseTypes(EnvDTE.CodeType codeType, string memberName) {
            try {
                if (codeType == null)
                    return null;
                if (codeType.Bases == null)
                    return null;
                CodeElements bases = codeType.Bases;
                // Base elements that are not a CodeType are skipped. An exception while walking
                // any base aborts the whole search, is logged, and gives null.
                foreach (CodeElement baseElement in bases) {
                    CodeType baseType = baseElement as CodeType;
                    if (baseType != null) {
                        CodeElement memberResult = FindMember(baseType, memberName);
                        if (memberResult != null)
                            return memberResult;
                    }
                }
            } catch (Exception ex) {
                DevExpress.Diagnostics.Log.SendException(ex);
            }
            return null;
        }

        private EnvDTE80.DTE2 GetApplicationObject() {
            return dte;
        }
        /// <summary>
        /// Finds the innermost class enclosing the caret in the active document. It returns null
        /// when there is no caret point, when the document has no file code model, or when any
        /// automation call fails (the failure is logged).
        /// </summary>
        private EnvDTE.CodeElement GetCodeElementAtCursor() {
            EnvDTE80.DTE2 application = GetApplicationObject();
            EnvDTE.CodeElement result = null;
            try {
                EnvDTE.TextPoint cursorTextPoint = GetCursorTextPoint();
                if (cursorTextPoint != null) {
                    EnvDTE.CodeElements elements = application.ActiveDocument.ProjectItem.FileCodeModel.CodeElements;
                    result = GetCodeElementAtTextPoint(vsCMElement.vsCMElementClass, elements, cursorTextPoint);
                }
            } catch (Exception ex) {
                DevExpress.Diagnostics.Log.SendException(ex);
            }
            return result;
        }
        private EnvDTE.TextPoint GetCursorTextPoint() {
            EnvDTE80.DTE2 application = GetApplicationObject();
            EnvDTE.TextPoint result = null;
            try {
                // Object("") returns the document's default automation object; only a TextDocument
                // has a Selection whose ActivePoint is the caret position.
                EnvDTE.TextDocument document = application.ActiveDocument.Object("") as EnvDTE.TextDocument;
                result = document.Selection.ActivePoint;
            } catch (Exception ex) {
                DevExpress.Diagnostics.Log.SendException(ex);
            }
            return result;
        }
        /// <summary>
        /// An element is examined only if its span contains the point, inclusive at both ends: its
        /// start is not after the point and its end is not before it. Because StartsAfter and
        /// EndsBefore return false when they fail, an element whose points cannot be read is still
        /// examined.
        /// </summary>
        private bool NeedToCheckElement(EnvDTE.CodeElement codeElement, EnvDTE.TextPoint textPoint) {
            if (codeElement == null || textPoint == null)
                return false;
            if (StartsAfter(codeElement, textPoint))
                return false;
            if (EndsBefore(codeElement, textPoint))
                return false;
            return true;
        }
        private bool StartsAfter(EnvDTE.CodeElement codeElement, EnvDTE.TextPoint textPoint) {
            try {
                EnvDTE.TextPoint codeElementStartPoint = codeElement.StartPoint;
                return codeElementStartPoint.GreaterThan(textPoint);
            } catch (Exception ex) {
                DevExpress.Diagnostics.Log.SendException(ex);
            }
            return false;
        }
        private bool EndsBefore(EnvDTE.CodeElement codeElement, EnvDTE.TextPoint textPoint) {
            try {
                EnvDTE.TextPoint codeElementEndPoint = codeElement.EndPoint;
                return codeElementEndPoint.LessThan(textPoint);
            } catch (Exception ex) {
                DevExpress.Diagnostics.Log.SendException(ex);
            }
            return false;
        }
        /// <summary>
        /// Recursive search of the code model tree. Siblings that contain the point are tried in
        /// order, and the loop stops at the first one that yields a result. Within that sibling, a
        /// match found among its members replaces the sibling itself, so with the caret inside a
        /// nested class the inner class is returned, not the outer one.
        /// </summary>
        private EnvDTE.CodeElement GetCodeElementAtTextPoint(EnvDTE.vsCMElement kind, EnvDTE.CodeElements elements, EnvDTE.TextPoint textPoint) {
            EnvDTE.CodeElement result = null;
            if (elements != null) {
                foreach (EnvDTE.CodeElement currentElement in elements) {
                    if (NeedToCheckElement(currentElement, textPoint)) {
                        if (currentElement.Kind == kind)
                            result = currentElement;
                        EnvDTE.CodeElements members = GetCodeElementMembers(currentElement);
                        EnvDTE.CodeElement memberResult = GetCodeElementAtTextPoint(kind, members, textPoint);
                        if (memberResult != null)
                            result = memberResult;
                        if (result != null)
                            break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Gives the children to descend into: members for namespaces and types, parameters for
        /// functions. Any other element kind gives null, which ends the recursion on that branch.
        /// </summary>
        private EnvDTE.CodeElements GetCodeElementMembers(EnvDTE.CodeElement objCodeElement) {
            EnvDTE.CodeElements memberResult = null;
            EnvDTE.CodeNamespace codeNamespace = objCodeElement as EnvDTE.CodeNamespace;
            if (codeNamespace != null) {
                memberResult = codeNamespace.Members;
                return memberResult;
            }
            EnvDTE.CodeType codeType = objCodeElement as EnvDTE.CodeType;
            if (codeType != null) {
                memberResult = codeType.Members;
                return memberResult;
            }
            EnvDTE.CodeFunction codeFunction = objCodeElement as EnvDTE.CodeFunction;
            if (codeFunction != null) {
                memberResult = codeFunction.Parameters;
                return memberResult;
            }

            return memberResult;
        }

        private EnvDTE.Project GetActiveProjectFromActiveWindow() {
            if (dte == null)
                return null;
            EnvDTE.Window window = dte.ActiveWindow;
            if (window == null)
                return null;
            EnvDTE.Project project = window.Project;
            if (project == null)
                return null;
            return project;
        }
        private EnvDTE.Project GetActiveProjectFromActiveDocument() {
            if (dte == null)
                return null;
            EnvDTE.Document document = dte.ActiveDocument;
            if (document == null)
                return null;
            EnvDTE.ProjectItem projectItem = document.ProjectItem;
            if (projectItem == null)
                return null;
            return projectItem.ContainingProject;
        }
        /// <summary>
        /// The active window's project is preferred, and the active document's containing project
        /// is the fallback; null means neither is available.
        /// </summary>
        private EnvDTE.Project GetActiveProject() {
            EnvDTE.Project project = GetActiveProjectFromActiveWindow();
            if (project != null)
                return project;
            project = GetActiveProjectFromActiveDocument();
            if (project != null)
                return project;
            return null;
        }

        private EnvDTE.CodeType GetCodeTypeFromFullName(EnvDTE.CodeModel codeModel, string fullName) {
            if (codeModel == null)
                return null;
            try {
                return codeModel.CodeTypeFromFullName(fullName);
            } catch (Exception ex) {
                DevExpress.Diagnostics.Log.SendException(ex);
                return null;
            }
        }
        /// <summary>
        /// Collects each parameter's type as a full name (CodeTypeRef.AsFullName) in declaration
        /// order. If a failure happens part way through, it is logged and the names gathered so far
        /// are returned.
        /// </summary>
        private string[] GetParameterTypes(EnvDTE.CodeFunction codeFunction) {
            if (codeFunction == null)
                return new string[0];
            if (codeFunction.Parameters == null)
                return new string[0];
            List<string> parameters = new List<string>();
            try {
                EnvDTE.CodeElements parameterElements = codeFunction.Parameters;
                foreach (EnvDTE.CodeElement parameterElement in parameterElements) {
                    if (parameterElement != null) {
                        EnvDTE.CodeParameter parameter = parameterElement as EnvDTE.CodeParameter;
                        if (parameter != null) {
                            EnvDTE.CodeTypeRef parameterType = parameter.Type;
                            if (null != parameterType) {
                                string parameterTypeName = parameterType.AsFullName;
                                parameters.Add(parameterTypeName);
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                DevExpress.Diagnostics.Log.SendException(ex);
            }
            return parameters.ToArray();
        }
        /// <summary>
        /// Code model counterpart of the member path: the part before the last dot must resolve as
        /// a type. That type's external location is attached to Ctor, EnumElement and Member
        /// results, while a missing type or member gives Unknown with no location.
        /// </summary>
        private ElementTypeInfo ResolveMemberElementTypeByFullName(EnvDTE.CodeModel codeModel, string fullName) {
            if (codeModel == null)
                return ElementTypeInfo.Create(ElementType.Unknown);
            int dotIndex = fullName.LastIndexOf('.');
            if (dotIndex <= 0)
                return ElementTypeInfo.Create(ElementType.Unknown);
            string fullTypeName = fullName.Substring(0, dotIndex);
            string memberName = fullName.Substring(dotIndex + 1);
            EnvDTE.CodeType codeType = GetCodeTypeFromFullName(codeModel, fullTypeName);
            if (codeType == null)
                return ElementTypeInfo.Create(ElementType.Unknown);
            string externalLocation = GetExternalLocation(codeType);
            // "#ctor" is accepted without checking that the type declares a constructor.
            if (memberName == "#ctor")
                return ElementTypeInfo.Create(ElementType.Ctor, externalLocation);
            EnvDTE.CodeElement memberElement = FindMember(codeType, memberName);
            if (memberElement == null)
                return ElementTypeInfo.Create(ElementType.Unknown);
            // The enum check runs after FindMember, so an unknown value name on an enum still
            // gives Unknown.
            if (codeType.Kind == EnvDTE.vsCMElement.vsCMElementEnum)
                return ElementTypeInfo.Create(ElementType.EnumElement, externalLocation);
            ElementTypeInfo result = ElementTypeInfo.Create(ElementType.Member, externalLocation);
            // Only function members carry parameter types. For any other member the cast gives
            // null, GetParameterTypes returns an empty array, and nothing is added. With
            // overloads, the types are those of the first match returned by FindMember.
            EnvDTE.CodeFunction codeFunction = memberElement as EnvDTE.CodeFunction;
            string[] parameters = GetParameterTypes(codeFunction);
            if (parameters != null && parameters.Length > 0)
                result.AddParameterTypes(parameters);
            return result;
        }
        #region GetActiveProjectCodeModel
        /// <summary>
        /// Null when there is no active project, otherwise the project's CodeModel. A null result
        /// from either step sends ResolveElementTypeByFullName down the web site path.
        /// </summary>
        internal EnvDTE.CodeModel GetActiveProjectCodeModel() {
            EnvDTE.Project project = GetActiveProject();
            if (project == null)
                return null;
            return project.CodeModel;
        }
        #endregion

        #region GetWebSiteReferences
        /// <summary>
        /// Only projects whose automation Object is a VSWebSite have references here. A missing
        /// project, any other project type, or a failure returns null rather than an empty list.
        /// </summary>
        internal List<ReferenceInfo> GetWebSiteReferences() {
            try {
                if (dte == null)
                    return null;
                EnvDTE.Project project = GetActiveProject();
                if (project == null)
                    return null;
                // Cast the Object property of a project in order to get access to the VSWebSite property.
                VsWebSite.VSWebSite vswebsite = project.Object as VsWebSite.VSWebSite;
                if (vswebsite == null)
                    return null;
                VsWebSite.AssemblyReferences exeReferences = vswebsite.References;
                if (exeReferences == null)
                    return null;
                List<ReferenceInfo> references = new List<ReferenceInfo>();
                int numReferences = exeReferences.Count;
                // Loop through all the references
                for (int index = 1; index <= numReferences; index++) {
                    // The AssemblyReferences collection is indexed from 1, which is why the loop
                    // runs from 1 to Count inclusive; entries without a full path are dropped.
                    VsWebSite.AssemblyReference exeReference = exeReferences.Item(index);
                    ReferenceInfo referenceInfo = GetReferenceInfo(exeReference);
                    if (referenceInfo != null)
                        references.Add(referenceInfo);
                }
                return references;
            } catch (Exception ex) {
                DevExpress.Diagnostics.Log.SendException(ex);
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Only types the code model marks as defined outside the project
        /// (vsCMInfoLocationExternal) have an external location. It is read from the
        /// "ExternalLocation" extender as an ICSCodeTypeLocation, and every other case, failures
        /// included, gives null.
        /// </summary>
        private string GetExternalLocation(EnvDTE.CodeType codeType) {
            try {
                if (codeType == null)
                    return null;
                if (codeType.InfoLocation != vsCMInfoLocation.vsCMInfoLocationExternal)
                    return null;
                if (codeType.ExtenderNames == null)
                    return null;
                object externalLocation = codeType.get_Extender(StrExternalLocation);
                if (externalLocation == null)
                    return null;
                ICSCodeTypeLocation codeTypeLocation = externalLocation as ICSCodeTypeLocation;
                if (codeTypeLocation == null)
                    return null;
                return codeTypeLocation.ExternalLocation;
            } catch (Exception ex) {
                DevExpress.Diagnostics.Log.SendException(ex);
            }
            return null;
        }
        /// <summary>
        /// Entry point; null or empty names give Unknown at once. The exact type match is tried
        /// before the member split, so a name like "A.B" that resolves as a type is never
        /// reinterpreted as member B of type A.
        /// </summary>
        public ElementTypeInfo ResolveElementTypeByFullName(string fullName) {
            if(String.IsNullOrEmpty(fullName))
                return ElementTypeInfo.Create(ElementType.Unknown);

            EnvDTE.CodeModel codeModel = GetActiveProjectCodeModel();
            if(codeModel == null) {
                return TryResolveWebSiteElementTypeByFullName(fullName);
            }

            EnvDTE.CodeType codeType = GetCodeTypeFromFullName(codeModel, fullName);
            if (codeType != null) {
                string externalLocation = GetExternalLocation(codeType);
                if (codeType.Kind == EnvDTE.vsCMElement.vsCMElementEnum)
                    return ElementTypeInfo.Create(ElementType.Enum, externalLocation);
                return ElementTypeInfo.Create(ElementType.Type, externalLocation);
            }

            return ResolveMemberElementTypeByFullName(codeModel, fullName);
        }
    }
}
