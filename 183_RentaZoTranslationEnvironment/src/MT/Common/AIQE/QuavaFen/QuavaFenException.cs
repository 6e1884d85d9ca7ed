using System;
using System.Net;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.QuavaFen
{
    /// <summary>
    /// Carries the HTTP status of a failed QuavaFen quality-estimation request.
    /// </summary>
    [Serializable]
    public class QuavaFenException : Exception
    {
        public HttpStatusCode StatusCode { get; }

        public QuavaFenException(HttpStatusCode statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }
    }
}
