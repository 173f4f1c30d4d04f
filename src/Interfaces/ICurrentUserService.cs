/*
 * Exposes the current caller's claims principal, account ID and admin-mode flag.
 */
using System.Security.Claims;

namespace Mivolin.Application.Common.Interfaces
{
    public interface ICurrentUserService
    {
        bool AdminMode { get; }
        Guid AccountId { get; }
        ClaimsPrincipal User { get; }
    }
}
