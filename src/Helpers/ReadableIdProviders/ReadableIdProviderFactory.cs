/*
 * Resolves the IReadableIdProvider mapped to a product type in ReadableIdProviderFactoryOptions. A
 * type with no mapping throws InvalidOperationException.
 */
using Microsoft.Extensions.Options;
using Mivolin.Application.Common.Interfaces;

namespace Mivolin.Application.Common.Helpers.ReadableIdProviders;

public class ReadableIdProviderFactory : ProductTypeFactory<IReadableIdProvider, ReadableIdProviderFactoryOptions>, IReadableIdProviderFactory
{
    public ReadableIdProviderFactory(IOptions<ReadableIdProviderFactoryOptions> options, IServiceProvider serviceProvider)
        : base(options, serviceProvider)
    {
    }
}
