using FluentValidation;
using Mivolin.Application.Common.Interfaces;

namespace Mivolin.Application.Common;

/// <summary>
/// Restricts validators to requests that implement IMivolinRequest of their own type.
/// </summary>
public abstract class BaseMivolinRequestValidator<T> : AbstractValidator<T> where T : IMivolinRequest<T>
{
}
