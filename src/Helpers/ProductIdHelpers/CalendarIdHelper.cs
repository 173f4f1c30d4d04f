/*
 * An id helper with prefix CA; it accepts a Guid or CA followed by digits.
 */
namespace Mivolin.Application.Common.Helpers.ProductIdHelpers;

public class CalendarIdHelper : ProductIdHelper
{
    public const string ProductPrefix = "CA";

    public CalendarIdHelper()
        : base(ProductPrefix)
    {
    }
}
