/*
 * Loads the shared header and footer markup from a WordPress site for the current request's host
 * and caches the trimmed HTML per host in IMemoryCache. Both public methods need an active HTTP
 * context and build the page URL from WordpressConfiguration. They fetch the page through
 * GetWordpressPageAsync with the caller's host and forwarded client address, then cut it down with
 * HtmlAgilityPack. If parsing throws, the full page is cached instead.
 */
namespace Mivolin.Application.Common.DataLoaders;

using System.Linq;
using System.Net;
using System.Net.Http;
using HtmlAgilityPack;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using Mivolin.Application.Common.Interfaces;
using Mivolin.Application.Common.Options;

public class WordpressDataLoader : IWordpressDataLoader
{
    private readonly IOptions<WordpressConfiguration> options;
    private readonly IMemoryCache cache;
    private readonly IHttpContextAccessor? httpContextAccessor;
    private readonly IHttpClientFactory httpClientFactory;

    public WordpressDataLoader(IOptions<WordpressConfiguration> options, IMemoryCache cache, IHttpContextAccessor? httpContextAccessor, IHttpClientFactory httpClientFactory)
    {
        this.options = options;
        this.cache = cache;
        this.httpContextAccessor = httpContextAccessor;
        this.httpClientFactory = httpClientFactory;
    }

    public Task<string> LoadHeaderAsync()
    {
        var request = httpContextAccessor?.HttpContext?.Request;

        if (request is null)
        {
            // Without a current request there is no host to key on or forward, so the call fails
            // through the returned task rather than throwing synchronously.
            return Task.FromException<string>(new InvalidOperationException());
        }

        var hostName = request.Host.Value;

        // No expiration is set on the entry, so a host's header stays cached until the memory
        // cache evicts it.
        return cache.GetOrCreateAsync($"header:{hostName}", async e =>
        {
            var url = $"{options.Value.Schema}://{options.Value.Host}{options.Value.HeaderUrl}";
            var headerHTML = await GetWordpressPageAsync(request, hostName, url);
            try
            {
                // remove title
                HtmlDocument doc = new HtmlDocument();
                doc.LoadHtml(headerHTML);
                var headHtmlNodes = doc.DocumentNode.SelectSingleNode("//head");
                var bodyHtmlNodes = doc.DocumentNode.SelectSingleNode("//body");
                // The //title path searches the whole document, not only head. A missing head,
                // body or title throws inside this block, and the catch keeps the raw page.
                var titleNodes = headHtmlNodes.SelectSingleNode("//title");
                headHtmlNodes.RemoveChild(titleNodes);
                headerHTML = headHtmlNodes.InnerHtml + bodyHtmlNodes.InnerHtml;
            }
            catch (Exception) { }
            return headerHTML;
        })!;
    }

    public Task<string> LoadFooterAsync()
    {
        var request = httpContextAccessor?.HttpContext?.Request;

        if (request is null)
        {
            return Task.FromException<string>(new InvalidOperationException());
        }

        var hostName = request.Host.Value;

        return cache.GetOrCreateAsync($"footer:{hostName}", async e =>
        {
            var url = $"{options.Value.Schema}://{options.Value.Host}{options.Value.FooterUrl}";
            var footerHTML = await GetWordpressPageAsync(request, hostName, url);
            try
            {
                HtmlDocument doc = new HtmlDocument();
                doc.LoadHtml(footerHTML);

                // The result is the footer element's outer HTML followed by every script element
                // in the page, in document order, including any inside the footer. A page without
                // a footer keeps its raw HTML.
                var footerhtmlNodes = doc.DocumentNode.SelectSingleNode("//footer");
                var scriptHtmlNodes = doc.DocumentNode.SelectNodes("//script");
                var finalNode = footerhtmlNodes.OuterHtml;
                if (scriptHtmlNodes != null)
                {
                    foreach (var script in scriptHtmlNodes)
                    {
                        finalNode += script.OuterHtml;
                    }
                }

                footerHTML = finalNode;
            }
            catch (Exception) { }
            return footerHTML;
        })!;
    }

    private async Task<string> GetWordpressPageAsync(HttpRequest httpRequest, string hostName, string url)
    {
        using var request = new HttpRequestMessage(HttpMethod.Get, url);
        // Sends the incoming request's host; the configured Host only forms the connection URL.
        request.Headers.Host = hostName;
        request.Headers.Add("PIXENFORCEHTTPSON", "On");
        request.Headers.Add("HTTP_X-Pix-Auth-Request-Header", "YOUR_AUTH_REQUEST_HEADER_VALUE");
        request.Headers.Add("X-APP-REWRITE", "WP");

        var clientIPAddress = GetUserIPAddress(httpRequest);
        // An empty result means no address was found, and the header is then left out.
        if (clientIPAddress != null && !string.IsNullOrEmpty(clientIPAddress))
        {
            request.Headers.Add("HTTP_X_FORWARDED_FOR", clientIPAddress);
        }

        using var client = httpClientFactory.CreateClient("WordpressDataLoader");
        using var response = await client.SendAsync(request);
        // A non-2xx reply throws out of the cache factory, so the caller's task faults.
        response.EnsureSuccessStatusCode();

        return await response.Content.ReadAsStringAsync();
    }

    private string GetUserIPAddress(HttpRequest request)
    {
        var forwardedHeader = "X-Forwarded-For";
        var header = request.Headers[forwardedHeader];
        if (!string.IsNullOrEmpty(header))
        {
            // Splits every header value on commas and uses only the first entry, which holds the
            // original client in an X-Forwarded-For chain.
            var headers = header.OfType<string>()
                .SelectMany(t => t.Split(','))
                .ToArray();

            if (headers.Length > 0)
            {
                // Accepts an address with or without a port, including the bracketed IPv6 form,
                // and returns only the address.
                if (IPEndPoint.TryParse(headers[0], out var endPoint))
                {
                    return endPoint.Address.ToString();
                }

                // Fallback for entries that do not parse as an endpoint. The text before the first
                // colon is returned, or the entry itself when splitting leaves nothing.
                var ipAddresses = headers[0].Split(':', StringSplitOptions.RemoveEmptyEntries);
                if (ipAddresses.Length == 0)
                {
                    return headers[0];
                }

                return ipAddresses[0];
            }
        }

        return string.Empty;
    }
}
