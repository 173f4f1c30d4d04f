/*
 * Options holding the map from product type to provider type that ReadableIdProviderFactory reads.
 */
using Mivolin.Application.Common.Interfaces;

namespace Mivolin.Application.Common.Helpers.ReadableIdProviders;

public class ReadableIdProviderFactoryOptions : ProductTypeFactoryOptions<IReadableIdProvider>
{
}
