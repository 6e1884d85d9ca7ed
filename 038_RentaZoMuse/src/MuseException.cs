/*
 * Exception type for Muse errors whose integer Code survives binary serialization, because
 * GetObjectData saves it and the protected constructor reads it back.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Muse
{
    /// <summary>
    /// rentaZo Muse's exception class. The message may contain technical information.
    /// </summary>
    [Serializable]
    public class MuseException : ApplicationException
    {
        public readonly int Code;

        /// <summary>
        /// Minus one marks an exception created without a code.
        /// </summary>
        public MuseException(string message) : base(message) { Code = -1; }
        public MuseException(string message, int code) : base(message) { Code = code; }

		protected MuseException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The key must match the one GetObjectData adds.
			Code = info.GetInt32("Code");
		}
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Code", this.Code);
			base.GetObjectData(info, context);
		}
	}
}
