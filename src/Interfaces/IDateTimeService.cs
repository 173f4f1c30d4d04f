/*
 * Supplies the current local and UTC times and a maximum value as DateTime.
 */
namespace Mivolin.Application.Common.Interfaces;

public interface IDateTimeService
{
    DateTime Now { get; }
    DateTime UtcNow { get; }
    DateTime MaxValue { get; }
}
