/*
 * Registers the application layer's services in the DI container through extension methods that
 * each return the collection so calls can be chained. Validation adds the validators found in an
 * assembly and a generic service that runs them. Product-id helpers and readable-id providers each
 * add a factory and, for four product types, a concrete class plus a type-to-class mapping kept in
 * the factory's options. Two obsolete methods add MediatR pipeline pieces directly as open
 * generics.
 */
using System.Reflection;
using FluentValidation;
using MediatR;
using MediatR.Pipeline;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Mivolin.Application.Common.Behaviours;
using Mivolin.Application.Common.Helpers.ProductIdHelpers;
using Mivolin.Application.Common.Helpers.ReadableIdProviders;
using Mivolin.Application.Common.Interfaces;
using Mivolin.Application.Common.Services;
using Mivolin.Domain.Enums;

namespace Mivolin.Application;

public static class DependencyInjection
{
    [Obsolete("Use MediatRServiceConfiguration.AddOpenRequestPreProcessor instead")]
    public static IServiceCollection AddMediatRPipelineProcessors(this IServiceCollection services)
    {
        services.AddTransient(typeof(IRequestPreProcessor<>), typeof(RequestLogger<>));
        return services;
    }

    [Obsolete("Use MediatRServiceConfiguration.AddOpenBehavior instead")]
    public static IServiceCollection AddMediatRPipelineBehaviors(this IServiceCollection services)
    {
        // MediatR builds the pipeline so the first registered behaviour runs outermost:
        // performance timing wraps validation, which wraps the unhandled-exception behaviour, so
        // reordering these lines changes what each one sees.
        services.AddTransient(typeof(IPipelineBehavior<,>), typeof(RequestPerformanceBehaviour<,>));
        services.AddTransient(typeof(IPipelineBehavior<,>), typeof(RequestValidationBehavior<,>));
        services.AddTransient(typeof(IPipelineBehavior<,>), typeof(UnhandledExceptionBehaviour<,>));
        return services;
    }

    public static IServiceCollection AddValidation(this IServiceCollection services, Assembly assembly)
    {
        services.AddValidatorsFromAssembly(assembly);
        // The open generic registration lets a ValidationService<T> be resolved for any request
        // type, and it receives every IValidator<T> found in the scanned assembly.
        services.AddTransient(typeof(IValidationService<>), typeof(ValidationService<>));
        return services;
    }

    public static IServiceCollection AddProductIdHelpers(this IServiceCollection services)
    {
        services.AddTransient<IProductIdHelperFactory, ProductIdHelperFactory>();
        services.AddProductIdHelper<CalendarIdHelper>(ProductType.Pix_Calendar);
        services.AddProductIdHelper<PhotoBookIdHelper>(ProductType.Pix_PhotoBook);
        services.AddProductIdHelper<CollageIdHelper>(ProductType.Pix_Collage);
        services.AddProductIdHelper<GreetingCardIdHelper>(ProductType.Pix_GreetingCard);
        return services;
    }

    public static IServiceCollection AddReadableIdProviders(this IServiceCollection services)
    {
        services.AddTransient<IReadableIdProviderFactory, ReadableIdProviderFactory>();
        services.AddReadableIdProvider<CalendarReadableIdProvider>(ProductType.Pix_Calendar);
        services.AddReadableIdProvider<PhotoBookReadableIdProvider>(ProductType.Pix_PhotoBook);
        services.AddReadableIdProvider<CollageReadableIdProvider>(ProductType.Pix_Collage);
        services.AddReadableIdProvider<GreetingCardReadableIdProvider>(ProductType.Pix_GreetingCard);
        return services;
    }

    private static IServiceCollection AddProductIdHelper<T>(this IServiceCollection services, ProductType type) where T : class, IProductIdHelper
    {
        // TryAddTransient skips a type that is already registered, so calling this twice does not
        // register the helper twice, although the Configure delegate below is still appended each
        // time.
        services.TryAddTransient<T>();
        // Configure delegates accumulate and run in order when the options are built, so all four
        // Register calls land on one options instance.
        services.Configure<ProductIdHelperFactoryOptions>(options => options.Register<T>(type));
        return services;
    }

    private static IServiceCollection AddReadableIdProvider<T>(this IServiceCollection services, ProductType type) where T : class, IReadableIdProvider
    {
        services.TryAddTransient<T>();
        // Same pattern as AddProductIdHelper, but it fills ReadableIdProviderFactoryOptions.
        services.Configure<ReadableIdProviderFactoryOptions>(options => options.Register<T>(type));
        return services;
    }
}
