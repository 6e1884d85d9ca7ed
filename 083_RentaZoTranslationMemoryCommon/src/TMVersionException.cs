/*
 * Defines the TMException subtype for a stored TM version this software cannot use. It adds a
 * Legacy flag, set by both public constructors, alongside the base Code, which defaults to -1 when
 * no code is passed.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.TranslationMemory.Common
{
    [Serializable]
    public class TMVersionException : TMException
    {
        public readonly bool Legacy;

        public TMVersionException(string message, bool legacy)
            : base(message)
        {
            Legacy = legacy;
        }

        public TMVersionException(string message, bool legacy, int code)
            : base(message, code)
        {
            Legacy = legacy;
        }

        #region TMException Members

        protected TMVersionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
