/*
 * Validates a request of a class type, returning pass or fail and handing back a Result through an
 * out parameter.
 */
using Mivolin.Application.Common.Monads;

namespace Mivolin.Application.Common.Interfaces;

public interface IValidationService<T>
    where T : class
{
    bool Validate(T request, out Result result);
}
