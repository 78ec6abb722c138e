// Stand-in for Hangfire.Console.Extensions.Serilog, which no registry serves: a Serilog sink that
// hands each event on to Hangfire.Console, writing it to the console of the job that is running.
using Hangfire.Common;
using Hangfire.Server;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Hangfire.Console.Extensions.Serilog
{
    /// <summary>
    /// Adds the Hangfire console sink to a Serilog logger configuration.
    /// </summary>
    public static class HangfireSinkExtensions
    {
        private static readonly object FilterLock = new();

        /// <summary>
        /// Writes events at or above the given level to the running job's console; the server
        /// filter that finds that job is registered once, globally.
        /// </summary>
        public static LoggerConfiguration Hangfire(this LoggerSinkConfiguration sinkConfiguration, LogEventLevel restrictedToMinimumLevel = LevelAlias.Minimum)
        {
            lock (FilterLock)
            {
                if (!GlobalJobFilters.Filters.Any(filter => filter.Instance is PerformContextFilter))
                {
                    GlobalJobFilters.Filters.Add(new PerformContextFilter());
                }
            }
            return sinkConfiguration.Sink(new HangfireConsoleSink(), restrictedToMinimumLevel);
        }
    }

    /// <summary>
    /// Holds the PerformContext of the job that runs in the current flow, and none outside a job.
    /// </summary>
    public class PerformContextFilter : IServerFilter
    {
        internal static readonly AsyncLocal<PerformContext?> Current = new();

        public void OnPerforming(PerformingContext context) => Current.Value = context;

        public void OnPerformed(PerformedContext context) => Current.Value = null;
    }

    /// <summary>
    /// Writes the rendered message, and the exception when there is one, to the job's console.
    /// </summary>
    public class HangfireConsoleSink : ILogEventSink
    {
        public void Emit(LogEvent logEvent)
        {
            var context = PerformContextFilter.Current.Value;
            if (context == null)
            {
                return;
            }
            context.WriteLine(logEvent.RenderMessage());
            if (logEvent.Exception != null)
            {
                context.WriteLine(ConsoleTextColor.Red, logEvent.Exception.ToString());
            }
        }
    }
}
