/*
 * Turns an integer ID into a readable string and exposes a prefix property.
 */
namespace Mivolin.Application.Common.Interfaces;

public interface IReadableIdProvider
{
    string Prefix { get; }
    string GetReadableId(int id);
}
