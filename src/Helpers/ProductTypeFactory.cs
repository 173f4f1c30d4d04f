/*
 * A base for factories that look up a product type in an options map and then take an instance of
 * the mapped type from the service provider.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Mivolin.Domain.Enums;

namespace Mivolin.Application.Common.Helpers;

/// <summary>
/// Resolves, from the service provider, the type registered for a product type in the options.
/// </summary>
public abstract class ProductTypeFactory<TService, TOptions> where TOptions : ProductTypeFactoryOptions<TService>
{
    private readonly IOptions<TOptions> options;
    private readonly IServiceProvider serviceProvider;

    protected ProductTypeFactory(IOptions<TOptions> options, IServiceProvider serviceProvider)
    {
        this.options = options;
        this.serviceProvider = serviceProvider;
    }

    public TService Resolve(ProductType type)
    {
        if (!options.Value.Types.TryGetValue(type, out var serviceType))
        {
            // The message names the type. An undefined value such as (ProductType)99 prints as its
            // number.
            throw new InvalidOperationException($"No {typeof(TService).Name} is registered for {type}.");
        }

        // GetRequiredService throws if the mapped type was not added to the services. The cast
        // holds because Register restricts T to TService.
        return (TService)serviceProvider.GetRequiredService(serviceType);
    }
}
