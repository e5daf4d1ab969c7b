/*
 * Builds a help URL string from a DTE2 object and context.
 */
namespace DevExpress.HelpAssist {
    using EnvDTE80;

    public interface IHelpUrlProvider {
        string GetHelpUrl(DTE2 dte, HelpContext context);
    }
}
