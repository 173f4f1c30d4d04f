/*
 * Returns the ID helper to use for a given product type.
 */
using Mivolin.Domain.Enums;

namespace Mivolin.Application.Common.Interfaces;

public interface IProductIdHelperFactory
{
    IProductIdHelper Resolve(ProductType type);
}
