using System;
using System.Net;

#nullable disable
namespace RentaZo.DeepLV2MT.ApiClient;

/// <summary>
/// A call's outcome: its value, or the HTTP status the service refused it with, or the exception that stopped it.
/// </summary>
public class ApiResult<T>
{
    public bool IsSuccess { get; private set; }
    public T Value { get; private set; }
    public HttpStatusCode? ErrorCode { get; private set; }
    public Exception Exception { get; private set; }

    public static ApiResult<T> CreateSuccess(T value) => new ApiResult<T> { IsSuccess = true, Value = value };

    public static ApiResult<T> CreateError(HttpStatusCode errorCode) => new ApiResult<T> { ErrorCode = errorCode };

    public static ApiResult<T> CreateError(Exception exception) => new ApiResult<T> { Exception = exception };
}
