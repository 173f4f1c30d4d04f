/*
 * Returns the readable-ID provider for a given product type.
 */
using Mivolin.Domain.Enums;

namespace Mivolin.Application.Common.Interfaces;

public interface IReadableIdProviderFactory
{
    IReadableIdProvider Resolve(ProductType type);
}
