using System;
using System.Runtime.Serialization;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// A general exception class that is thrown when a TM-related error
    /// occurs.
    /// </summary>
    /// <remarks>
    /// TMException is a general, base exception type. It is never the
    /// exact type of the thrown exception. It always has one of its
    /// descendants as an accurate description of what happened:
    /// <list type="bullet">
    /// <item><description>
    /// <see cref="TMReadOnlyException"/>: A modification was attempted for
    /// a TM that is opened read-only.
    /// </description></item>
    /// <item><description>
    /// <see cref="TMVersionException"/>: The TM's stored version is not
    /// compatible with this software.
    /// </description></item>
    /// <item><description>
    /// <see cref="TMExclusionException"/>: The required operation cannot be
    /// safely executed with the lines held by this connection.
    /// </description></item>
    /// </list>
    /// </remarks>
    [Serializable]
    public class TMException : ApplicationException
    {
        /// <summary>
        /// -1 means no specific code was given.
        /// </summary>
        public readonly int Code;

        public TMException(string message)
            : base(message)
        {
            Code = -1;
        }

        public TMException(string message, int code)
            : base(message)
        {
            Code = code;
        }

        /// <summary>
        /// Reads back the "Code" value written by GetObjectData; both sides must use the same key.
        /// </summary>
        protected TMException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Code = info.GetInt32("Code");
        }

        /// <summary>
        /// Code is added before the base data so that derived exceptions keep it across
        /// serialization.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Code", Code);
            base.GetObjectData(info, context);
        }
    }
}
