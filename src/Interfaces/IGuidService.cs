/*
 * Produces new Guid values through an injectable service.
 */
namespace Mivolin.Application.Common.Interfaces;

public interface IGuidService
{
    Guid NewGuid();
}
