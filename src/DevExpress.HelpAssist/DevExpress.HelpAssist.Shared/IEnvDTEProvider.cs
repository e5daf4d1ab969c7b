/*
 * Contract that supplies the Visual Studio automation object, a DTE2.
 */
namespace DevExpress.HelpAssist {
    using EnvDTE80;

    public interface IEnvDTEProvider {
        DTE2 GetDTEObject();
    }
}
