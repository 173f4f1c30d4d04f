/*
 * Tags an EF Core query with "nolock", which TagWith writes into the SQL as a comment.
 */
using Microsoft.EntityFrameworkCore;

namespace Mivolin.Application.Common.EntityFrameworkCore;

public static class WithNoLockUtility
{
    public static IQueryable<T> WithNoLock<T>(this IQueryable<T> query) =>
        query.TagWith("nolock");
}
