using MediatR;
using Mivolin.Application.Common.Enums;

namespace Mivolin.Application.Common.Monads;

// ReSharper disable once InconsistentNaming
public record Result : BaseResult<Unit>
{
    /// <summary>
    /// Instances are created only through Success, Failure or the implicit conversion from
    /// Exception.
    /// </summary>
    protected internal Result(ResultState state, Exception? exception)
        : base(state, Unit.Value, exception)
    { }

    public Result<B> Map<B>(Func<B> mapper)
    {
        // On failure the mapper is not called, and the existing exception carries over.
        return IsSuccess ? new Result<B>(ResultState.Success, mapper(), null) : new Result<B>(ResultState.Faulted, default, Exception!);
    }

    public async Task<Result<B>> Map<B>(Func<Task<B>> mapper)
    {
        return IsSuccess ? Result<B>.Success(await mapper()) : Result<B>.Failure(Exception!);
    }

    /// <summary>
    /// Runs a function only if this result is success. This method also wraps the function
    /// in a try catch. This enables the entire result chain to possibly fail. Failure if an exception was caught.
    /// </summary>
    public Result<B> TryCatch<B>(Func<B> func)
    {
        try
        {
            // A failed result is converted to Result<B> and keeps its exception. An exception
            // thrown by func becomes a failure instead of propagating.
            return IsSuccess ? func() : this;
        }
        catch (Exception e)
        {
            return e;
        }
    }

    /// <summary>
    /// Runs a function only if this result is success. This method also wraps the function
    /// in a try catch. This enables the entire result chain to possibly fail. Failure if an exception was caught.
    /// </summary>
    public async Task<Result<B>> TryCatch<B>(Func<Task<B>> func)
    {
        try
        {
            // The exception held by this failed result is what carries over; this is not a catch.
            return IsSuccess ? await func() : Exception!;
        }
        catch (Exception e)
        {
            return e;
        }
    }

    /// <summary>
    /// The reverse of FailIf: the result fails with ex when func returns false.
    /// </summary>
    public Result When(Func<bool> func, Exception ex)
    {
        if (!IsSuccess)
        {
            return this;
        }

        return func() ? this : ex;
    }

    /// <summary>
    /// If this result is in success state, run the action function. Does not alter the result state.
    /// </summary>
    public Result Maybe(Action action)
    {
        if (IsSuccess)
        {
            action();
        }

        return this;
    }

    public Result FailIf(Func<bool> func, Exception ex)
    {
        if (!IsSuccess)
        {
            return this;
        }

        // func is evaluated only when the result is successful.
        return func() ? ex : this;
    }

    public async Task<Result> FailIf(Func<Task<bool>> func, Exception ex)
    {
        return IsSuccess ? (await func() ? ex : this) : this;
    }

    public Result FailIf(Func<bool> func, Func<Exception> exceptionGetter)
    {
        if (!IsSuccess)
        {
            return this;
        }

        // The exception is created lazily, only when the failure actually happens.
        return func() ? exceptionGetter() : this;
    }

    public async Task<Result> FailIf(Func<Task<bool>> func, Func<Exception> exceptionGetter)
    {
        return IsSuccess ? (await func() ? exceptionGetter() : this) : this;
    }

    public static Result Success()
    {
        return new Result(ResultState.Success, null);
    }

    public static Result Failure(Exception exception)
    {
        return new Result(ResultState.Faulted, exception);
    }

    /// <summary>
    /// This conversion lets methods return an Exception directly as a failed Result.
    /// </summary>
    public static implicit operator Result(Exception exception)
    {
        return Result.Failure(exception);
    }
}
