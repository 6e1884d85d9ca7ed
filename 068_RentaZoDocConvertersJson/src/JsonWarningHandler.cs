using RentaZo.Common;
using System.Text;

namespace RentaZo.DocConverters.Json
{
    /// <summary>
    /// Class whose purpose is to provide the exception message with more info.
    /// </summary>
    /// <remarks>
    /// An example is a situation where the decoding failed. We would like to provide details about the
    /// position in the source where the problem happened.
    /// </remarks>
    public class JsonWarningHandler
    {
        /// <summary>
        /// The environment object which can be used to display pop-up messages.
        /// </summary>
        private IProgressContext progressListener;

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonWarningHandler"/> class.
        /// </summary>
        /// <param name="progressListener">Progress listener.</param>
        public JsonWarningHandler(IProgressContext progressListener)
        {
            this.progressListener = progressListener;
        }

        /// <summary>
        /// Gets an exception text with further details.
        /// </summary>
        /// <param name="exceptionId">Text of the warning.</param>
        /// <param name="reader">Error source stream.</param>
        /// <returns>Warning message combined with a source excerpt.</returns>
        public string GetExceptionText(string exceptionId, JsonStreamReader reader = null)
        {
            // If a failure occurs before any character has been read, an encoding warning is
            // logged, because the failure likely came from decoding and not from the JSON itself.
            // This step only runs when a progress listener is present.
            if (reader != null && !reader.FirstCharacterPassed && progressListener != null)
            {
                this.progressListener.LogWarningLocalized(ExceptionMessageSources.Job, "JSONConverter.EncodingWarningAtImport");
            }

            StringBuilder sb = new StringBuilder();
            // Up to 100 characters after the failure point are taken from the reader and used as
            // the excerpt. This consumes the stream, so the reader cannot be used for parsing
            // afterwards.
            int charsToRead = 100;
            while (reader != null && !reader.EndOfStream && charsToRead-- > 0)
            {
                sb.Append((char)reader.Read());
            }

            // The resource string for the given id is expected to have a {0} placeholder where the
            // excerpt goes.
            return string.Format(RentaZoResourceManager.Instance.GetString(exceptionId), sb.ToString());
        }
    }
}
