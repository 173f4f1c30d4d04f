/*
 * Checks that WithNoLock tags an EF Core query so the translated SQL carries a nolock comment. It
 * uses an in-memory SQLite context only for translation.
 */
using Microsoft.EntityFrameworkCore;
using Mivolin.Application.Common.EntityFrameworkCore;

namespace Mivolin.Application.Common.Tests;

public class WithNoLockTests
{
    [Fact]
    public void GeneratedSqlCarriesTheNoLockTag()
    {
        var options = new DbContextOptionsBuilder<OrdersContext>().UseSqlite("Data Source=:memory:").Options;
        using var context = new OrdersContext(options);

        // ToQueryString produces the SQL without running the query, so no tables need to exist.
        var sql = context.Orders.Where(o => o.Id > 1).WithNoLock().ToQueryString();

        Assert.Contains("-- nolock", sql);
    }

    public class Order
    {
        public int Id { get; set; }
    }

    public class OrdersContext(DbContextOptions<OrdersContext> options) : DbContext(options)
    {
        public DbSet<Order> Orders => Set<Order>();
    }
}
