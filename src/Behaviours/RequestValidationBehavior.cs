using FluentValidation;
using MediatR;
using Mivolin.Application.Common.Exceptions;
using Mivolin.Application.Common.Interfaces;
using Mivolin.Application.Common.Monads;
using System.Threading.Tasks;

namespace Mivolin.Application.Common.Behaviours;

/// <summary>
/// Runs all registered validators and throws one ValidationException that combines every failure
/// before the handler runs.
/// </summary>
public class RequestValidationBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
{
    //Automatic validation request with Fluent Validation
    private readonly IEnumerable<IValidator<TRequest>> _validators;

    public RequestValidationBehavior(IEnumerable<IValidator<TRequest>> validators)
    {
        _validators = validators;
    }

    public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
    {
        // Requests that handle their own validation skip automatic validation completely.
        if (request is IManualValidationRequest)
            return await next();

        List<FluentValidation.Results.ValidationFailure> errors = new();
        // The validators run one after another, each with a context of its own, since a shared
        // context would repeat the earlier failures; every error is collected and none stops the
        // loop early.
        foreach (var validator in _validators)
        {
            var result = await validator.ValidateAsync(request, cancellationToken);
            if (!result.IsValid)
                errors.AddRange(result.Errors);
        }

        // The type is fully qualified so it is not confused with FluentValidation's
        // ValidationException from the imported namespace.
        if (errors.Any())
            throw new Common.Exceptions.ValidationException(errors);

        return await next();
    }
}
