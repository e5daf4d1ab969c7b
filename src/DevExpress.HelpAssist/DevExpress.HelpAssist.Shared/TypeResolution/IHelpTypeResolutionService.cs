/*
 * Contract that resolves a full name string into an ElementTypeInfo result.
 */
namespace DevExpress.HelpAssist.TypeResolution
{
    public interface IHelpTypeResolutionService
    {
        ElementTypeInfo ResolveElementTypeByFullName(string fullName);
    }
}
