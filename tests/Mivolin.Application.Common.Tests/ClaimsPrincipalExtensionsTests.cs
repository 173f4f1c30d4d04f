/*
 * Tests the claims principal extensions by building principals from pairs of claim type and value
 * and comparing what the readers return. The cases cover the customer's identity and derived
 * values, the role checks driven by boolean strings, the css chosen from the login system, the
 * fallback for a missing first name, and how the generic reader treats missing and malformed
 * values.
 */
using System.Security.Claims;
using Mivolin.AspNetCore.Extensions;

namespace Mivolin.Application.Common.Tests;

public class ClaimsPrincipalExtensionsTests
{
    /// <summary>
    /// A non-null authentication type makes the identity authenticated. With no pairs the principal
    /// carries no claims.
    /// </summary>
    private static ClaimsPrincipal Principal(params (string Type, string Value)[] claims) =>
        new(new ClaimsIdentity(claims.Select(c => new Claim(c.Type, c.Value)), "test"));

    [Fact]
    public void ReadsTheSignedInCustomer()
    {
        var accountId = Guid.NewGuid();
        var principal = Principal(
            (ClaimTypes.NameIdentifier, accountId.ToString()),
            ("pixaccountid", accountId.ToString()),
            ("PixEmail", "ann@example.com"),
            ("PixUserFirstName", "Ann"),
            ("PixUserLastName", "Lee"),
            ("PixIsPixAuthenticated", "true"),
            ("PixExpireIn", "2030-01-02T03:04:05"));

        Assert.Equal(accountId, principal.GetAccountId());
        Assert.Equal(accountId, principal.AccountId());
        Assert.Equal("ann@example.com", principal.Email());
        Assert.Equal("Ann", principal.UserName());
        // EmailHash is expected as the uppercase hex MD5 of the UTF-8 email. EmailSHA1Hash is
        // expected as the lowercase hex SHA-1 of it.
        Assert.Equal(Convert.ToHexString(System.Security.Cryptography.MD5.HashData("ann@example.com"u8)), principal.EmailHash());
        Assert.Equal(Convert.ToHexStringLower(System.Security.Cryptography.SHA1.HashData("ann@example.com"u8)), principal.EmailSHA1Hash());
        var expireIn = principal.ExpireIn();
        Assert.Equal(new DateTime(2030, 1, 2, 3, 4, 5), expireIn);
        // The claim text has no offset, yet the reader is expected to return the same clock time
        // with its kind marked as UTC.
        Assert.Equal(DateTimeKind.Utc, expireIn!.Value.Kind);
    }

    [Theory]
    [InlineData(PixRole.User, "IsPixLoggedIn")]
    [InlineData(PixRole.Guest, "IsPixGuestAccount")]
    [InlineData(PixRole.BookAdmin, "IsBookAdmin")]
    public void IsInPixRoleFollowsItsClaim(PixRole role, string claim)
    {
        // A claim value of True gives true. False, or no claim at all, gives false.
        Assert.True(Principal((claim, "True")).IsInPixRole(role));
        Assert.False(Principal((claim, "False")).IsInPixRole(role));
        Assert.False(Principal().IsInPixRole(role));
    }

    [Fact]
    public void AnonymousMeansNoAccountId()
    {
        // An empty principal counts as anonymous. One with a PixAccountID claim does not.
        Assert.True(Principal().IsInPixRole(PixRole.Anonymous));
        Assert.False(Principal(("PixAccountID", Guid.NewGuid().ToString())).IsInPixRole(PixRole.Anonymous));
    }

    [Theory]
    [InlineData(null, "")]
    [InlineData("https://twitter.com/ann", "smallSocialIcon twitterIcon")]
    [InlineData("http://plus.google.com/ann", "smallSocialIcon googleIcon")]
    [InlineData("facebook", "smallSocialIcon facebookIcon")]
    public void TopCssFollowsTheLoginSystem(string? loginSystem, string css)
    {
        // A null case builds a principal with no login-system claim, which is expected to give an
        // empty css string.
        var principal = loginSystem is null ? Principal() : Principal(("PixCurrentLoginSystem", loginSystem));

        Assert.Equal(css, principal.TopCss());
    }

    [Fact]
    public void UserNameFallsBackToTheLastName()
    {
        // An empty first name is treated like a missing one.
        Assert.Equal("Lee", Principal(("PixUserFirstName", ""), ("PixUserLastName", "Lee")).UserName());
    }

    [Fact]
    public void SafeReaderGivesNullForMissingAndThrowsForMalformedClaim()
    {
        // A missing claim reads as null. A value that cannot convert to the target type throws
        // FormatException, and AccountId on a value that is not a Guid throws the same way.
        Assert.Null(Principal().GetSafePixClaimValue<int>("PixUploadFileLimit"));
        Assert.Throws<FormatException>(() => Principal(("PixUploadFileLimit", "many")).GetSafePixClaimValue<int>("PixUploadFileLimit"));
        Assert.Throws<FormatException>(() => Principal(("PixAccountID", "nope")).AccountId());
    }
}
