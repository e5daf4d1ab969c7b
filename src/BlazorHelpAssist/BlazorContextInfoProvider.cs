/*
 * Finds which DevExpress Blazor component, and optionally which of its attributes, is under the
 * caret in the IDE's active .razor document. IsPossibleDxBlazorContext decides whether to look at
 * all, from the file extension and the keywords already in the help context.
 * GetActiveTypeNameAsync reads the whole document text, turns the caret's line and column into an
 * offset with GetOffset, and lets GetContextInfo scan back to the enclosing tag. The task it
 * returns is already completed.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using EnvDTE;
using EnvDTE80;

namespace DevExpress.HelpAssist {
    class BlazorContextInfoProvider : IBlazorContextInfoProvider {
        const string StrRazorExtension = ".razor";
        const string StrKeyword = "Keyword";
        const string StrDXHelpKeyword = "DXHelpKeyword";
        const string StrDevExpressPrefix = "DevExpress.";
        const string StrDevExpressBlazorPrefix = "DevExpress.Blazor.";
        const string StrComponentPrefix = "Dx";
        readonly IEnvDTEProvider dteProvider;

        public BlazorContextInfoProvider(IEnvDTEProvider dteProvider) {
            this.dteProvider = dteProvider;
        }
        Document GetActiveDocument() {
            DTE2 dte = dteProvider.GetDTEObject();
            return dte != null ? dte.ActiveDocument : null;
        }
        static bool HasDevExpressKeyword(HelpContext context, string name) {
            HelpContextAttribute attribute = context.GetAttribute(name);
            return attribute != null && attribute.Values.Any(value => value != null && value.StartsWith(StrDevExpressPrefix));
        }
        static int GetOffset(string text, int line, int lineCharOffset) {
            int offset = 0;
            for(int i = 1; i < line; i++)
                offset = text.IndexOf('\n', offset) + 1;
            return offset + lineCharOffset - 1;
        }
        static bool IsNameChar(char ch) {
            return Char.IsLetterOrDigit(ch) || ch == '_';
        }
        static BlazorContextInfo GetContextInfo(string text, int caret) {
            // If a '>' lies between the nearest '<' before the caret and the caret itself, the
            // caret is outside any tag.
            int tagStart = text.LastIndexOf('<', Math.Min(caret, text.Length - 1));
            if(tagStart < 0 || text.IndexOf('>', tagStart, caret - tagStart) >= 0)
                return null;
            int nameEnd = tagStart + 1;
            while(nameEnd < text.Length && IsNameChar(text[nameEnd]))
                nameEnd++;
            string tagName = text.Substring(tagStart + 1, nameEnd - tagStart - 1);
            // Only tags such as DxGrid qualify, and DxGrid maps to DevExpress.Blazor.DxGrid; any
            // other tag gives null.
            if(!tagName.StartsWith(StrComponentPrefix))
                return null;
            BlazorContextInfo result = new BlazorContextInfo();
            result.TypeName = StrDevExpressBlazorPrefix + tagName;
            if(caret <= nameEnd) {
                result.IsTypeName = true;
                return result;
            }
            // An odd count of quotes after the tag name means the caret is inside an attribute
            // value.
            if(text.Substring(nameEnd, caret - nameEnd).Count(ch => ch == '"') % 2 == 1)
                return null;
            int nameStart = caret;
            while(IsNameChar(text[nameStart - 1]))
                nameStart--;
            int propEnd = caret;
            while(propEnd < text.Length && IsNameChar(text[propEnd]))
                propEnd++;
            // With <DxGrid Data="x" and the caret in Data, PropName is "Data". If there is no word
            // at the caret, or the word has no whitespace before it, the result is null.
            if(propEnd == nameStart || !Char.IsWhiteSpace(text[nameStart - 1]))
                return null;
            result.PropName = text.Substring(nameStart, propEnd - nameStart);
            return result;
        }
        public bool IsPossibleDxBlazorContext(HelpContext context) {
            Document document = GetActiveDocument();
            if(document == null || string.Compare(Path.GetExtension(document.FullName), StrRazorExtension, true) != 0)
                return false;
            // If either attribute already holds a "DevExpress." keyword, no Blazor lookup is
            // needed.
            return !HasDevExpressKeyword(context, StrDXHelpKeyword) && !HasDevExpressKeyword(context, StrKeyword);
        }
        public Task<BlazorContextInfo> GetActiveTypeNameAsync() {
            Document document = GetActiveDocument();
            TextDocument textDocument = document != null ? document.Object("TextDocument") as TextDocument : null;
            if(textDocument == null)
                return Task.FromResult<BlazorContextInfo>(null);
            string text = textDocument.StartPoint.CreateEditPoint().GetText(textDocument.EndPoint);
            VirtualPoint caret = textDocument.Selection.ActivePoint;
            return Task.FromResult(GetContextInfo(text, GetOffset(text, caret.Line, caret.LineCharOffset)));
        }
    }
}
