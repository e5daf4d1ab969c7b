/*
 * Receiver that Log passes every exception and message to.
 */
using System;

namespace DevExpress.Diagnostics {
    public interface ILogListener {
        void SendException(Exception exception);
        void SendMessage(LogLevel level, string message, params object[] args);
    }
}
