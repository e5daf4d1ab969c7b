/*
 * Reports, given a DTE2 object, whether online help is usable.
 */
namespace DevExpress.HelpAssist {
    using EnvDTE80;

    public interface IVSOnlineHelpCheck {
        bool CanUseOnlineHelp(DTE2 dte);
    }
}
