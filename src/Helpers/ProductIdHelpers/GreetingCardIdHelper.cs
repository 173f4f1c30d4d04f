/*
 * An id helper with prefix GC; it accepts a Guid or GC followed by digits.
 */
namespace Mivolin.Application.Common.Helpers.ProductIdHelpers;

public class GreetingCardIdHelper : ProductIdHelper
{
    public const string ProductPrefix = "GC";

    public GreetingCardIdHelper()
        : base(ProductPrefix)
    {
    }
}
