/*
 * A readable id provider using the CO prefix of CollageIdHelper, so its ids parse back there.
 */
using Mivolin.Application.Common.Helpers.ProductIdHelpers;

namespace Mivolin.Application.Common.Helpers.ReadableIdProviders;

public class CollageReadableIdProvider : ReadableIdProvider
{
    public CollageReadableIdProvider()
        : base(CollageIdHelper.ProductPrefix)
    {
    }
}
