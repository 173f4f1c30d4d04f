namespace Mivolin.Application.Common.Interfaces;

/// <summary>
/// Marks a request type that implements this interface for itself, so BaseMivolinRequestValidator
/// can validate it.
/// </summary>
public interface IMivolinRequest<T>
{
}
