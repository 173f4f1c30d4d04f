/*
 * Serves as both the logger provider and the one logger it hands out, so all categories write into
 * a single shared Entries list that tests read afterwards.
 */
using Microsoft.Extensions.Logging;

namespace Mivolin.Application.Common.Tests;

/// <summary>
/// Collects every log entry written, as its level and formatted message.
/// </summary>
public sealed class TestLoggerProvider : ILoggerProvider, ILogger
{
    public List<(LogLevel Level, string Message)> Entries { get; } = new();

    public ILogger CreateLogger(string categoryName) => this;

    public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

    public bool IsEnabled(LogLevel logLevel) => true;

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        // Entries is locked because logging may happen on several threads and List is not safe for
        // concurrent adds.
        lock (Entries)
        {
            Entries.Add((logLevel, formatter(state, exception)));
        }
    }

    public void Dispose()
    {
    }
}
