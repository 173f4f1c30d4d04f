/*
 * Paging metadata that ToString serializes as compact JSON.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Mivolin.Application.Common.Pagination;

[ExcludeFromCodeCoverage]
public class PagingData
{
    public long TotalCount { get; set; }

    public int PageIndex { get; set; }

    public int PageSize { get; set; }

    /// <summary>
    /// PageIndex is zero-based: with index 1, size 10 and total 25, 20 &lt; 25 gives true, while
    /// index 2 gives 30, which is false.
    /// </summary>
    public bool HasMoreItems => ((PageIndex + 1) * PageSize < TotalCount);

    public override string ToString()
    {
        return JsonConvert.SerializeObject(this, Formatting.None);
    }
}
