/*
 * Tests id parsing and readable id round trips through the factories that AddProductIdHelpers and
 * AddReadableIdProviders register, and the error raised for an unmapped product type.
 */
using Microsoft.Extensions.DependencyInjection;
using Mivolin.Application;
using Mivolin.Application.Common.Interfaces;
using Mivolin.Domain.Enums;

namespace Mivolin.Application.Common.Tests;

public class ProductIdTests
{
    private readonly ServiceProvider services = new ServiceCollection().AddProductIdHelpers().AddReadableIdProviders().BuildServiceProvider();

    [Fact]
    public void HelperParsesGuidAndReadableIdOfItsProductOnly()
    {
        var helpers = services.GetRequiredService<IProductIdHelperFactory>();
        var calendar = helpers.Resolve(ProductType.Pix_Calendar);
        var collage = helpers.Resolve(ProductType.Pix_Collage);
        var guid = Guid.NewGuid();

        Assert.True(calendar.TryParse(guid.ToString()));
        var (id, readableId) = calendar;
        // A Guid parse leaves ReadableId null, and deconstruction yields both properties.
        Assert.Equal((guid, null), (id, readableId));

        Assert.True(calendar.TryParse(calendar.Prefix + "123"));
        // A readable id sets only ReadableId, so the prefix plus 123 gives 123.
        Assert.Equal((null, 123), (calendar.Id, calendar.ReadableId));

        // Another product's prefix fails, and the earlier result is cleared because TryParse
        // resets both properties first.
        Assert.False(calendar.TryParse(collage.Prefix + "123"));
        Assert.Equal((null, null), (calendar.Id, calendar.ReadableId));
        // A bare prefix has no digits, and an empty string matches neither form.
        Assert.False(calendar.TryParse(calendar.Prefix));
        Assert.False(calendar.TryParse(""));

        // The four product types resolve to helpers with four distinct prefixes.
        Assert.Equal(4, Enum.GetValues<ProductType>().Select(t => helpers.Resolve(t).Prefix).Distinct().Count());
    }

    [Fact]
    public void ReadableIdParsesBackWithTheHelperOfItsType()
    {
        var helpers = services.GetRequiredService<IProductIdHelperFactory>();
        var providers = services.GetRequiredService<IReadableIdProviderFactory>();

        foreach (var type in Enum.GetValues<ProductType>())
        {
            var provider = providers.Resolve(type);
            var helper = helpers.Resolve(type);

            // The number 1234, written by each type's provider, parses back to 1234 with the same
            // type's helper.
            Assert.True(helper.TryParse(provider.Prefix + provider.GetReadableId(1234)));
            Assert.Equal(1234, helper.ReadableId);
        }
    }

    [Fact]
    public void UnregisteredProductTypeIsNamed()
    {
        // Only the helpers are registered here, and 99 has no entry in the map.
        var factory = new ServiceCollection().AddProductIdHelpers().BuildServiceProvider().GetRequiredService<IProductIdHelperFactory>();

        var exception = Assert.Throws<InvalidOperationException>(() => factory.Resolve((ProductType)99));

        // ProductType has no member for 99, so the message names the type by its number.
        Assert.Contains("99", exception.Message);
    }
}
