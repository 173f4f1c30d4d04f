/*
 * Checks HasMoreItems on either side of the last page, and the JSON text that ToString writes.
 */
using Mivolin.Application.Common.Pagination;

namespace Mivolin.Application.Common.Tests;

public class PagingDataTests
{
    [Fact]
    public void HasMoreItemsOnlyBeforeTheLastPage()
    {
        var paging = new PagedResult<int>().Paging;
        paging.PageIndex = 1;
        paging.PageSize = 10;
        // With page index 1 and size 10, a total of 21 leaves more items and a total of 20 does
        // not.
        paging.TotalCount = 21;

        Assert.True(paging.HasMoreItems);

        paging.TotalCount = 20;

        Assert.False(paging.HasMoreItems);
        Assert.Equal("{\"TotalCount\":20,\"PageIndex\":1,\"PageSize\":10,\"HasMoreItems\":false}", paging.ToString());
    }
}
