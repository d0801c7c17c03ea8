using System;

namespace ClickSnap.Shared.Api.Exceptions
{
    /// <summary>
    /// An error the API answered with: its code, and its description as the message.
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException(ApiErrorCodes code, string description) : base(description)
        {
            Code = code;
        }

        public ApiErrorCodes Code { get; }
    }
}
