using System;
using System.Runtime.Serialization;

namespace RentaZo.TBEngineWrapper
{
	/// <summary>
	/// General exception for the termbase engine.
	/// </summary>
	[Serializable]
	public class TBException : ApplicationException
	{
		public int ExceptionCode;

		/// <summary>
		/// Protected constructor needed for [Serializable] exceptions, so the runtime formatter can
		/// rebuild the object. Each subclass chains its own to this one.
		/// </summary>
		protected TBException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public TBException(string message) : base(message)
		{
			// -1 is the only code this class assigns by itself; every other value comes from the
			// caller.
			this.ExceptionCode = -1;
		}

		/// <summary>
		/// The code is stored as given with no range check, so zero and negative values pass
		/// through unchanged.
		/// </summary>
		public TBException(string message, int code) : base(message)
		{
			this.ExceptionCode = code;
		}
	}

	/// <summary>
	/// Exception class for the termbase engine to indicate an exclusion.
	/// </summary>
	[Serializable]
	public class TBExclusionException : TBException
	{
		protected TBExclusionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// The subclasses have no message-only constructor, so every specific error must carry an
		/// explicit code.
		/// </summary>
		public TBExclusionException(string message, int code) : base(message, code)
		{
		}
	}

	/// <summary>
	/// Exception class for the termbase engine to indicate that the index is corrupt.
	/// </summary>
	[Serializable]
	public class TBCorruptIndexException : TBException
	{
		protected TBCorruptIndexException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public TBCorruptIndexException(string message, int code) : base(message, code)
		{
		}
	}

	/// <summary>
	/// Exception class for the termbase engine to indicate that the termbase is read only.
	/// </summary>
	[Serializable]
	public class TBReadOnlyException : TBException
	{
		protected TBReadOnlyException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public TBReadOnlyException(string message, int code) : base(message, code)
		{
		}
	}

	/// <summary>
	/// Exception class for the termbase engine to indicate an access conflict.
	/// </summary>
	[Serializable]
	public class TBConcurrencyException : TBException
	{
		protected TBConcurrencyException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public TBConcurrencyException(string message, int code) : base(message, code)
		{
		}
	}

	/// <summary>
	/// Exception class for the termbase engine to indicate an exception when accessing metadata.
	/// </summary>
	[Serializable]
	public class TBMetaException : TBException
	{
		protected TBMetaException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public TBMetaException(string message, int code) : base(message, code)
		{
		}
	}

	/// <summary>
	/// Exception class for the termbase engine to indicate a version mismatch.
	/// </summary>
	[Serializable]
	public class TBVersionException : TBException
	{
		public bool Legacy;

		protected TBVersionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Legacy comes only from this argument; callers read it to tell a legacy file apart from
		/// other version mismatches.
		/// </summary>
		public TBVersionException(string message, int code, bool legacy) : base(message, code)
		{
			this.Legacy = legacy;
		}
	}

	/// <summary>
	/// Exception class for the termbase engine to indicate a formatting exception.
	/// </summary>
	[Serializable]
	public class TBFormatException : TBException
	{
		protected TBFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public TBFormatException(string message, int code) : base(message, code)
		{
		}
	}
}
