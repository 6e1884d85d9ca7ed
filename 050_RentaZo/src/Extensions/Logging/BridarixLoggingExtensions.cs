// No first-commit file holds RentaZo.Extensions.Logging: written from its caller (AddDesktop). The services that the
// container builds take an ILogger<T> (128, 057, 186); their messages go to the program's own log (Bridarix.Utils.Log).
using System;
using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace RentaZo.Extensions.Logging
{
    public static class BridarixLoggingExtensions
    {
        public static IServiceCollection AddBridarixLogging(this IServiceCollection services)
            => services.AddLogging(builder => builder.AddProvider(new BridarixLoggerProvider()));
    }

    internal sealed class BridarixLoggerProvider : ILoggerProvider, ILogger
    {
        public ILogger CreateLogger(string categoryName) => this;

        public IDisposable BeginScope<TState>(TState state) => null;

        public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None && toTraceLevel(logLevel) <= Bridarix.Utils.Log.TraceLevel;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (IsEnabled(logLevel))
                Bridarix.Utils.Log.Write(toTraceLevel(logLevel), formatter(state, exception), throwsInvalidOE: false, exception: exception);
        }

        static TraceLevel toTraceLevel(LogLevel level)
            => level >= LogLevel.Error ? TraceLevel.Error : level == LogLevel.Warning ? TraceLevel.Warning : level == LogLevel.Information ? TraceLevel.Info : TraceLevel.Verbose;

        public void Dispose() { }
    }
}
