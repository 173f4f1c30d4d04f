/*
 * A readable id provider using the GC prefix of GreetingCardIdHelper, so its output parses back
 * with that helper.
 */
using Mivolin.Application.Common.Helpers.ProductIdHelpers;

namespace Mivolin.Application.Common.Helpers.ReadableIdProviders;

public class GreetingCardReadableIdProvider : ReadableIdProvider
{
    public GreetingCardReadableIdProvider()
        : base(GreetingCardIdHelper.ProductPrefix)
    {
    }
}
