/*
 * Forwards diagnostic log messages into the Visual Studio activity log. Initialize creates one
 * shared listener the first time it is called, binds it to the given IVsActivityLog and source
 * name, and registers it with Log only when the CanUseActivityXml registry value reads "1".
 * SendMessage formats the text, maps the level to an activity-log entry type and writes one entry.
 * SendException writes three error entries per exception and then recurses into inner exceptions.
 * Both send methods do nothing until Start has set a log and a source, and they swallow any
 * exception thrown while writing.
 */
namespace DevExpress.Diagnostics
{
    using DevExpress.Notifications;
    using Microsoft.VisualStudio.Shell.Interop;
    using System;

    public class VisualStudioActivityLog : ILogListener
    {
        /// <summary>
        /// Target activity log; while it is null every send call is skipped.
        /// </summary>
        private IVsActivityLog log;
        /// <summary>
        /// Source name used when Initialize gets a null or empty source.
        /// </summary>
        private const string StrLogSource = "DevExpressMenu";
        private const string StrRegKey = @"HKEY_CURRENT_USER\SOFTWARE\DevExpress\Notifications";
        private const string StrKeyName = "CanUseActivityXml";
        private string source;
        /// <summary>
        /// Shared listener; once it is set, later Initialize calls are ignored even if they pass a
        /// different log or source.
        /// </summary>
        private static VisualStudioActivityLog vsActivityLogListener;

        /// <summary>
        /// Info, Error and Warning map to their matching entry types; any other level falls back to
        /// an information entry.
        /// </summary>
        private __ACTIVITYLOG_ENTRYTYPE GetActivityLogEntryType(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Info:
                    return __ACTIVITYLOG_ENTRYTYPE.ALE_INFORMATION;

                case LogLevel.Error:
                    return __ACTIVITYLOG_ENTRYTYPE.ALE_ERROR;

                case LogLevel.Warning:
                    return __ACTIVITYLOG_ENTRYTYPE.ALE_WARNING;
            }
            return __ACTIVITYLOG_ENTRYTYPE.ALE_INFORMATION;
        }

        public static void Initialize(IVsActivityLog log)
        {
            Initialize(log, StrLogSource);
        }

        public static void Initialize(IVsActivityLog log, string source)
        {
            // Only the first call does anything.
            if (vsActivityLogListener == null)
            {
                if (string.IsNullOrEmpty(source))
                {
                    source = StrLogSource;
                }
                vsActivityLogListener = new VisualStudioActivityLog();
                // The listener receives its log and source before it is added to Log, so it can
                // write from the first message Log sends it.
                vsActivityLogListener.Start(log, source);
                IRegistryService service = new RegistryServiceImpl();
                string value;
                // Only the exact text "1" enables the listener; a missing value or any other text
                // leaves it created but unregistered.
                if (service.TryGetLocalMachineStringValue(StrRegKey, StrKeyName, out value) && (value == "1"))
                {
                    Log.AddLogListener(vsActivityLogListener);
                }
            }
        }

        /// <summary>
        /// A null exception, or a listener that has not been started, writes nothing. For an
        /// exception with one inner exception, six entries are written: message, source and stack
        /// trace of the outer, then the same three of the inner.
        /// </summary>
        public void SendException(Exception exception)
        {
            if (((this.log != null) && (this.source != null)) && (exception != null))
            {
                try
                {
                    // Passing the text as an argument to "{0}" keeps braces inside it from being
                    // read as format placeholders; a null Source or StackTrace formats as an empty
                    // string.
                    this.SendMessage(LogLevel.Error, "{0}", exception.Message);
                    this.SendMessage(LogLevel.Error, "{0}", exception.Source);
                    this.SendMessage(LogLevel.Error, "{0}", exception.StackTrace);
                    if (exception.InnerException != null)
                    {
                        this.SendException(exception.InnerException);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The message is a composite format string filled from args. For example, ("Help url:
        /// {0}", url) writes one entry with the URL in place. A format error is swallowed together
        /// with any failure of the log write.
        /// </summary>
        public void SendMessage(LogLevel level, string message, params object[] args)
        {
            if ((this.log != null) && (this.source != null))
            {
                try
                {
                    __ACTIVITYLOG_ENTRYTYPE logEntryType = this.GetActivityLogEntryType(level);
                    // LogEntry takes the entry type as a uint, so the enum is cast.
                    this.log.LogEntry((uint) logEntryType, this.source, string.Format(message, args));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Calling this again simply retargets the listener.
        /// </summary>
        public void Start(IVsActivityLog log, string source)
        {
            this.log = log;
            this.source = source;
        }
    }
}
