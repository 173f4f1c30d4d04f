/*
 * An exception with only a message; the pipeline logs it as a bad request.
 */
namespace Mivolin.Application.Common.Exceptions;

public class BadRequestException : Exception
{
    public BadRequestException(string message)
        : base(message)
    {
    }
}
