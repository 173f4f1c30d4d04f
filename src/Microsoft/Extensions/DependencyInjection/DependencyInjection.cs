/*
 * Registers the WordPress and webpack loaders with their options, HTTP clients and the shared
 * IStaticDataLoader singleton.
 */
namespace Microsoft.Extensions.DependencyInjection;

using System.Linq;
using Microsoft.Extensions.Configuration;
using Mivolin.Application.Common.DataLoaders;
using Mivolin.Application.Common.Interfaces;
using Mivolin.Application.Common.Options;

public static class DependencyInjection
{
    public static IServiceCollection AddWordpressDataLoader(this IServiceCollection services, IConfiguration configuration)
    {
        // The IStaticDataLoader cannot be registered twice. Its a singleton.
        if (!services.Any(x => x.ServiceType == typeof(IStaticDataLoader)))
        {
            services.AddSingleton<IStaticDataLoader, StaticDataLoader>();
        }

        services.Configure<WordpressConfiguration>(config =>
        {
            // Binding runs when the options are first resolved and reads the current configuration
            // section.
            configuration.GetSection("Services:Wordpress").Bind(config);
        });
        services.AddHttpClient("WordpressDataLoader");

        // It is a singleton that reads the current request through IHttpContextAccessor on each
        // call rather than holding one request.
        services.AddSingleton<IWordpressDataLoader, WordpressDataLoader>();

        return services;
    }

    public static IServiceCollection AddWebpackDataLoader(this IServiceCollection services, IConfiguration configuration)
    {
        // The IStaticDataLoader cannot be registered twice. Its a singleton.
        if (!services.Any(x => x.ServiceType == typeof(IStaticDataLoader)))
        {
            services.AddSingleton<IStaticDataLoader, StaticDataLoader>();
        }

        services.Configure<WebpackConfiguration>(options =>
        {
            configuration.GetSection("Services:Webpack").Bind(options);
        });
        services.AddHttpClient();

        // Scoped, so each scope gets its own manifest cache and parses a manifest again.
        services.AddScoped<IWebpackDataLoader, WebpackDataLoader>();

        return services;
    }
}
