using System.Globalization;
using System.Text.RegularExpressions;
using Mivolin.Application.Common.Interfaces;

namespace Mivolin.Application.Common.Helpers.ProductIdHelpers;

/// <summary>
/// Parses a product id given as a Guid or as a readable id, the product's prefix followed by its
/// number. The product helpers differ only in their prefix.
/// </summary>
public abstract class ProductIdHelper : IProductIdHelper
{
    protected ProductIdHelper(string prefix)
    {
        Prefix = prefix;
        Expression = $@"^{Regex.Escape(prefix)}(\d+)$";
    }

    public Guid? Id { get; private set; }

    public int? ReadableId { get; private set; }

    public string Expression { get; }

    public string Prefix { get; }

    public bool TryParse(ReadOnlySpan<char> id)
    {
        Id = null;
        ReadableId = null;

        if (Guid.TryParse(id, out var guid))
        {
            Id = guid;
            return true;
        }

        // A number too large for an int does not parse.
        var match = Regex.Match(id.ToString(), Expression);
        if (match.Success && int.TryParse(match.Groups[1].ValueSpan, NumberStyles.None, CultureInfo.InvariantCulture, out var readableId))
        {
            ReadableId = readableId;
            return true;
        }

        return false;
    }

    public void Deconstruct(out Guid? id, out int? readableId)
    {
        id = Id;
        readableId = ReadableId;
    }
}
