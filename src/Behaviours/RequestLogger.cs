/*
 * Logs each request at information level before its handler runs, as a MediatR pre-processor,
 * using the request type's name and the text of its ToString(). It returns a completed task, so no
 * asynchronous work is started.
 */
using MediatR.Pipeline;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Mivolin.Application.Common.Interfaces;

namespace Mivolin.Application.Common.Behaviours;

public class RequestLogger<TRequest> : IRequestPreProcessor<TRequest>
{
    private readonly ILogger _logger;
    private readonly IServiceProvider _serviceProvider;

    public RequestLogger(ILogger<TRequest> logger, IServiceProvider serviceProvider)
    {
        _logger = logger;
        _serviceProvider = serviceProvider;
    }

    public Task Process(TRequest request, CancellationToken cancellationToken)
    {
        var requestName = typeof(TRequest).Name;
        var requestBody = request.ToString();

        // The user service is looked up through the provider on each call, and GetService returns
        // null when none is registered; that case and admin mode both log without an account ID.
        var currentUserService = _serviceProvider.GetService<ICurrentUserService>();

        if (currentUserService is null || currentUserService.AdminMode)
        {
            _logger.LogInformation("Request: {name} {requestBody}", requestName, requestBody);
        }
        else
        {
            var accountId = currentUserService.AccountId;
            _logger.LogInformation("Request: {name} {requestBody}, Account ID: {accountId}", requestName, requestBody, accountId);
        }

        return Task.CompletedTask;
    }
}
