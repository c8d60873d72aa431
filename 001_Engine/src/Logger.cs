/*
 * Static message hub: Log, LogWarning and LogError pass the text with their level to every handler
 * added through LogHandlers, and do nothing when no handler is subscribed.
 */
namespace Engine
{
    public static class Logger
    {
        public enum LogLevel
        {
            Info,
            Warning,
            Error,
        }

        public delegate void LogDelegate(string msg, LogLevel level = LogLevel.Info);
        /// <summary>
        /// Private backing event; LogHandlers only lets callers add or remove handlers, so raising
        /// stays inside this class.
        /// </summary>
        private static event LogDelegate LogDelegates;
        public static event LogDelegate LogHandlers
        {
            add { LogDelegates += value; }
            remove { LogDelegates -= value; }
        }

        public static void Log(string msg)
        {
            if (LogDelegates != null)
                LogDelegates(msg, LogLevel.Info);
        }

        public static void LogWarning(string msg)
        {
            if (LogDelegates != null)
                LogDelegates(msg, LogLevel.Warning);
        }

        public static void LogError(string msg)
        {
            if (LogDelegates != null)
                LogDelegates(msg, LogLevel.Error);
        }
    }
}
