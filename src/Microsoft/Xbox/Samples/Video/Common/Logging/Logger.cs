#region

using System;
using System.Diagnostics;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;

#endregion

namespace Microsoft.Xbox.Samples.Video.Common.Logging
{
    public static class Logger
    {
        // Platform has a maximum character limit for each line.
        private const int PLATFORM_MAX_CHARACTER_LINE_LIMIT = 254;

        private static IExceptionLoggingService _exceptionLoggingService;

        private static IExceptionLoggingService ExceptionLoggingService
        {
            get
            {
                // Resolved lazily through IoC on first use, so logging an exception can block in
                // CheckAccess before IoC is ready.
                return _exceptionLoggingService ?? (_exceptionLoggingService = IoC.Get<IExceptionLoggingService>());
            }
        }

        private static bool IsVerboseLoggingEnabled
        {
            get
            {
                return false;
            }
        }

        private static bool IsVuiLoggingEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Compiled out unless DEBUG is defined, so the arguments are not evaluated in release
        /// builds.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Log(string message, params object[] args)
        {
            var formattedMessage = message;
            if (args != null && args.Length > 0)
            {
                // Formatting happens only when arguments are given, so a message containing braces
                // and no arguments is printed as is.
                formattedMessage = string.Format(message, args);
            }

            LogStringPart(formattedMessage, 0);
        }

        // Platform has a character limit for each line. 
        // If the string is too long, we can potentially lose info.
        private static void LogStringPart(string msg, int index)
        {
            // Approximately, encoding char in UTF-8 will be one byte.
            // As of now, this assumption is valid for our case.
            if (msg.Length - index > PLATFORM_MAX_CHARACTER_LINE_LIMIT)
            {
                // Writes 254 characters without a newline and recurses on the rest. Example: 600
                // characters are written as 254 + 254 + 92, and the newline comes after the last
                // part.
                Console.Write(msg.Substring(index, PLATFORM_MAX_CHARACTER_LINE_LIMIT));
                // Moving on to log next part of message.
                LogStringPart(msg, index + PLATFORM_MAX_CHARACTER_LINE_LIMIT);

                return;
            }

            Console.WriteLine(msg.Substring(index));
        }

        /// <summary>
        /// Not conditional: exceptions are reported in release builds too.
        /// </summary>
        public static void Log(Exception ex, string extraMessage = null)
        {
            LogExceptionInternal(ex, extraMessage);

            if (ExceptionLoggingService != null)
            {
                ExceptionLoggingService.LogExceptionToAirbrake(ex, extraMessage);
            }
        }

        private static void LogExceptionInternal(Exception ex, string extraMessage = null)
        {
        }

        [Conditional("DEBUG")]
        public static void LogVui(string format, params object[] args)
        {
            if (IsVuiLoggingEnabled)
            {
            }
        }

        [Conditional("DEBUG")]
        public static void LogVuiVerbose(string format, params object[] args)
        {
            if (IsVuiLoggingEnabled)
            {
                if (IsVerboseLoggingEnabled)
                {
                }
            }
        }
    }
}
