/*
 * An id helper with prefix CO; it accepts a Guid or CO followed by digits.
 */
namespace Mivolin.Application.Common.Helpers.ProductIdHelpers;

public class CollageIdHelper : ProductIdHelper
{
    public const string ProductPrefix = "CO";

    public CollageIdHelper()
        : base(ProductPrefix)
    {
    }
}
