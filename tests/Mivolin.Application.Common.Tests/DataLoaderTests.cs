/*
 * Tests the webpack and WordPress data loaders against a handler that records every request and
 * answers through a function. A shared in-memory configuration supplies the webpack entrypoint
 * root and the WordPress scheme, host and page paths. Each test starts with the server failing,
 * checks that the loader throws, then lets it answer and checks both the results and the exact
 * requests sent. Recorded request indexes therefore count the failed first call as index 0.
 */
using System.Net;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using Mivolin.Application.Common.Interfaces;

namespace Mivolin.Application.Common.Tests;

public class DataLoaderTests
{
    /// <summary>
    /// The root ends in a slash, and the test expects entrypoints.json to be fetched at
    /// /build/entrypoints.json under it.
    /// </summary>
    private readonly IConfiguration configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
    {
        ["Services:Webpack:EntrypointRootUri"] = "http://assets.test/build/",
        ["Services:Wordpress:Schema"] = "http",
        ["Services:Wordpress:Host"] = "wp.test",
        ["Services:Wordpress:HeaderUrl"] = "/header",
        ["Services:Wordpress:FooterUrl"] = "/footer",
    }).Build();

    private static ServiceProvider Build(FakeHttpHandler handler, Action<IServiceCollection> register)
    {
        var services = new ServiceCollection();
        register(services);
        // ConfigureAll applies to every HttpClient name, so each client the loaders create sends
        // through the recording handler.
        services.ConfigureAll<HttpClientFactoryOptions>(o => o.HttpMessageHandlerBuilderActions.Add(b => b.PrimaryHandler = handler));
        return services.BuildServiceProvider();
    }

    private static HttpResponseMessage Answer(string body) => new(HttpStatusCode.OK) { Content = new StringContent(body) };

    [Fact]
    public async Task StaticDataIsRevalidatedWithItsETag()
    {
        var up = false;
        // While up is false every request gets 503. After that, a request carrying If-None-Match
        // "v1" gets 304 with no body, and any other request gets data with ETag "v1".
        var handler = new FakeHttpHandler(request => !up ? new HttpResponseMessage(HttpStatusCode.ServiceUnavailable)
            : request.Headers.IfNoneMatch.Contains(new EntityTagHeaderValue("\"v1\""))
            ? new HttpResponseMessage(HttpStatusCode.NotModified)
            : new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("data"), Headers = { ETag = new EntityTagHeaderValue("\"v1\"") } });
        var loader = Build(handler, s => s.AddWebpackDataLoader(configuration)).GetRequiredService<IStaticDataLoader>();
        var uri = new Uri("http://assets.test/data.json");

        // The 503 leaves nothing stored, and the loader surfaces it as HttpRequestException.
        await Assert.ThrowsAsync<HttpRequestException>(() => loader.GetAsync(uri));
        up = true;
        Assert.Equal("data", await loader.GetAsync(uri));
        // This call is answered 304 with no body but still returns data, which the loader can only
        // take from what it kept with the ETag.
        Assert.Equal("data", await loader.GetAsync(uri));

        // The first successful request sends no validator. The next one sends exactly the stored
        // tag.
        Assert.Empty(handler.Requests[1].Headers.IfNoneMatch);
        Assert.Equal("\"v1\"", Assert.Single(handler.Requests[2].Headers.IfNoneMatch).Tag);
    }

    [Fact]
    public async Task WebpackChunksComeFromTheEntrypointsFile()
    {
        var up = false;
        // Only a request for /build/entrypoints.json after up is set gets the JSON. Everything
        // else gets 404.
        var handler = new FakeHttpHandler(request => up && request.RequestUri!.AbsolutePath == "/build/entrypoints.json"
            ? Answer("{\"shop\":{\"js\":[\"/build/runtime.js\",\"/build/shop.js\"],\"css\":[\"/build/shop.css\"]}}")
            : new HttpResponseMessage(HttpStatusCode.NotFound));
        var loader = Build(handler, s => s.AddWebpackDataLoader(configuration)).GetRequiredService<IWebpackDataLoader>();

        await Assert.ThrowsAsync<HttpRequestException>(() => loader.GetChunksAsync("shop", "js", "entrypoints.json"));
        up = true;
        Assert.Equal(new[] { "/build/runtime.js", "/build/shop.js" }, await loader.GetChunksAsync("shop", "js", "entrypoints.json"));
        Assert.Equal(new[] { "/build/shop.css" }, await loader.GetChunksAsync("shop", "css", "entrypoints.json"));
        // An asset kind missing from a known entry gives an empty list rather than an error.
        Assert.Empty(await loader.GetChunksAsync("shop", "map", "entrypoints.json"));
        // An entry name missing from the file throws InvalidOperationException.
        await Assert.ThrowsAsync<InvalidOperationException>(() => loader.GetChunksAsync("admin", "js", "entrypoints.json"));
    }

    [Fact]
    public async Task WordpressHeaderAndFooterAreCutFromItsPages()
    {
        var up = false;
        // Until up is set every page answers 404 with an HTML body. After that, /header gets a
        // page with a head and a body, and any other path gets the footer page.
        var handler = new FakeHttpHandler(request => !up ? new HttpResponseMessage(HttpStatusCode.NotFound) { Content = new StringContent("<html><body>Not found</body></html>") }
            : Answer(request.RequestUri!.AbsolutePath == "/header"
            ? "<html><head><title>Shop</title><meta name=\"a\"></head><body><header>Top</header></body></html>"
            : "<html><body><main>Page</main><footer>Bottom</footer><script src=\"wp.js\"></script></body></html>"));
        // The WordPress loader also needs the HTTP context accessor and a memory cache.
        var provider = Build(handler, s => s.AddWordpressDataLoader(configuration).AddHttpContextAccessor().AddMemoryCache());
        var loader = provider.GetRequiredService<IWordpressDataLoader>();
        var context = new DefaultHttpContext();
        context.Request.Host = new HostString("shop.test");
        context.Request.Headers["X-Forwarded-For"] = "192.0.2.7:5000, 10.0.0.1";

        // With no current HTTP context both loads throw before any request is sent, as the final
        // count of 3 confirms.
        await Assert.ThrowsAsync<InvalidOperationException>(loader.LoadHeaderAsync);
        await Assert.ThrowsAsync<InvalidOperationException>(loader.LoadFooterAsync);
        provider.GetRequiredService<IHttpContextAccessor>().HttpContext = context;
        await Assert.ThrowsAsync<HttpRequestException>(loader.LoadHeaderAsync);
        up = true;

        // The header page is expected to yield the meta tag followed by the header element; the
        // title is not kept.
        Assert.Equal("<meta name=\"a\"><header>Top</header>", await loader.LoadHeaderAsync());
        // The footer page is expected to yield the footer element and the script after it; main is
        // not kept.
        Assert.Equal("<footer>Bottom</footer><script src=\"wp.js\"></script>", await loader.LoadFooterAsync());
        // The repeated header load sends no request. The three recorded requests are the failed
        // header, the header and the footer.
        Assert.Equal("<meta name=\"a\"><header>Top</header>", await loader.LoadHeaderAsync());

        Assert.Equal(3, handler.Requests.Count);
        // The page request uses the configured scheme, host and path. It carries the incoming Host
        // and passes the client address under HTTP_X_FORWARDED_FOR.
        Assert.Equal("http://wp.test/header", handler.Requests[1].RequestUri!.ToString());
        Assert.Equal("shop.test", handler.Requests[1].Headers.Host);
        Assert.Equal("192.0.2.7", Assert.Single(handler.Requests[1].Headers.GetValues("HTTP_X_FORWARDED_FOR")));
    }
}
