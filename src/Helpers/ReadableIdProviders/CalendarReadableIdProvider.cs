/*
 * A readable id provider using the CA prefix of CalendarIdHelper, so its ids parse back there.
 */
using Mivolin.Application.Common.Helpers.ProductIdHelpers;

namespace Mivolin.Application.Common.Helpers.ReadableIdProviders;

public class CalendarReadableIdProvider : ReadableIdProvider
{
    public CalendarReadableIdProvider()
        : base(CalendarIdHelper.ProductPrefix)
    {
    }
}
