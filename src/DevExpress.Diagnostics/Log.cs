/*
 * Sends every exception and message given to Log on to all registered listeners, in the order they
 * were added. Each send loops over a copy of the list, so a listener added during a send first
 * gets the next one.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.Diagnostics {
    public static class Log {
        static readonly List<ILogListener> listeners = new List<ILogListener>();
        public static void AddLogListener(ILogListener listener) {
            // A null listener is ignored.
            if(listener != null)
                listeners.Add(listener);
        }
        public static void SendException(Exception exception) {
            foreach(ILogListener listener in listeners.ToArray())
                listener.SendException(exception);
        }
        public static void SendMessage(LogLevel level, string message, params object[] args) {
            foreach(ILogListener listener in listeners.ToArray())
                listener.SendMessage(level, message, args);
        }
        public static void SendInfo(string message, params object[] args) {
            SendMessage(LogLevel.Info, message, args);
        }
    }
}
