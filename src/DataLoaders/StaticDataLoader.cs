/*
 * Fetches text over HTTP and keeps the latest response per URI with its ETag. Every GetAsync call
 * sends a new request. When an earlier successful result exists, its ETag goes into If-None-Match,
 * and a 304 reply reuses the stored text instead of downloading it again.
 */
namespace Mivolin.Application.Common.DataLoaders;

using System.Collections.Concurrent;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Mivolin.Application.Common.Interfaces;

public sealed class StaticDataLoader : IStaticDataLoader
{
    private readonly IHttpClientFactory httpClientFactory;
    /// <summary>
    /// Holds the latest fetch task per URI; each call replaces it, and a faulted or canceled task
    /// counts as having no cached data.
    /// </summary>
    private readonly ConcurrentDictionary<Uri, Task<CacheItem>> cache = new ConcurrentDictionary<Uri, Task<CacheItem>>();

    public StaticDataLoader(IHttpClientFactory httpClientFactory)
    {
        this.httpClientFactory = httpClientFactory;
    }

    public async Task<string> GetAsync(Uri uri)
    {
        var client = httpClientFactory.CreateClient();

        var item = await cache.AddOrUpdate(
            uri,
            async _ => await GetItemAsync(null),
            async (_, current) => await GetItemAsync(current.IsFaulted || current.IsCanceled ? null : await current)
        );

        return item.Data;

        async Task<CacheItem> GetItemAsync(CacheItem? data)
        {
            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri);

            if (data is not null && !string.IsNullOrEmpty(data.ETag))
            {
                request.Headers.IfNoneMatch.Add(EntityTagHeaderValue.Parse(data.ETag));
            }

            // ResponseHeadersRead returns once the headers arrive, so a 304 is handled without
            // reading a body.
            using var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);

            if (data is not null && response.StatusCode == HttpStatusCode.NotModified)
            {
                return data;
            }

            // Throws for any non-2xx status, including a 304 when no earlier data was sent.
            response.EnsureSuccessStatusCode();

            var etag = response.Headers.ETag?.ToString() ?? string.Empty;

            return new CacheItem(await response.Content.ReadAsStringAsync(), etag);
        }
    }
}

public sealed record CacheItem(string Data, string ETag);
