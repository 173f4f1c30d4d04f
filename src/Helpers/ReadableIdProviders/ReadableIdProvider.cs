using System.Globalization;
using Mivolin.Application.Common.Interfaces;

namespace Mivolin.Application.Common.Helpers.ReadableIdProviders;

/// <summary>
/// Writes the number of a readable id; Prefix followed by it is what the product's id helper
/// parses.
/// </summary>
public abstract class ReadableIdProvider : IReadableIdProvider
{
    protected ReadableIdProvider(string prefix)
    {
        Prefix = prefix;
    }

    public string Prefix { get; }

    public string GetReadableId(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
