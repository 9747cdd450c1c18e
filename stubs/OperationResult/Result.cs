// Stand-in for the OperationResult package, which no registry here serves: only the members the app calls.
namespace OperationResult
{
    /// <summary>
    /// The outcome of a call that returns a value: either the value, or an error.
    /// </summary>
    public readonly struct Result<T>
    {
        public Result(T value, bool isError)
        {
            Value = value;
            IsError = isError;
        }

        public T Value { get; }

        public bool IsError { get; }

        public bool IsSuccess => !IsError;

        public static implicit operator bool(Result<T> result) => result.IsSuccess;

        public static implicit operator Result<T>(ErrorResult error) => new Result<T>(default, true);
    }

    /// <summary>
    /// The outcome of a call that returns no value.
    /// </summary>
    public readonly struct Status
    {
        public Status(bool isError)
        {
            IsError = isError;
        }

        public bool IsError { get; }

        public bool IsSuccess => !IsError;

        public static implicit operator bool(Status status) => status.IsSuccess;

        public static implicit operator Status(ErrorResult error) => new Status(true);
    }

    /// <summary>
    /// An error not yet bound to a result type; it converts to Status and to any Result&lt;T&gt;.
    /// </summary>
    public readonly struct ErrorResult
    {
    }

    public static class Helpers
    {
        public static Status Ok() => new Status(false);

        public static Result<T> Ok<T>(T value) => new Result<T>(value, false);

        public static ErrorResult Error() => new ErrorResult();
    }
}
