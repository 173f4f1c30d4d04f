/*
 * Runs every registered validator for a request and gathers all failures into one list. If any
 * failure exists, it sets the out result to a failure holding a ValidationException with them and
 * returns false. Otherwise the result stays Success and it returns true.
 */
using FluentValidation;
using FluentValidation.Results;
using Mivolin.Application.Common.Exceptions;
using Mivolin.Application.Common.Interfaces;
using Mivolin.Application.Common.Monads;

namespace Mivolin.Application.Common.Services;

public class ValidationService<T> : IValidationService<T> where T : class
{
    private readonly IEnumerable<IValidator<T>> validators;

    public ValidationService(IEnumerable<IValidator<T>> validators)
    {
        this.validators = validators;
    }

    public bool Validate(T request, out Result result)
    {
        result = Result.Success();

        // Each validator gets a context of its own, since a shared one would repeat the earlier
        // failures.
        var errors = new List<ValidationFailure>();

        // With no validators registered the loop is skipped and the request counts as valid.
        foreach (var validator in validators)
        {
            var validationResult = validator.Validate(request);

            if (!validationResult.IsValid)
            {
                errors.AddRange(validationResult.Errors);
            }
        }

        if (errors.Count > 0)
        {
            var exception = new Common.Exceptions.ValidationException(errors);
            result = Result.Failure(exception);

            return false;
        }

        return true;
    }
}
