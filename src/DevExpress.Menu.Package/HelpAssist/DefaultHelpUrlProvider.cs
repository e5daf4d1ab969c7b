/*
 * Builds a help URL by creating, on each call, a type resolution service bound to the given DTE
 * and passing it to HelpUrlBuilder.
 */
namespace DevExpress.HelpAssist
{
    using DevExpress.HelpAssist.TypeResolution;
    using EnvDTE80;

    internal class DefaultHelpUrlProvider : IHelpUrlProvider
    {
        public string GetHelpUrl(DTE2 dte, HelpContext context)
        {
            CodeElementHelpTypeResolutionService typeResolutionService = new CodeElementHelpTypeResolutionService(dte);
            HelpUrlBuilder builder = new HelpUrlBuilder(typeResolutionService);
            return builder.GetHelpUrl(context);
        }
    }
}
