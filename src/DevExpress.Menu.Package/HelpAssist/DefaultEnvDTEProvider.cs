/*
 * Gets the DTE automation object from the package's global services, returning null when the
 * object is not a DTE2.
 */
namespace DevExpress.HelpAssist
{
    using EnvDTE;
    using EnvDTE80;
    using Microsoft.VisualStudio.Shell;

    internal class DefaultEnvDTEProvider : IEnvDTEProvider
    {
        public DTE2 GetDTEObject()
        {
            return (Package.GetGlobalService(typeof(DTE)) as DTE2);
        }
    }
}
