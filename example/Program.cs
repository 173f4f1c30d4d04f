/*
 * Builds a small web app that registers MediatR with a pre-processor and three pipeline
 * behaviours, then the validation, product id, readable id and data loader services. It serves
 * three routes. The root route wraps script tags in a loaded header and footer. The product route
 * parses an id for a product type. The greetings route sends a Greet command through the mediator
 * and answers 400 with the failures when validation rejects it.
 */
using FluentValidation;
using MediatR;
using Mivolin.Application;
using Mivolin.Application.Common;
using Mivolin.Application.Common.Behaviours;
using Mivolin.Application.Common.Interfaces;
using Mivolin.Domain.Enums;
using ValidationException = Mivolin.Application.Common.Exceptions.ValidationException;

// A caller's web app: it registers the library as a web back end does and uses it on three routes.
var builder = WebApplication.CreateBuilder(args);
// Handlers are found in the assembly that holds Greet, and the open behaviours wrap each request
// in the order they are listed.
builder.Services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(Greet).Assembly)
    .AddOpenRequestPreProcessor(typeof(RequestLogger<>))
    .AddOpenBehavior(typeof(RequestPerformanceBehaviour<,>))
    .AddOpenBehavior(typeof(RequestValidationBehavior<,>))
    .AddOpenBehavior(typeof(UnhandledExceptionBehaviour<,>)));
builder.Services.AddValidation(typeof(Greet).Assembly)
    .AddProductIdHelpers()
    .AddReadableIdProviders()
    .AddWordpressDataLoader(builder.Configuration)
    .AddWebpackDataLoader(builder.Configuration)
    .AddHttpContextAccessor()
    .AddMemoryCache();

var app = builder.Build();

app.MapGet("/", async (IWordpressDataLoader wordpress, IWebpackDataLoader webpack) =>
{
    // Each path listed under shop and js in entrypoints.json becomes one tag. For example,
    // /build/runtime.js gives a script tag whose src is /build/runtime.js.
    var scripts = (await webpack.GetChunksAsync("shop", "js", "entrypoints.json")).Select(chunk => $"<script src=\"{chunk}\"></script>");
    return Results.Content(await wordpress.LoadHeaderAsync() + string.Concat(scripts) + await wordpress.LoadFooterAsync(), "text/html");
});

app.MapGet("/products/{type}/{id}", (ProductType type, string id, IProductIdHelperFactory helpers, IReadableIdProviderFactory providers) =>
{
    var helper = helpers.Resolve(type);
    // A parse failure answers 400 before any provider is resolved, for example an id carrying
    // another product's prefix.
    if (!helper.TryParse(id))
    {
        return Results.BadRequest($"{id} is not a {type} id");
    }

    // After a successful parse exactly one of the two is set, because TryParse clears both and
    // then fills either the Guid or the number.
    var (guid, readableId) = helper;
    var provider = providers.Resolve(type);
    // Readable is built only for a readable id. It is the provider's prefix plus the number, so
    // 123 under prefix CA gives CA123. A Guid id gives null.
    return Results.Ok(new { Id = guid, ReadableId = readableId, Readable = readableId is int n ? provider.Prefix + provider.GetReadableId(n) : null });
});

app.MapPost("/greetings", async (Greet command, IMediator mediator) =>
{
    try
    {
        return Results.Ok(await mediator.Send(command));
    }
    catch (ValidationException exception)
    {
        // The body holds the failures keyed by property name. Other exceptions are not caught
        // here.
        return Results.BadRequest(exception.Failures);
    }
});

app.Run();

public class Greet : BaseCommand, IRequest<string>, IMivolinRequest<Greet>
{
    public string Name { get; set; } = string.Empty;
}

public class GreetValidator : BaseMivolinRequestValidator<Greet>
{
    public GreetValidator() => RuleFor(greet => greet.Name).NotEmpty();
}

public class GreetHandler : IRequestHandler<Greet, string>
{
    public Task<string> Handle(Greet request, CancellationToken cancellationToken) => Task.FromResult($"Hello, {request.Name}!");
}
