/*
 * Supplies the current local and UTC times and a maximum value as DateTimeOffset.
 */
namespace Mivolin.Application.Common.Interfaces;

public interface IDateTimeOffsetService
{ 
    DateTimeOffset Now { get; }
    DateTimeOffset MaxValue { get;  }
    DateTimeOffset UtcNow { get; }
}
