/*
 * Registers validation from this test assembly and checks the result of validating a Greet
 * (imported from PipelineTests). An empty name with a zero age must fail with a
 * ValidationException whose failures are grouped by property. A filled-in Greet must succeed.
 */
using Microsoft.Extensions.DependencyInjection;
using Mivolin.Application;
using Mivolin.Application.Common.Interfaces;
using static Mivolin.Application.Common.Tests.PipelineTests;
using ValidationException = Mivolin.Application.Common.Exceptions.ValidationException;

namespace Mivolin.Application.Common.Tests;

public class ValidationServiceTests
{
    [Fact]
    public void ValidateGivesAFailedResultWithEveryFailure()
    {
        var service = new ServiceCollection().AddValidation(typeof(ValidationServiceTests).Assembly)
            .BuildServiceProvider().GetRequiredService<IValidationService<Greet>>();

        Assert.False(service.Validate(new Greet { Name = "", Age = 0 }, out var failed));
        Assert.True(service.Validate(new Greet { Name = "Ann", Age = 3 }, out var passed));

        Assert.False(failed.IsSuccess);
        var exception = Assert.IsType<ValidationException>(failed.Exception);
        // This expects the keys in the order Name, then Age. The empty Name must yield two
        // separate messages, so more than one rule rejects it.
        Assert.Equal(new[] { "Name", "Age" }, exception.Failures.Keys);
        Assert.Equal(2, exception.Failures["Name"].Length);
        Assert.True(passed.IsSuccess);
    }
}
