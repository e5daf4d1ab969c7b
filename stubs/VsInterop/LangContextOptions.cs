// Stand-in for a Visual Studio SDK interop type that the served Microsoft.VisualStudio.Interop
// lacks: only the member that the package calls.
namespace Microsoft.VisualStudio.TextManager.Interop {
    public enum _LANGCTX_OPTIONS2 {
        LCO_INCLUDE_SELECTION = 0x1
    }
}
