/*
 * An exception with only a message; the pipeline logs it as resource not found.
 */
namespace Mivolin.Application.Common.Exceptions;

public class NotFoundException : Exception
{
    public NotFoundException(string message)
        : base(message)
    {
    }
}
