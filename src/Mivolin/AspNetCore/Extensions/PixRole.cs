/*
 * Four roles are defined, and User is the default value, 0.
 */
namespace Mivolin.AspNetCore.Extensions;

public enum PixRole
{
    User,
    Guest,
    Anonymous,
    BookAdmin
}
