/*
 * A readable id provider using the PB prefix of PhotoBookIdHelper, so its ids parse back there.
 */
using Mivolin.Application.Common.Helpers.ProductIdHelpers;

namespace Mivolin.Application.Common.Helpers.ReadableIdProviders;

public class PhotoBookReadableIdProvider : ReadableIdProvider
{
    public PhotoBookReadableIdProvider()
        : base(PhotoBookIdHelper.ProductPrefix)
    {
    }
}
