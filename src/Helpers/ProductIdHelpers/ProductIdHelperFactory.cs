/*
 * Resolves the IProductIdHelper mapped to a product type in ProductIdHelperFactoryOptions. A type
 * with no mapping throws InvalidOperationException.
 */
using Microsoft.Extensions.Options;
using Mivolin.Application.Common.Interfaces;

namespace Mivolin.Application.Common.Helpers.ProductIdHelpers;

public class ProductIdHelperFactory : ProductTypeFactory<IProductIdHelper, ProductIdHelperFactoryOptions>, IProductIdHelperFactory
{
    public ProductIdHelperFactory(IOptions<ProductIdHelperFactoryOptions> options, IServiceProvider serviceProvider)
        : base(options, serviceProvider)
    {
    }
}
