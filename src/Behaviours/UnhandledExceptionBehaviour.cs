/*
 * Logs every exception thrown by the rest of the request pipeline at error level, then rethrows it
 * with its original stack trace. NotFoundException, BadRequestException and ForbiddenException
 * each get their own message text, matched in that order by exception filters. Any other exception
 * falls to the general unhandled-exception entry.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using Mivolin.Application.Common.Exceptions;

namespace Mivolin.Application.Common.Behaviours;

public class UnhandledExceptionBehaviour<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
{
    private readonly ILogger<TRequest> logger;

    public UnhandledExceptionBehaviour(ILogger<TRequest> logger)
    {
        this.logger = logger;
    }

    public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
    {
        var requestName = typeof(TRequest).Name;
        // This is captured before next() runs, so the log shows the request's text as it was on
        // entry, and ToString() runs even when nothing fails.
        var requestBody = request.ToString();

        try
        {
            return await next();
        }
        catch (Exception ex) when (ex is NotFoundException)
        {
            logger.LogError(ex, "Resource not found: {name} {requestBody}", requestName, requestBody);
            throw;
        }
        catch (Exception ex) when (ex is BadRequestException)
        {
            logger.LogError(ex, "Bad request: {name} {requestBody}", requestName, requestBody);
            throw;
        }
        catch (Exception ex) when (ex is ForbiddenException)
        {
            logger.LogError(ex, "Access is denied: {name} {requestBody}", requestName, requestBody);
            throw;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Unhandled exception: {name} {requestBody}", requestName, requestBody);
            throw;
        }
    }
}
