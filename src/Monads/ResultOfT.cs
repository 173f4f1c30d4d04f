/*
 * A typed result with factories and implicit conversions from a value, an exception or an untyped
 * Result, so a method can return any of them directly.
 */
using Mivolin.Application.Common.Enums;

namespace Mivolin.Application.Common.Monads;

public record Result<T> : BaseResult<T>
{
    protected internal Result(ResultState state, T? value, Exception? exception)
        : base(state, value, exception)
    { }

    public static Result<T> Success(T value)
    {
        return new Result<T>(ResultState.Success, value, null);
    }

    public static Result<T> Failure(Exception exception)
    {
        // A failure's Value is default, for example 0 for Result<int>.
        return new Result<T>(ResultState.Faulted, default, exception);
    }

    public static implicit operator Result<T>(T value)
    {
        return Success(value);
    }

    public static implicit operator Result<T>(Exception exception)
    {
        return Failure(exception);
    }

    /// <summary>
    /// A failed Result carries its exception over to the typed result.
    /// </summary>
    public static implicit operator Result<T>(Result result)
    {
        // Any value is dropped, so an untyped success becomes a typed success with a default
        // Value.
        return new Result<T>(result.State, default, result.Exception);
    }
}
