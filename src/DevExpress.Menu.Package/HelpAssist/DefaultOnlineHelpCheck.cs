/*
 * Reports whether online help is enabled by delegating to VSHelpUtil.UseOnlineHelp.
 */
namespace DevExpress.HelpAssist
{
    using EnvDTE80;

    internal class DefaultOnlineHelpCheck : IVSOnlineHelpCheck
    {
        public bool CanUseOnlineHelp(DTE2 dte)
        {
            return VSHelpUtil.UseOnlineHelp(dte);
        }
    }
}
