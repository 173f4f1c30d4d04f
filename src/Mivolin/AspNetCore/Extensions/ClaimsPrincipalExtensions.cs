/*
 * Reads values off a ClaimsPrincipal. Most accessors find the first claim whose type matches a
 * name, ignoring case, through one of two helpers. GetPixClaimValue returns the raw string, or an
 * empty string when the claim is absent. GetSafePixClaimValue converts the value to a struct and
 * returns null when absent. Flags, role checks, email hashes and a CSS class for the login system
 * are built on these two lookups.
 */
using System.Security.Claims;
using System.Text;
using System.Text.RegularExpressions;

namespace Mivolin.AspNetCore.Extensions;

public static class ClaimsPrincipalExtensions
{
    /// <summary>
    /// Both patterns anchor only the start of the value, so any login-system string that begins
    /// with the Twitter or Google+ address matches whatever follows it.
    /// </summary>
    private static readonly Regex twitterValidationRegex = new(@"^http(s)*://twitter.com/*", RegexOptions.Compiled);
    private static readonly Regex googleValidationRegex = new(@"^http(s)*://plus.google.com/*", RegexOptions.Compiled);
    
    /// <summary>
    /// Claim type names used by the accessors below; because lookups ignore case, a claim issued as
    /// "pixemail" still matches PixEmail.
    /// </summary>
    private static class PixClaimTypes
    {
        public const string PixRole = "http://schemas.microsoft.com/ws/2008/06/identity/claims/role";
        public const string PixUserFullName = "PixUserFullName";
        public const string PixUserFirstName = "PixUserFirstName";
        public const string PixUserLastName = "PixUserLastName";
        public const string PixAccountId = "PixAccountID";
        public const string PixIsPixAuthenticated = "PixIsPixAuthenticated";
        public const string PixEmail = "PixEmail";
        public const string IsPixLoggedIn = "IsPixLoggedIn";
        public const string IsPixGuestAccount = "IsPixGuestAccount";
        public const string PixFirstUpload = "PixFirstUpload";
        public const string IsPixAdmin = "IsPixAdmin";
        public const string IsBookAdmin = "IsBookAdmin";
        public const string PixCustomerId = "PixCustomerID";
        public const string PixReferralNumber = "PixReferralNumber";
        public const string PixNewAccount = "PixNewAccount";
        public const string PixIsFirstLogIn = "PixIsFirstLogIn";
        public const string PixCurrentLoginSystem = "PixCurrentLoginSystem";
        public const string PixAvatarUrl = "PixAvatarUrl";
        public const string PixMemberShip = "PixMemberShip";
        
        public const string GAWCampaign = "GAWCampaign";
        public const string GAWTerm = "GAWTerm";
        public const string PixOrderedBooksCount = "PixOrderedBooksCount";
        public const string PixUploadFileLimit = "PixUploadFileLimit";
        public const string PixAdminEmail = "PixAdminEmail";
        public const string PixExpireIn = "PixExpireIn";
    }
    
    /// <summary>
    /// Reads the standard NameIdentifier claim, not the PixAccountID claim that AccountId reads; an
    /// unauthenticated principal or one with no identity yields Guid.Empty, while a null principal
    /// throws.
    /// </summary>
    public static Guid GetAccountId(this ClaimsPrincipal principal)
    {
        if (principal == null)
        {
            throw new ArgumentNullException(nameof(principal));
        }

        if (principal.Identity?.IsAuthenticated != true)
        {
            return Guid.Empty;
        }

        // The claim value must be in a format the Guid constructor accepts, otherwise this throws
        // FormatException.
        return new Guid(principal.FindFirst(ClaimTypes.NameIdentifier)!.Value);
    }

    public static bool IsLoggedIn(this ClaimsPrincipal principal)
    {
        // A missing claim gives null from the safe lookup, which becomes false; Convert.ChangeType
        // parses "True" or "false" ignoring case, and any other text throws.
        return principal.GetSafePixClaimValue<bool>(PixClaimTypes.IsPixLoggedIn) ?? false;
    }

    public static bool IsPixAuthenticated(this ClaimsPrincipal principal)
    {
        return principal.GetSafePixClaimValue<bool>(PixClaimTypes.PixIsPixAuthenticated) ?? false;
    }

    public static string? Email(this ClaimsPrincipal principal)
    {
        // Like every GetPixClaimValue caller, this returns an empty string rather than null when
        // the claim is missing.
        return principal.GetPixClaimValue(PixClaimTypes.PixEmail);
    }

    public static string? AdminEmail(this ClaimsPrincipal principal)
    {
        return principal.GetPixClaimValue(PixClaimTypes.PixAdminEmail);
    }

    public static string? UserFullName(this ClaimsPrincipal principal)
    {
        return principal.GetPixClaimValue(PixClaimTypes.PixUserFullName);
    }

    public static string? UserFirstName(this ClaimsPrincipal principal)
    {
        return principal.GetPixClaimValue(PixClaimTypes.PixUserFirstName);
    }

    public static string? UserLastName(this ClaimsPrincipal principal)
    {
        return principal.GetPixClaimValue(PixClaimTypes.PixUserLastName);
    }

    public static string? UserName(this ClaimsPrincipal principal)
    {
        var firstName = principal.GetPixClaimValue(PixClaimTypes.PixUserFirstName);
        var lastName = principal.GetPixClaimValue(PixClaimTypes.PixUserLastName);

        // Because a missing first-name claim comes back as an empty string rather than null,
        // IsNullOrEmpty is what makes the fallback work; an empty first name with last name "Doe"
        // gives "Doe".
        return string.IsNullOrEmpty(firstName) ? lastName : firstName;
    }

    public static string? CurrentLoginSystem(this ClaimsPrincipal principal)
    {
        return principal.GetPixClaimValue(PixClaimTypes.PixCurrentLoginSystem);
    }

    public static int? UploadFileLimit(this ClaimsPrincipal principal)
    {
        // A missing claim returns null, but a non-numeric value such as "ten" throws from
        // Convert.ChangeType rather than returning null.
        return principal.GetSafePixClaimValue<int>(PixClaimTypes.PixUploadFileLimit);
    }

    public static int? OrderedBooksCount(this ClaimsPrincipal principal)
    {
        return principal.GetSafePixClaimValue<int>(PixClaimTypes.PixOrderedBooksCount);
    }

    public static string? MemberShip(this ClaimsPrincipal principal)
    {
        return principal.GetPixClaimValue(PixClaimTypes.PixMemberShip);
    }

    public static bool FirstUpload(this ClaimsPrincipal principal)
    {
        // Compared as text rather than parsed, so an absent claim or a value such as "yes" simply
        // yields false, unlike the flags read through GetSafePixClaimValue, which throw on such
        // text.
        return string.Equals(principal.GetPixClaimValue(PixClaimTypes.PixFirstUpload), "true", StringComparison.InvariantCultureIgnoreCase);
    }

    public static bool IsPixAdmin(this ClaimsPrincipal principal)
    {
        return string.Equals(principal.GetPixClaimValue(PixClaimTypes.IsPixAdmin), "true", StringComparison.InvariantCultureIgnoreCase);
    }

    public static bool IsBookAdmin(this ClaimsPrincipal principal)
    {
        return string.Equals(principal.GetPixClaimValue(PixClaimTypes.IsBookAdmin), "true", StringComparison.InvariantCultureIgnoreCase);
    }

    public static string? CustomerId(this ClaimsPrincipal principal)
    {
        return principal.GetPixClaimValue(PixClaimTypes.PixCustomerId);
    }

    public static bool IsFirstLogIn(this ClaimsPrincipal principal)
    {
        var isFirstLogIn = principal.GetSafePixClaimValue<bool>(PixClaimTypes.PixIsFirstLogIn);

        // Same outcome as "?? false": an absent claim counts as false.
        return isFirstLogIn.HasValue && isFirstLogIn.Value;
    }

    public static string? GAWCampaign(this ClaimsPrincipal principal)
    {
        return principal.GetPixClaimValue(PixClaimTypes.GAWCampaign);
    }

    public static string? GAWTerm(this ClaimsPrincipal principal)
    {
        return principal.GetPixClaimValue(PixClaimTypes.GAWTerm);
    }

    public static bool GuestAccount(this ClaimsPrincipal principal)
    {
        return principal.GetSafePixClaimValue<bool>(PixClaimTypes.IsPixGuestAccount) ?? false;
    }

    public static Guid? AccountId(this ClaimsPrincipal principal)
    {
        // A null result here is what IsInPixRole treats as anonymous.
        return principal.GetSafePixClaimValue<Guid>(PixClaimTypes.PixAccountId);
    }

    /// <summary>
    /// Each role maps to one claim check, and the roles do not exclude each other, so a principal
    /// can satisfy several; any role value without a case returns false.
    /// </summary>
    public static bool IsInPixRole(this ClaimsPrincipal principal, PixRole role)
    {
        switch (role)
        {
            case PixRole.User:
                return principal.IsLoggedIn();
            case PixRole.Guest:
                return principal.GuestAccount();
            case PixRole.Anonymous:
                // Anonymous means no PixAccountID claim at all; a present but malformed value
                // throws in the Guid conversion instead.
                return principal.AccountId() == null;
            case PixRole.BookAdmin:
                return principal.IsBookAdmin();
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns an empty string when the login-system claim is absent or empty. Twitter is checked
    /// first, then Google, by the start of the value. Any other non-empty value gets the Facebook
    /// class.
    /// </summary>
    public static string TopCss(this ClaimsPrincipal principal)
    {
        var loginSystem = principal.CurrentLoginSystem();

        if (string.IsNullOrEmpty(loginSystem))
        {
            return string.Empty;
        }

        if (twitterValidationRegex.IsMatch(loginSystem))
        {
            return "smallSocialIcon twitterIcon";
        }

        if (googleValidationRegex.IsMatch(loginSystem))
        {
            return "smallSocialIcon googleIcon";
        }

        return "smallSocialIcon facebookIcon";
    }

    // ReSharper disable once InconsistentNaming
    /// <summary>
    ///     Returns the MD5 hash of the current Email.
    /// </summary>
    /// <returns>MD5 Hash string.</returns>
    public static string EmailHash(this ClaimsPrincipal principal)
    {
        // The hash is computed only when the PixIsPixAuthenticated flag is true; otherwise,
        // including when that claim is missing, the result is empty, and an authenticated
        // principal with no email claim hashes the empty string.
        if (principal.IsPixAuthenticated())
        {
            return CalculateMD5Hash(principal.Email()!);
        }

        return string.Empty;
    }

    /// <summary>
    /// Produces 40 lowercase hex characters from the 20-byte SHA-1 digest of the UTF-8 email,
    /// whereas EmailHash gives 32 uppercase characters from MD5, so comparisons between the two
    /// forms must allow for case.
    /// </summary>
    public static string EmailSHA1Hash(this ClaimsPrincipal principal)
    {
        if (principal.IsPixAuthenticated())
        {
            var hash = System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(principal.Email()!));
            // Two characters per byte fits the hex output exactly, so the builder never grows.
            var sb = new StringBuilder(hash.Length * 2);

            foreach (var b in hash)
            {
                sb.Append(b.ToString("x2"));
            }

            return sb.ToString();
        }

        return string.Empty;
    }

    public static DateTime? ExpireIn(this ClaimsPrincipal principal)
    {
        var expireIn = principal.GetPixClaimValue(PixClaimTypes.PixExpireIn);

        DateTime? result = null;
        if (!string.IsNullOrEmpty(expireIn))
        {
            // Parses with the current culture's date rules and throws on text it cannot read;
            // SpecifyKind only relabels the value as UTC without shifting its clock time, so a
            // local time in the claim would be read as if it were UTC.
            result = DateTime.Parse(expireIn);
            result = DateTime.SpecifyKind(result.Value, DateTimeKind.Utc);
        }

        return result;
    }

    /// <summary>
    /// Returns null when no claim matches. Guid is handled on its own because Convert.ChangeType
    /// cannot turn a string into a Guid. Other types go through Convert.ChangeType with the current
    /// culture, so "42" read as int gives 42, and a malformed value throws instead of returning
    /// null.
    /// </summary>
    public static T? GetSafePixClaimValue<T>(this ClaimsPrincipal principal, string type) where T : struct
    {
        var claim = principal.FindFirst(c => string.Equals(c.Type, type, StringComparison.InvariantCultureIgnoreCase));

        if (claim == null)
        {
            return default;
        }

        if (typeof(T) == typeof(Guid))
        {
            return (T)(object)new Guid(claim.Value);
        }

        return (T)Convert.ChangeType(claim.Value, typeof(T));
    }

    public static string? GetPixClaimValue(this ClaimsPrincipal principal, string type)
    {
        // Because of "?? string.Empty", callers get an empty string for a missing claim even
        // though the return type allows null.
        return principal.FindFirst(c => string.Equals(c.Type, type, StringComparison.InvariantCultureIgnoreCase))?.Value ?? string.Empty;
    }

    /// <param name="input">The string to calculate the MD5 hash.</param>
    /// <returns>MD5 Hash string.</returns>
    private static string CalculateMD5Hash(string input)
    {
        // Hashes the ASCII bytes of the input and writes each of the 16 digest bytes as two
        // uppercase hex digits, giving 32 characters.
        var hash = System.Security.Cryptography.MD5.HashData(Encoding.ASCII.GetBytes(input));
        var sb = new StringBuilder();

        for (var i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("X2"));
        }

        return sb.ToString();
    }
}
