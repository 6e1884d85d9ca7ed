/*
 * Defines the TMException subtype for operations the connection's held locks do not allow. It adds
 * no fields, and every constructor forwards to the base, which keeps Code across serialization.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.TranslationMemory.Common
{
    [Serializable]
    public class TMExclusionException : TMException
    {
        public TMExclusionException(string message) : base(message)
        {
        }
        public TMExclusionException(string message, int code) : base(message, code)
        {
        }
        #region TMException Members

        protected TMExclusionException(SerializationInfo info, StreamingContext context) 
            : base(info, context)
        {
        }

        #endregion
    }
}
