namespace RentaZo.Controls.TransPDF.Client
{
    #region - Using -

    using System;
    using System.Runtime.Serialization;

    #endregion

    /// <summary>
    /// Thrown by TransPDFClient when a file upload is refused with 402 Payment Required. Other
    /// HTTP failures reach the caller as HttpRequestException.
    /// </summary>
    [Serializable]
    public class TransPDFQuotaExceededException : Exception
    {
        #region - Constructors -

        public TransPDFQuotaExceededException()
        {
        }

        public TransPDFQuotaExceededException(string message)
            : base(message)
        {
        }

        public TransPDFQuotaExceededException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, so the exception can cross serialization boundaries.
        /// </summary>
        protected TransPDFQuotaExceededException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
