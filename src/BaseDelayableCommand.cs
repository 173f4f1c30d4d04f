/*
 * Command base that implements IDelayableCommand with three settable integer delay values, each
 * zero by default.
 */
using Mivolin.Application.Common.Interfaces;

namespace Mivolin.Application.Common;

public class BaseDelayableCommand : BaseCommand, IDelayableCommand
{
    public int MaxDelays { get; set; } = 0;

    public int DelayAttempts { get; set; } = 0;

    public int DelayInSeconds { get; set; } = 0;
}
