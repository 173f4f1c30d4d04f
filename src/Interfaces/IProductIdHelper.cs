/*
 * Parses an ID from a character span into a nullable Guid or readable number, and can be
 * deconstructed into that pair.
 */
namespace Mivolin.Application.Common.Interfaces;

public interface IProductIdHelper
{
    Guid? Id { get; }
    int? ReadableId { get; }
    string Expression { get; }
    string Prefix { get; }

    bool TryParse(ReadOnlySpan<char> id);
    void Deconstruct(out Guid? id, out int? readableId);
}
