/*
 * Defines the TMException subtype for modifying a TM opened read-only. It adds no fields, and each
 * constructor forwards to the base, which carries Code through serialization.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.TranslationMemory.Common
{
    [Serializable]
    public class TMReadOnlyException : TMException
    {
        public TMReadOnlyException(string message) : base(message)
        {
        }

        public TMReadOnlyException(string message, int code) : base(message, code)
        {
        }

        #region TMException Members

        protected TMReadOnlyException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
