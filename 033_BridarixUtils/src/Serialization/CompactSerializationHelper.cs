using System;

namespace Bridarix.Utils.Serialization
{
	/// <summary>
	/// Keeps the flags of one object's compact form and its skip region (the trailing part a
	/// reader that knows fewer fields jumps over). The flags are one compact number in front of
	/// the object's data: bit 0 tells that a skip region follows, bits 1-27 are flags 1-27, bit 28
	/// tells that extended flags (28 and up) are saved, as a compact number of their own, where
	/// SaveExtendedFlags is called. The constructor with the buffer alone reads the flags; the
	/// others are for saving, where SaveFlags writes them.
	/// </summary>
	public class CompactSerializationHelper
	{
		/// <summary>
		/// Flag numbers some callers share.
		/// </summary>
		public static class Flags
		{
			public const int LQACountInfoPerDocument_Failed = 1;
			public const int LQACountInfoPerDocument_DocumentGuid = 2;
			public const int LQACountInfoPerDocument_TargetLanguage = 3;
		}

		private const int skipRegionBit = 1;
		private const int extendedFlagsBit = 1 << 28;
		private const int firstExtendedFlag = 28;

		private readonly ByteBuffer buf;
		private int flags;
		private int extendedFlags;
		// The number the next WriteFlag_* or ReadFlag call uses.
		private int nextFlag = 1;
		private int skipRegionStart;
		private int skipRegionEnd;

		/// <summary>
		/// For loading: reads the flags.
		/// </summary>
		public CompactSerializationHelper(ByteBuffer buf)
		{
			this.buf = buf;
			flags = buf.ReadCompactNumber();
		}

		/// <summary>
		/// For saving: createSkipBytesFlag when the object will write a skip region,
		/// useExtendedFlags when it will call SaveExtendedFlags. Some callers name the skip region
		/// isExtensible, saveByteCount or willSaveStructureSize (its byte count is saved). useStringIndex and useShortSizedArrays ask for encodings ByteBuffer
		/// does not have (its strings and arrays have one form); the callers pass false. isClipboardData
		/// likewise: ByteBuffer has one form for clipboard copies and archives; the callers pass false.
		/// </summary>
		public CompactSerializationHelper(ByteBuffer buf, bool createSkipBytesFlag, bool useExtendedFlags)
		{
			this.buf = buf;
			if (createSkipBytesFlag) flags |= skipRegionBit;
			if (useExtendedFlags) flags |= extendedFlagsBit;
		}

		public CompactSerializationHelper(ByteBuffer buf, bool isExtensible = false, bool saveByteCount = false, bool willSaveStructureSize = false,
			bool useStringIndex = false, bool useShortSizedArrays = false, bool isClipboardData = false)
			: this(buf, isExtensible || saveByteCount || willSaveStructureSize, false)
		{
		}

		// 032's TBServerInfos: a collection that saves a skip region.
		public CompactSerializationHelper(ByteBuffer buf, bool isCollection)
			: this(buf, isCollection, false)
		{
		}

		private static int bitOf(int flag)
		{
			if (flag < 1 || flag >= firstExtendedFlag)
			{
				throw new ArgumentOutOfRangeException("flag");
			}
			return 1 << flag;
		}

		public void SetFlag(int flag)
		{
			flags |= bitOf(flag);
		}

		public bool IsFlagSet(int flag)
		{
			return (flags & bitOf(flag)) != 0;
		}

		public void SetFlag_Bool(bool value, int flag)
		{
			if (value) SetFlag(flag);
		}

		public void SetFlag_StringIsNotNullOrEmpty(string str, int flag)
		{
			SetFlag_Bool(!string.IsNullOrEmpty(str), flag);
		}

		public void SetFlag_ObjectIsNotNull(object o, int flag)
		{
			SetFlag_Bool(o != null, flag);
		}

		public void SaveFlags()
		{
			buf.WriteCompactNumber(flags);
		}

		/// <summary>
		/// Sets the next flag in turn when value is true; ReadFlag reads them in the same turn.
		/// </summary>
		public void WriteFlag_Bool(bool value)
		{
			SetFlag_Bool(value, nextFlag++);
		}

		/// <summary>
		/// The flag is set when the object is there (not null), as ReadFlag expects.
		/// </summary>
		public void WriteFlag_ObjectIsNull(object o)
		{
			WriteFlag_Bool(o != null);
		}

		/// <summary>
		/// The flag is set when the string has text, which is then written with
		/// ByteBuffer.WriteString_IfNotNullOrEmpty.
		/// </summary>
		public void WriteFlag_StringIsNullOrEmpty(string str)
		{
			WriteFlag_Bool(!string.IsNullOrEmpty(str));
		}

		public bool ReadFlag()
		{
			return IsFlagSet(nextFlag++);
		}

		public string ReadFlag_StringOrEmpty()
		{
			return ReadFlag() ? buf.ReadString() : string.Empty;
		}

		public string ReadStringOrEmpty_IfFlagSet(int flag)
		{
			return IsFlagSet(flag) ? buf.ReadString() : string.Empty;
		}

		/// <summary>
		/// An object written with ByteBuffer.WriteBinary when the flag is set, else null.
		/// </summary>
		public T ReadObjectOrNull_IfFlagSet<T>(int flag) where T : class
		{
			return IsFlagSet(flag) ? buf.ReadBinary<T>() : null;
		}

		public void SetExtendedFlag(int flag)
		{
			extendedFlags |= 1 << (flag - firstExtendedFlag);
		}

		public bool IsExtendedFlagSet(int flag)
		{
			return (extendedFlags & (1 << (flag - firstExtendedFlag))) != 0;
		}

		public bool HasExtendedFlags()
		{
			return (flags & extendedFlagsBit) != 0;
		}

		public void SaveExtendedFlags()
		{
			if (!HasExtendedFlags())
			{
				throw new InvalidOperationException("The helper was not made to save extended flags.");
			}
			buf.WriteCompactNumber(extendedFlags);
		}

		public void ReadExtendedFlags()
		{
			extendedFlags = buf.ReadCompactNumber();
		}

		public void StartSkipBytesRegion()
		{
			if ((flags & skipRegionBit) == 0)
			{
				throw new InvalidOperationException("The helper was not made to save a skip region.");
			}
			skipRegionStart = buf.StartSkipBytesRegion();
		}

		public void EndSkipBytesRegion()
		{
			buf.EndSkipBytesRegion(skipRegionStart);
		}

		/// <summary>
		/// True when a skip region follows; then its length is read, and the region's data comes
		/// next.
		/// </summary>
		public bool GetSkipBytes()
		{
			if ((flags & skipRegionBit) == 0)
			{
				return false;
			}
			skipRegionEnd = buf.GetSkipRegionEndPosition();
			return true;
		}

		public bool HasMoreBeforeEndOfSkipBytes()
		{
			return buf.Position < skipRegionEnd;
		}

		public void SkipToEndOfSkipRegion()
		{
			buf.SkipToEndOfSkipRegion(skipRegionEnd);
		}

		public void GetSkipBytes_SkipToEndOfSkipRegion()
		{
			if (GetSkipBytes()) SkipToEndOfSkipRegion();
		}
	}
}
