/*
 * Holds a command's settable delay limit, attempt count and delay length in seconds.
 */
namespace Mivolin.Application.Common.Interfaces;

public interface IDelayableCommand
{
    int MaxDelays { get; set; }
    int DelayAttempts { get; set; }
    int DelayInSeconds { get; set; }
}
