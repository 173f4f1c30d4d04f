/*
 * Pairs a page of items with its paging data, both filled in place.
 */
using System.Diagnostics.CodeAnalysis;

namespace Mivolin.Application.Common.Pagination;

[ExcludeFromCodeCoverage]
public class PagedResult<T>
{
    public PagingData Paging { get; } = new();

    public IList<T> Items { get; } = new List<T>();
}
