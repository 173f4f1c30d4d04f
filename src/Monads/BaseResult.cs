using Mivolin.Application.Common.Enums;

namespace Mivolin.Application.Common.Monads;

/// <summary>
/// Holds the state of a result with its value and, on failure, its exception.
/// </summary>
public abstract record BaseResult<T>
{
    protected BaseResult(ResultState state, T? value, Exception? exception)
    {
        State = state;
        Value = value;
        Exception = exception;
    }

    public ResultState State { get; }

    public T? Value { get; }

    public Exception? Exception { get; }

    public bool IsSuccess => State == ResultState.Success;
}
