/*
 * Wraps one shared EPiServer logger in static methods for each level. The Error overloads fold an
 * exception's message and stack trace into a single string before logging.
 */
using System;
using EPiServer.Logging;

namespace Ralmevan.SSMLEditor.Helpers
{
    static class LogHelper
    {
        public static readonly ILogger Logger = LogManager.GetLogger();

        public static void Debug(string message)
        {
            Logger.Debug(message);
        }

        public static void Information(string message)
        {
            Logger.Information(message);
        }

        /// <summary>
        /// In these verbatim strings "\r\n" stays as literal characters; the real line break comes
        /// from the newline inside the literal.
        /// </summary>
        public static void Error(string message, Exception e = null)
        {
            var messageToLog = "[Error Message] : " + message;
            if (e != null)
                messageToLog += @"[Exception Message]: " + e.Message + @"
                    [Stack]: \r\n " + e.StackTrace;
            Logger.Error(messageToLog);
        }

        /// <summary>
        /// A null exception logs nothing.
        /// </summary>
        public static void Error(Exception e)
        {
            if (e != null)
            {
                var messageToLog = @"[Exception Message]: " + e.Message + @"
                    [Stack]: \r\n " + e.StackTrace;

                Logger.Error(messageToLog);
            }
        }

        public static void Warning(string message)
        {
            Logger.Warning(message);
        }
    }
}
