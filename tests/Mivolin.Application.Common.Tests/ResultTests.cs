/*
 * Tests chaining on Result. On success every step runs and Map gives a typed value. On failure the
 * steps are skipped and the first exception is kept. TryCatch turns a thrown exception into a
 * failure.
 */
using Mivolin.Application.Common.Monads;

namespace Mivolin.Application.Common.Tests;

public class ResultTests
{
    [Fact]
    public async Task SuccessRunsEachStepIntoTypedResult()
    {
        var steps = 0;

        // FailIf with false and When with true both let the chain go on, and Maybe runs its action
        // once, as steps shows.
        var chained = await Result.Success()
            .FailIf(() => false, new InvalidOperationException())
            .When(() => true, new InvalidOperationException())
            .Maybe(() => steps++)
            .FailIf(() => Task.FromResult(false), () => new InvalidOperationException());
        var result = chained.Map(() => 42);

        Assert.True(result.IsSuccess);
        Assert.Equal(42, result.Value);
        Assert.Equal(1, steps);
    }

    [Fact]
    public async Task FailureSkipsStepsAndKeepsItsException()
    {
        var error = new InvalidOperationException("first");
        // Assigning an exception yields a failed Result, as the later checks show.
        Result failed = error;
        // Any step that ran would throw, so a passing test shows the failure skipped it.
        Func<bool> notRun = () => throw new Exception("not run");

        var result = await failed
            .FailIf(notRun, new Exception())
            .Maybe(() => throw new Exception("not run"))
            .Map(() => Task.FromResult(1));

        Assert.False(result.IsSuccess);
        Assert.Same(error, result.Exception);
        // TryCatch on a failed result keeps the first error rather than producing a value.
        Assert.Same(error, failed.TryCatch(() => 1).Exception);
    }

    [Fact]
    public async Task TryCatchTurnsThrownExceptionIntoFailure()
    {
        var error = new InvalidOperationException();
        Func<int> throwing = () => throw error;

        var result = Result.Success().TryCatch(throwing);
        // The async form awaits a faulted task and captures its exception the same way.
        var asyncResult = await Result.Success().TryCatch<int>(() => Task.FromException<int>(error));

        Assert.False(result.IsSuccess);
        Assert.Same(error, result.Exception);
        Assert.Same(error, asyncResult.Exception);
        // On success, TryCatch wraps the returned value.
        Assert.Equal(5, Result.Success().TryCatch(() => 5).Value);
    }
}
