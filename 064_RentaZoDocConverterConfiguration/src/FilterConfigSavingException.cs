using System;
using System.Runtime.Serialization;

namespace RentaZo.DocConverterConfiguration
{
    /// <summary>
    /// Indicates an error while saving configuration to the repository.
    /// Both the messagebox caption and the messagebox text can be specified.
    /// </summary>
    [Serializable()]
    public class FilterConfigSavingException : Exception
    {
        public string MessageCaption
        {
            get;
            set;
        }

        public FilterConfigSavingException()
        {
            // Caption defaults to an empty string rather than null, so callers can show it without
            // a null check.
            MessageCaption = "";
        }

        public FilterConfigSavingException(string message) : base(message)
        {
            MessageCaption = "";
        }

        public FilterConfigSavingException(string message, string caption) : base(message)
        {
            MessageCaption = caption;
        }

        /// <summary>
        /// Needed so the exception can be rebuilt when deserialized; MessageCaption is not restored
        /// here.
        /// </summary>
        protected FilterConfigSavingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
