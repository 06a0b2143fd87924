/*
 * Thin static wrapper over one EPiServer logger. The Error overloads add the exception message and
 * stack trace to the logged text.
 */
using EPiServer.Logging;
using System;

namespace Ralmevan.SSMLEditor.Helpers
{
    internal static class LogHelper
    {
        public static readonly ILogger Logger = EPiServer.Logging.LogManager.GetLogger();

        public static void Debug(string message)
        {
            Logger.Debug(message);
        }

        public static void Information(string message)
        {
            Logger.Information(message);
        }

        public static void Error(string message, Exception e = null)
        {
            var errorMessage = $"[Error Message] : {message}";

            // With no exception, only the prefixed message is logged.
            if (e != null)
            {
                errorMessage += $"[Exception Message]: {e.Message}\r\n                    [Stack]: \\r\\n {e.StackTrace}";
            }
            Logger.Error(errorMessage);
        }

        public static void Error(Exception e)
        {
            // A null exception logs nothing at all.
            if (e != null)
            {
                var errorMessage = $"[Exception Message]: {e.Message}\r\n                    [Stack]: \\r\\n {e.StackTrace}";
                Logger.Error(errorMessage);
            }
        }

        public static void Warning(string message)
        {
            Logger.Warning(message);
        }
    }
}
