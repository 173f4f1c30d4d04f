/*
 * An id helper with prefix PB; it accepts a Guid or PB followed by digits.
 */
namespace Mivolin.Application.Common.Helpers.ProductIdHelpers;

public class PhotoBookIdHelper : ProductIdHelper
{
    public const string ProductPrefix = "PB";

    public PhotoBookIdHelper()
        : base(ProductPrefix)
    {
    }
}
