/*
 * Severity passed with each log message; SendInfo uses Info.
 */
namespace DevExpress.Diagnostics {
    public enum LogLevel {
        Info,
        Error,
        Warning
    }
}
