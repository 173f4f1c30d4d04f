/*
 * Times each request's handler, together with the rest of the pipeline after this behaviour, and
 * logs a warning when that takes over one second. The time is checked in a finally block, so slow
 * requests that throw are reported too, and the exception then keeps propagating. The warning
 * carries the request type name, the request's ToString() text and, when a non-admin user service
 * resolves, its account ID.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Mivolin.Application.Common.Interfaces;
using System.Diagnostics;

namespace Mivolin.Application.Common.Behaviours;

public class RequestPerformanceBehaviour<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
{
    /// <summary>
    /// Start resumes without resetting, so a reading covers one request only while the instance
    /// handles a single request.
    /// </summary>
    private readonly Stopwatch _timer;
    private readonly ILogger<TRequest> _logger;
    private readonly IServiceProvider _serviceProvider;

    public RequestPerformanceBehaviour(ILogger<TRequest> logger, IServiceProvider serviceProvider)
    {
        _timer = new Stopwatch();

        _logger = logger;
        _serviceProvider = serviceProvider;
    }

    public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
    {
        _timer.Start();
        var requestName = typeof(TRequest).Name;
        
        try
        {
            return await next();
        }
        finally
        {
            _timer.Stop();

            // The test is strictly greater than 1000 ms, so a request taking exactly 1000 ms logs
            // nothing.
            if (_timer.ElapsedMilliseconds > 1000)
            {
                var elapsed = _timer.ElapsedMilliseconds;
                var requestBody = request.ToString();

                var currentUserService = _serviceProvider.GetService<ICurrentUserService>();
                
                if (currentUserService is null || currentUserService.AdminMode)
                {
                    _logger.LogWarning(
                        "Long running request: {name} {requestBody}, Elapsed: {duration} ms",
                        requestName, requestBody, elapsed);
                }
                else 
                { 
                    var accountId = currentUserService.AccountId;
                    _logger.LogWarning(
                        "Long running request: {name} {requestBody}, Account ID: {accountId}, Elapsed: {duration} ms",
                        requestName, requestBody, accountId, elapsed);
                }
            }
        }
    }
}
