/*
 * Defines the TMException subtype for a corrupt index. It adds no state, so each constructor
 * passes straight to the base, whose serialization constructor restores Code.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.TranslationMemory.Common
{
    [Serializable]
    public class TMCorruptIndexException : TMException
    {
        public TMCorruptIndexException(string message) : base(message)
        {
        }

        public TMCorruptIndexException(string message, int code) : base(message, code)
        {
        }
        #region TMException Members

        protected TMCorruptIndexException(SerializationInfo info, StreamingContext context) 
            : base(info, context)
        {
        }

        #endregion
    }
}
