/*
 * Options holding the map from product type to helper type that ProductIdHelperFactory reads.
 */
using Mivolin.Application.Common.Interfaces;

namespace Mivolin.Application.Common.Helpers.ProductIdHelpers;

public class ProductIdHelperFactoryOptions : ProductTypeFactoryOptions<IProductIdHelper>
{
}
