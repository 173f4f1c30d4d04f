/*
 * An exception with only a message; the pipeline logs it as access denied.
 */
namespace Mivolin.Application.Common.Exceptions;

public class ForbiddenException : Exception
{
    public ForbiddenException(string message)
        : base(message)
    {
    }
}
