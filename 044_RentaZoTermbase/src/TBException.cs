using System;
using System.Runtime.Serialization;

namespace RentaZo.Termbase
{
    /// <summary>
    /// This exception is thrown when there is a termbase error.
    /// </summary>
    [Serializable]
    public class TBException: RentaZo.TBEngineWrapper.TBException
    {
        /// <summary>
        /// Creates a new TBException instance
        /// </summary>
        /// <param name="message">Error message</param>
        public TBException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor used for serialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected TBException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// A TBException instance for when the id of an entry has been changed
        /// </summary>
        public static TBException IDChanged
        {
            // Each read builds a new instance, so every throw gets its own stack trace, and two
            // such exceptions are never reference-equal.
            get { return new TBException("ID has been changed"); }
        }

        /// <summary>
        /// A TBException instance for when an invalid entry id was passed to a function
        /// </summary>
        public static TBException InvalidID
        {
            // Uses the shared invalidId field rather than a literal so that IsInvalidId keeps
            // recognising this exception.
            get { return new TBException(invalidId); }
        }

        /// <summary>
        /// A TBException instance for when an operation is not valid in direct edit mode
        /// </summary>
        public static TBException NotInDirectEditMode
        {
            get { return new TBException("This function should be called only from direct edit"); }
        }

        /// <summary>
        /// A TBException instance for when an operation is not valid in offline edit mode
        /// </summary>
        public static TBException NotInOfflineEditMode
        {
            get { return new TBException("This function should be called only when offline editing"); }
        }

        /// <summary>
        /// A constant that denotes an invalid entry id exception error message.
        /// </summary>
        private static readonly string invalidId = "Invalid ID";

        /// <summary>
        /// Gets whether this exception is an invalid ID one.
        /// </summary>
        public bool IsInvalidId
        {
            // Compares message text with ordinal string equality, so any TBException whose message
            // is exactly "Invalid ID" counts, including ones made with the public constructor.
            get { return Message == invalidId; }
        }
    }
}
