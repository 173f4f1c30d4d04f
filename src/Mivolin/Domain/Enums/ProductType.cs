/*
 * The four product types that key the helper and provider factories.
 */
namespace Mivolin.Domain.Enums;

public enum ProductType
{
    Pix_Calendar,
    Pix_PhotoBook,
    Pix_Collage,
    Pix_GreetingCard
}
