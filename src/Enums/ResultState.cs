/*
 * A two-state outcome stored in a byte, where Faulted is 0 and therefore the default value.
 */
namespace Mivolin.Application.Common.Enums;

public enum ResultState : byte
{
    Faulted,
    Success
}
