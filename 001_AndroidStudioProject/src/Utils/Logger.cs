using System;
using System.Diagnostics;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace CoreWlcClient
{
    public static class Logger
    {
        private static readonly ILog log = LogManager.GetLogger("CoreWlcClient");

        /// <summary>
        /// Each call adds another appender to the root, so calling twice writes every line twice.
        /// Files roll at 10 MB and five backups are kept.
        /// </summary>
        public static void initLoggerWithLogFilePath(string logFilePath)
        {
            var layout = new PatternLayout("%date [%thread] %message%newline");
            layout.ActivateOptions();
            var appender = new RollingFileAppender { File = logFilePath, AppendToFile = true, Layout = layout, MaxSizeRollBackups = 5, MaximumFileSize = "10MB" };
            appender.ActivateOptions();
            BasicConfigurator.Configure(appender);
        }

        public static void Log(string message, params object[] args)
        {
            // Extra args follow the message, separated by spaces: Log("got", 3, "x") writes "got 3
            // x". Everything is logged at Info level.
            log.Info(args.Length == 0 ? message : message + " " + string.Join(" ", args));
        }

        public static void DumpStackTrace()
        {
            // Skips this frame, so the trace starts at the caller.
            Log(new StackTrace(1, true).ToString());
        }
    }
}
