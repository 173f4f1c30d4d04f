/*
 * Looks up the JavaScript or CSS chunk file names that a webpack entrypoint manifest lists for one
 * app. The manifest is fetched through IStaticDataLoader and parsed into a map from app name to
 * its js and css arrays. The parse task is kept per manifest URI for as long as this instance
 * lives.
 */
namespace Mivolin.Application.Common.DataLoaders;

using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Options;
using Mivolin.Application.Common.Interfaces;
using Mivolin.Application.Common.Options;

public sealed class WebpackDataLoader : IWebpackDataLoader
{
    private readonly IOptions<WebpackConfiguration> options;
    private readonly IStaticDataLoader staticDataLoader;
    private readonly ConcurrentDictionary<Uri, Task<Dictionary<string, WebpackEntrypointModel>?>> cache = new();

    public WebpackDataLoader(IOptions<WebpackConfiguration> options, IStaticDataLoader staticDataLoader)
    {
        this.options = options;
        this.staticDataLoader = staticDataLoader;
    }

    public async Task<string[]> GetChunksAsync(string appName, string type, string entrypoint)
    {
        // Relative resolution: a root ending in a slash keeps its last path segment; otherwise
        // entrypoint replaces that segment.
        var dictUri = new Uri(options.Value.EntrypointRootUri, entrypoint);
        if (cache.TryGetValue(dictUri, out var cached) && (cached.IsFaulted || cached.IsCanceled))
        {
            // Removes the failed task only if it is still the stored value, so this call retries
            // instead of rethrowing the old error.
            cache.TryRemove(KeyValuePair.Create(dictUri, cached));
        }

        var items = await cache.GetOrAdd(dictUri, async _ =>
        {
            var str = await staticDataLoader.GetAsync(dictUri);
            return JsonSerializer.Deserialize<Dictionary<string, WebpackEntrypointModel>>(str);
        });

        if (items!.TryGetValue(appName, out var model))
        {
            return model.GetChunks(type);
        }

        throw new InvalidOperationException($"App {appName} not found in {entrypoint}");
    }
}

public sealed class WebpackEntrypointModel
{
    [JsonPropertyName("js")]
    public string[] Js { get; set; } = Array.Empty<string>();

    [JsonPropertyName("css")]
    public string[] Css { get; set; } = Array.Empty<string>();

    /// <summary>
    /// The match is case-sensitive, and any other type yields an empty array.
    /// </summary>
    public string[] GetChunks(string type) => type switch
    {
        "js" => Js,
        "css" => Css,
        _ => Array.Empty<string>(),
    };
}
