/*
 * Reaches Visual Studio shell services through a service provider and walks from the active
 * document window to its text view, text buffer and language service. The main path is
 * TryUpdateVsLanguageContext: it gets the active view, its buffer, and the buffer's language
 * service ID. It then queries the language service. If that service can supply language context,
 * it fills a new empty user context for the current selection with the F1 help hint. Getters
 * return null when the provider is missing or a call fails. GetLanguageServiceId instead throws,
 * and the top-level methods catch exceptions.
 */
using DevExpress.Diagnostics;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using System;

namespace DevExpress.HelpAssist {
    public class VsServices {
        private System.IServiceProvider serviceProvider;
        /// <summary>
        /// The raw query goes through the DTE object's OLE service provider rather than the managed
        /// provider. ppvObject is zeroed first so the out value is defined when E_FAIL is returned
        /// because either provider is absent.
        /// </summary>
        int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject) {
            ppvObject = IntPtr.Zero;
            if(serviceProvider == null)
                return VSConstants.E_FAIL;
            Microsoft.VisualStudio.OLE.Interop.IServiceProvider ssp = serviceProvider.GetService(typeof(SDTE)) as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
            if(ssp == null)
                return VSConstants.E_FAIL;
            return ssp.QueryService(ref guidService, ref riid, out ppvObject);
        }
        /// <summary>
        /// Any negative HRESULT counts as failure; on success the raw interface pointer is passed
        /// to MarshalEx to become a managed object.
        /// </summary>
        object QueryService(Guid serviceId, Guid interfaceId) {
            if(serviceProvider == null)
                return null;
            IntPtr ppvObject;
            int hr = QueryService(ref serviceId, ref interfaceId, out ppvObject);
            if(hr < 0)
                return null;
            return MarshalEx.GetObjectForIUnknownAndRelease(ppvObject);
        }
        public VsServices(System.IServiceProvider serviceProvider) {
            this.serviceProvider = serviceProvider;
        }
        public IVsMonitorSelection GetMonitorSelection() {
            if(serviceProvider == null)
                return null;
            return serviceProvider.GetService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
        }
        public IVsMonitorUserContext GetMonitorUserContext() {
            if(serviceProvider == null)
                return null;
            return serviceProvider.GetService(typeof(SVsMonitorUserContext)) as IVsMonitorUserContext;
        }
        public IVsTextManager GetTextManager() {
            if(serviceProvider == null)
                return null;
            return serviceProvider.GetService(typeof(SVsTextManager)) as IVsTextManager;
        }
        /// <summary>
        /// The language service is asked for its IVsLanguageInfo interface by that interface's
        /// GUID.
        /// </summary>
        public IVsLanguageInfo QueryLanguageService(Guid languageServiceId) {
            return QueryService(languageServiceId, typeof(IVsLanguageInfo).GUID) as IVsLanguageInfo;
        }
        public IVsWindowFrame GetActiveDocumentFrame() {
            IVsMonitorSelection monitorSelection = GetMonitorSelection();
            if(monitorSelection == null)
                return null;
            object value;
            // The SEID_DocumentFrame selection element holds the window frame of the active
            // document.
            int result = monitorSelection.GetCurrentElementValue((uint)VSConstants.VSSELELEMID.SEID_DocumentFrame, out value);
            if(!ErrorHandler.Succeeded(result))
                return null;
            return value as IVsWindowFrame;
        }
        public IVsTextView GetVsTextView(IVsWindowFrame windowFrame) {
            if(windowFrame == null)
                return null;
            object source;
            // The frame's document view is either a text view itself or a code window whose
            // primary view is used; if it is neither, null is returned.
            int result = windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out source);
            if(!ErrorHandler.Succeeded(result))
                return null;
            IVsTextView textView = source as IVsTextView;
            if(textView != null)
                return textView;
            IVsCodeWindow codeWindow = source as IVsCodeWindow;
            if(codeWindow != null) {
                result = codeWindow.GetPrimaryView(out textView);
                if(!ErrorHandler.Succeeded(result))
                    return null;
            }
            return textView;
        }
        public IVsTextBuffer GetVsTextBuffer(IVsTextView vsTextView) {
            if(vsTextView == null)
                return null;
            IVsTextLines textLines;
            if(vsTextView.GetBuffer(out textLines) == VSConstants.S_OK)
                return textLines;
            return null;
        }
        public IVsTextView GetActiveVsTextView() {
            try {
                IVsWindowFrame windowFrame = GetActiveDocumentFrame();
                if(windowFrame == null) {
                    return null;
                }
                IVsTextManager textManager = GetTextManager();
                IVsTextView textView = GetVsTextView(windowFrame);
                // With no view in the frame, the text manager's active view over any buffer is the
                // fallback. If that call fails, the null textView flows on, GetVsTextBuffer
                // returns null, and null is returned.
                if(textView == null) {
                    if(textManager == null) {
                        return null;
                    }
                    IVsTextView activeTextView;
                    if(ErrorHandler.Succeeded(textManager.GetActiveView(0, null, out activeTextView))) {
                        return activeTextView;
                    }
                }
                IVsTextBuffer textBuffer = GetVsTextBuffer(textView);
                if(textBuffer == null) {
                    return textView;
                }
                if(textManager == null) {
                    return textView;
                }
                // The text manager's active view of the same buffer is preferred over the frame's
                // view, which remains the result if that call fails.
                IVsTextView activeView;
                int result = textManager.GetActiveView(0, textBuffer, out activeView);
                if(ErrorHandler.Succeeded(result)) {
                    return activeView;
                }
                return textView;
            }
            catch(Exception) {
                return null;
            }
        }
        public IVsLanguageInfo GetVsLanguageInfo(IVsTextLines textLines) {
            Guid languageServiceId = GetLanguageServiceId(textLines);
            // Guid.Empty comes back for a null buffer and is read as "no language service".
            if(languageServiceId == Guid.Empty)
                return null;
            return QueryLanguageService(languageServiceId);
        }
        public Guid GetLanguageServiceId(IVsTextLines buffer) {
            if(buffer == null) {
                return Guid.Empty;
            }
            Guid gServiceID;
            // Unlike the other getters, a failed HRESULT throws here via ThrowOnFailure;
            // TryUpdateVsLanguageContext catches it.
            int hr = buffer.GetLanguageServiceID(out gServiceID);
            ErrorHandler.ThrowOnFailure(hr);
            return gServiceID;
        }
        public bool TryUpdateVsLanguageContext() {
            try {
                IVsTextView vsTextView = GetActiveVsTextView();
                if(vsTextView == null)
                    return false;
                IVsTextBuffer vsTextBuffer = GetVsTextBuffer(vsTextView);
                if(vsTextBuffer == null)
                    return false;
                IVsTextLines textLines = vsTextBuffer as IVsTextLines;
                if(textLines == null)
                    return false;
                IVsLanguageInfo languageInfo = GetVsLanguageInfo(textLines);
                if(languageInfo == null)
                    return false;
                IVsLanguageContextProvider contextProvider = languageInfo as IVsLanguageContextProvider;
                if(contextProvider == null)
                    return false;
                IVsMonitorUserContext monitorUserContext = GetMonitorUserContext();
                if(monitorUserContext == null)
                    return false;
                IVsUserContext userContext;
                // The language service fills this new, empty context.
                int result = monitorUserContext.CreateEmptyContext(out userContext);
                if(ErrorHandler.Failed(result))
                    return false;
                if(userContext == null)
                    return false;
                // The selection is copied into a one-element TextSpan array because
                // UpdateLanguageContext takes an array of spans.
                int iStartLine, iStartIndex, iEndLine, iEndIndex;
                result = vsTextView.GetSelection(out iStartLine, out iStartIndex, out iEndLine, out iEndIndex);
                if(ErrorHandler.Failed(result))
                    return false;
                var ts = new TextSpan();
                ts.iStartLine = iStartLine;
                ts.iStartIndex = iStartIndex;
                ts.iEndLine = iEndLine;
                ts.iEndIndex = iEndIndex;
                var tsArr = new[] { ts };
                // The LCH_F1_HELP hint asks for context suited to F1 help lookup.
                result = contextProvider.UpdateLanguageContext((uint)LanguageContextHint.LCH_F1_HELP, textLines, tsArr, userContext);
                if(ErrorHandler.Failed(result))
                    return false;
                return true;
            }
            catch(Exception e) {
                Log.SendException(e);
                return false;
            }
        }
    }
}
