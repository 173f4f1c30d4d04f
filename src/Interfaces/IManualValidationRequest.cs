namespace Mivolin.Application.Common.Interfaces;

/// <summary>
/// Marks a request that validates itself, so the validation pipeline step skips it.
/// </summary>
public interface IManualValidationRequest
{
}
