/*
 * An exception family for the engine wrapper. TMException carries an integer Code, which is -1
 * when only a message is given. Four subclasses share that code and add no state except
 * TMVersionException, which also records a Legacy flag. Each type has a protected serialization
 * constructor that passes straight to its base. A small holder pairs a numeric score with an
 * expression string.
 */
using System;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace RentaZo.TMEngineWrapper
{
	#region Exceptions

	[Serializable]
	public class TMException: ApplicationException
	{
		/// <summary>
		/// Public and writable. It is set only by the constructors in this class, and a caller
		/// passes one of the constants below or its own number.
		/// </summary>
		public int Code;

		// The codes 169's TMImporterFromZip tells apart when an entry's custom field or value is refused (distinct from
		// -1, a failure without a code).
		public const int ERROR_UNDEFINED_BAD_CUSTOM_PROP_VALUE = 1;
		public const int ERROR_UNDEFINED_CUSTOM_PROP_OR_VALUE = 2;
		public const int ERROR_QTMIMPORT_BADCUSTOMPROP = 3;

		protected TMException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public TMException(string message, int code) : base(message)
		{
			Code = code;
		}

		public TMException(string message) : base(message)
		{
			Code = -1;
		}
	}

	/// <summary>
	/// The subclasses differ only by type, so callers can catch one case by type while still
	/// reading Code from the base.
	/// </summary>
	[Serializable]
	public class TMExclusionException: TMException
	{
		protected TMExclusionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public TMExclusionException(string message, int code) : base(message, code)
		{
		}

		public TMExclusionException(string message) : base(message)
		{
		}
	}

	[Serializable]
	public class TMCorruptIndexException: TMException
	{
		protected TMCorruptIndexException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public TMCorruptIndexException(string message, int code) : base(message, code)
		{
		}

		public TMCorruptIndexException(string message) : base(message)
		{
		}
	}

	[Serializable]
	public class TMReadOnlyException: TMException
	{
		protected TMReadOnlyException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public TMReadOnlyException(string message, int code) : base(message, code)
		{
		}

		public TMReadOnlyException(string message) : base(message)
		{
		}
	}


	[Serializable]
	public class TMVersionException: TMException
	{
		/// <summary>
		/// Set only from the constructor argument.
		/// </summary>
		public bool Legacy;

		protected TMVersionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// U1 makes interop marshaling treat the flag as a one-byte boolean.
		/// </summary>
		public TMVersionException(string message, [MarshalAs(UnmanagedType.U1)] bool legacy, int code) : base(message, code)
		{
			Legacy = legacy;
		}

		public TMVersionException(string message, [MarshalAs(UnmanagedType.U1)] bool legacy) : base(message)
		{
			Legacy = legacy;
		}
	}
	#endregion


	/// <summary>
	/// Just two public fields. Nothing here checks or limits Score or Expression.
	/// </summary>
	public class ConcTransResultItem 
	{
		public double Score;
		public string Expression;
	}
}
