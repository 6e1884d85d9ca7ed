using System;
using RentaZo.TranslationMemory.Common;
using System.Runtime.Serialization;

namespace RentaZo.TranslationMemory
{
    /// <summary>
    /// Exception class that is used when an error occured in application level
    /// </summary>
    [Serializable]
    public class TMApplicationException : TMException
    {
        /// <summary>
        /// Creates an instance of the class
        /// </summary>
        /// <param name="message"></param>
        public TMApplicationException(string message) : base(message)
        {
        }

        /// <summary>
        /// Generates a serialized exception
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected TMApplicationException(SerializationInfo info, StreamingContext context) : base (info, context)
        {
        }

        /// <summary>
        /// Should be called when a direct edit specific call was attempted but direct edit is not running.
        /// </summary>
        public static TMApplicationException NotInDirectEditMode
        {
            // A new instance is created on every access, so each throw has its own stack trace.
            get{ return new TMApplicationException("This function should be called only from direct edit"); }
        }

        /// <summary>
        /// Should be called when an offline edit specific call was attempted but the application is running in online edit mode.
        /// </summary>
        public static TMApplicationException NotInOfflineEditMode
        {
            // Returns a fresh instance each time, like NotInDirectEditMode.
            get { return new TMApplicationException("This function should be called only when offline editing"); }
        }

    }
}
