/*
 * Tests the MediatR pipeline with the same pre-processor and behaviours as the example app. Each
 * test builds a fresh mediator over one log provider and one list of handled requests, optionally
 * adding a current user. It sends request types whose validators and handlers are nested in this
 * class. The tests check the logged request text, that failures from every validator stop the
 * handler, the warning for a slow request, and the error log and rethrow for each exception kind.
 */
using System.Security.Claims;
using FluentValidation;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Mivolin.Application;
using Mivolin.Application.Common.Behaviours;
using Mivolin.Application.Common.Exceptions;
using Mivolin.Application.Common.Interfaces;
using ValidationException = Mivolin.Application.Common.Exceptions.ValidationException;

namespace Mivolin.Application.Common.Tests;

public class PipelineTests
{
    /// <summary>
    /// xUnit makes a new class instance per test, so logs from several mediators in one test add up
    /// in order.
    /// </summary>
    private readonly TestLoggerProvider logs = new();
    /// <summary>
    /// It is registered as a singleton so Handlers records each request that actually reaches it.
    /// </summary>
    private readonly List<object> handled = new();

    private IMediator Mediator(ICurrentUserService? currentUser = null)
    {
        var services = new ServiceCollection();
        services.AddLogging(b => b.AddProvider(logs));
        services.AddSingleton(handled);
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(PipelineTests).Assembly)
            .AddOpenRequestPreProcessor(typeof(RequestLogger<>))
            .AddOpenBehavior(typeof(RequestPerformanceBehaviour<,>))
            .AddOpenBehavior(typeof(RequestValidationBehavior<,>))
            .AddOpenBehavior(typeof(UnhandledExceptionBehaviour<,>)));
        // This picks up the validators nested in this class, two of them for Greet.
        services.AddValidation(typeof(PipelineTests).Assembly);
        // Without a user, no ICurrentUserService is registered, and the request is expected to be
        // logged without an account id.
        if (currentUser is not null)
        {
            services.AddSingleton(currentUser);
        }

        return services.BuildServiceProvider().GetRequiredService<IMediator>();
    }

    [Fact]
    public async Task RequestIsLoggedWithAccountIdOutsideAdminMode()
    {
        var accountId = Guid.NewGuid();

        // Only the non-admin user's account id is expected in the log. An admin's id is left out,
        // just as when there is no user.
        await Mediator().Send(new Greet { Name = "Ann", Age = 3 });
        await Mediator(new CurrentUser(false, accountId)).Send(new Greet { Name = "Bob", Age = 3 });
        await Mediator(new CurrentUser(true, accountId)).Send(new Greet { Name = "Cid", Age = 3 });

        var requests = logs.Entries.Where(e => e.Level == LogLevel.Information).Select(e => e.Message).ToArray();
        Assert.Equal(new[]
        {
            "Request: Greet {\"Name\":\"Ann\",\"Age\":3}",
            $"Request: Greet {{\"Name\":\"Bob\",\"Age\":3}}, Account ID: {accountId}",
            "Request: Greet {\"Name\":\"Cid\",\"Age\":3}",
        }, requests);
    }

    [Fact]
    public async Task InvalidRequestThrowsEveryFailureBeforeItsHandler()
    {
        // An empty name with age 0 fails both Greet validators, and the handler list stays empty.
        var exception = await Assert.ThrowsAsync<ValidationException>(() => Mediator().Send(new Greet { Name = "", Age = 0 }));
        Assert.Empty(handled);

        // Name fails NotEmpty and MinimumLength(2), which gives two messages, and Age fails
        // GreaterThan(0) once. Failures from both validators end up in one exception.
        Assert.Equal(2, exception.Failures["Name"].Length);
        Assert.Single(exception.Failures["Age"]);
        Assert.StartsWith("Name: ", exception.FormattedMessage);
        // ManualGreet is marked IManualValidationRequest, so its failing validator is skipped and
        // the handler answers.
        Assert.Equal("Hello ", await Mediator().Send(new ManualGreet { Name = "" }));
    }

    [Fact]
    public async Task SlowRequestIsWarnedAbout()
    {
        await Mediator().Send(new Greet { Name = "Ann", Age = 3 });
        Assert.DoesNotContain(logs.Entries, e => e.Level == LogLevel.Warning);

        // The name Slow makes the handler wait 1100 ms, which is expected to raise exactly one
        // warning. The undelayed request raised none.
        await Mediator().Send(new Greet { Name = "Slow", Age = 3 });

        var warning = Assert.Single(logs.Entries, e => e.Level == LogLevel.Warning);
        // The warning carries the request name, its serialized body and the elapsed milliseconds.
        Assert.Matches("^Long running request: Greet .*\"Slow\".*, Elapsed: \\d+ ms$", warning.Message);
    }

    /// <summary>
    /// Of these four kinds, only NotFoundException logs the serialized request; the others log just
    /// the request type name.
    /// </summary>
    [Theory]
    [InlineData(nameof(NotFoundException), "Resource not found: Fail {\"Kind\":\"NotFoundException\"}")]
    [InlineData(nameof(BadRequestException), "Bad request: Fail")]
    [InlineData(nameof(ForbiddenException), "Access is denied: Fail")]
    [InlineData(nameof(InvalidOperationException), "Unhandled exception: Fail")]
    public async Task HandlerExceptionIsLoggedByKindAndRethrown(string kind, string logged)
    {
        // Each exception comes back out with its type unchanged, after a single error entry is
        // logged.
        var exception = await Assert.ThrowsAnyAsync<Exception>(() => Mediator().Send(new Fail { Kind = kind }));

        Assert.Equal(kind, exception.GetType().Name);
        Assert.StartsWith(logged, Assert.Single(logs.Entries, e => e.Level == LogLevel.Error).Message);
    }

    /// <summary>
    /// Provides the admin flag and account id that decide whether the id is logged; User is an
    /// empty principal.
    /// </summary>
    public record CurrentUser(bool AdminMode, Guid AccountId) : ICurrentUserService
    {
        public ClaimsPrincipal User => new();
    }

    /// <summary>
    /// It is serialized as Name then Age, as the expected log lines show.
    /// </summary>
    public class Greet : BaseCommand, IRequest<string>, IMivolinRequest<Greet>
    {
        public string Name { get; set; } = "";

        public int Age { get; set; }
    }

    public class GreetNameValidator : BaseMivolinRequestValidator<Greet>
    {
        public GreetNameValidator() => RuleFor(r => r.Name).NotEmpty();
    }

    public class GreetLengthValidator : BaseMivolinRequestValidator<Greet>
    {
        public GreetLengthValidator()
        {
            RuleFor(r => r.Name).MinimumLength(2);
            RuleFor(r => r.Age).GreaterThan(0);
        }
    }

    public class ManualGreet : BaseCommand, IRequest<string>, IMivolinRequest<ManualGreet>, IManualValidationRequest
    {
        public string Name { get; set; } = "";
    }

    public class ManualGreetValidator : BaseMivolinRequestValidator<ManualGreet>
    {
        public ManualGreetValidator() => RuleFor(r => r.Name).NotEmpty();
    }

    /// <summary>
    /// Fail has no validator, so only the handler's throw decides what is logged.
    /// </summary>
    public class Fail : BaseCommand, IRequest<string>
    {
        public string Kind { get; set; } = "";
    }

    /// <summary>
    /// One class handles all three request types. It records only Greet requests in the shared
    /// list.
    /// </summary>
    public class Handlers(List<object> handled) : IRequestHandler<Greet, string>, IRequestHandler<ManualGreet, string>, IRequestHandler<Fail, string>
    {
        public async Task<string> Handle(Greet request, CancellationToken cancellationToken)
        {
            handled.Add(request);
            // Only the name Slow delays, by 1100 ms, and the delay observes the cancellation
            // token.
            await Task.Delay(request.Name == "Slow" ? 1100 : 0, cancellationToken);
            return "Hello " + request.Name;
        }

        public Task<string> Handle(ManualGreet request, CancellationToken cancellationToken) => Task.FromResult("Hello " + request.Name);

        /// <summary>
        /// Each known kind name maps to its exception, and any other name throws
        /// InvalidOperationException.
        /// </summary>
        public Task<string> Handle(Fail request, CancellationToken cancellationToken) => throw (request.Kind switch
        {
            nameof(NotFoundException) => new NotFoundException("gone"),
            nameof(BadRequestException) => new BadRequestException("bad"),
            nameof(ForbiddenException) => new ForbiddenException("denied"),
            _ => (Exception)new InvalidOperationException("broken"),
        });
    }
}
