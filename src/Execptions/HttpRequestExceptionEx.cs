/*
 * Extends HttpRequestException with the HTTP status code of the failed call; the two shorter
 * constructors chain to the full one, passing null for the message or inner exception.
 */
using System;
using System.Net;
using System.Net.Http;

namespace GarbeRo.Execptions
{
    public class HttpRequestExceptionEx : HttpRequestException
    {
        public HttpStatusCode HttpCode { get; }

        public HttpRequestExceptionEx(HttpStatusCode code)
            : this(code, null, null)
        {
        }

        public HttpRequestExceptionEx(HttpStatusCode code, string message)
            : this(code, message, null)
        {
        }

        public HttpRequestExceptionEx(HttpStatusCode code, string message, Exception inner)
            : base(message, inner)
        {
            // The code is set only here, so it cannot change after construction.
            this.HttpCode = code;
        }
    }
}
