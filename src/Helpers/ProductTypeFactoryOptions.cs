using Mivolin.Domain.Enums;

namespace Mivolin.Application.Common.Helpers;

/// <summary>
/// Maps each product type to the registered type that serves it; a later registration replaces an
/// earlier one.
/// </summary>
public abstract class ProductTypeFactoryOptions<TService>
{
    internal Dictionary<ProductType, Type> Types { get; } = new();

    public void Register<T>(ProductType type) where T : class, TService
    {
        Types[type] = typeof(T);
    }
}
