/*
 * Single-method contract that is handed a URL string to start.
 */
namespace DevExpress.HelpAssist {
    public interface IBrowserStart {
        void Start(string url);
    }
}
