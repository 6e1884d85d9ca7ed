using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Bridarix.Utils.Serialization
{
	/// <summary>
	/// The newer members of the compact serializer (the rest is 105's ByteBuffer.cs): compact
	/// numbers, n-byte numbers, arrays and dictionaries saved through the buffer itself. Counts of
	/// arrays and dictionaries are compact numbers; with itemsCanBeNull each item is preceded by a
	/// byte (0: null, 1: the item follows), as in the static array methods.
	/// </summary>
	public partial class ByteBuffer
	{
		/// <summary>
		/// 2^29: three bytes of 7 value bits with a continue bit, then a fourth byte of 8 bits.
		/// </summary>
		private const int compactNumberLimit = 1 << (7 + 7 + 7 + 8);

		/// <summary>
		/// Reads the whole array (used as given, not copied); null gives a null buffer.
		/// </summary>
		public ByteBuffer(byte[] externalbuf)
			: this(externalbuf, externalbuf == null ? 0 : externalbuf.Length)
		{
		}

		public static bool IsCompactNumber(int i)
		{
			return i >= 0 && i < compactNumberLimit;
		}

		/// <summary>
		/// Little-endian, 7 bits a byte with the high bit set while more bytes follow; the fourth
		/// byte carries 8 bits. Example: 300 gives 0xAC, 0x02.
		/// </summary>
		public void WriteCompactNumber(int i)
		{
			if (!IsCompactNumber(i))
			{
				throw new Exception("Out of the range of 4 byte variable length serialisation.");
			}
			for (int n = 0; i > 127 && n < 3; n++)
			{
				write((byte)((i & 127) | 128));
				i >>= 7;
			}
			write((byte)i);
		}

		public int ReadCompactNumber()
		{
			int result = 0;
			for (int n = 0; ; n++)
			{
				int b = read();
				if ((b & 128) == 0 || n == 3)
				{
					return result + (b << (n * 7));
				}
				result += (b & 127) << (n * 7);
			}
		}

		/// <summary>
		/// The value in byteCount bytes, low byte first.
		/// </summary>
		public void WriteNByteUint(int byteCount, uint value)
		{
			if (byteCount < 4 && value >> (byteCount * 8) != 0)
			{
				throw new Exception("Out of the range of " + byteCount + " byte serialisation.");
			}
			for (int n = 0; n < byteCount; n++)
			{
				write((byte)(value >> (n * 8)));
			}
		}

		public uint ReadNByteUint(int byteCount)
		{
			uint value = 0;
			for (int n = 0; n < byteCount; n++)
			{
				value |= (uint)read() << (n * 8);
			}
			return value;
		}

		public void WriteLong(long l)
		{
			Write8ByteUint((ulong)l);
		}

		public long ReadLong()
		{
			return (long)Read8ByteUint();
		}

		/// <summary>
		/// Machine byte order through BitConverter, as WriteFloat.
		/// </summary>
		public void WriteDouble(double d)
		{
			write(BitConverter.GetBytes(d));
		}

		public double ReadDouble()
		{
			return BitConverter.ToDouble(read(8), 0);
		}

		/// <summary>
		/// Writes nothing for a null or empty string; the reader checks a flag for it.
		/// </summary>
		public void WriteString_IfNotNullOrEmpty(string str)
		{
			if (!string.IsNullOrEmpty(str))
			{
				WriteString(str);
			}
		}

		public void Write(byte[] data, int offset, int count)
		{
			byte[] part = new byte[count];
			Array.Copy(data, offset, part, 0, count);
			Write(part);
		}

		public void SkipBytes(int count)
		{
			read(count);
		}

		/// <summary>
		/// An object by the BinaryFormatter, after its length in 4 bytes.
		/// </summary>
		public void WriteBinary(object o)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				new BinaryFormatter().Serialize(ms, o);
				WriteInt((int)ms.Length);
				Write(ms.ToArray());
			}
		}

		public T ReadBinary<T>()
		{
			using (MemoryStream ms = new MemoryStream(read(ReadInt())))
			{
				return (T)new BinaryFormatter().Deserialize(ms);
			}
		}

		/// <summary>
		/// An object by protobuf-net, after its length in 4 bytes.
		/// </summary>
		public void WriteProtobuf<T>(T o)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				ProtoBuf.Serializer.Serialize(ms, o);
				WriteInt((int)ms.Length);
				Write(ms.ToArray());
			}
		}

		public T ReadProtobuf<T>()
		{
			using (MemoryStream ms = new MemoryStream(read(ReadInt())))
			{
				return ProtoBuf.Serializer.Deserialize<T>(ms);
			}
		}

		/// <summary>
		/// Reads length bytes of the stream into the buffer at the current position; they are the
		/// buffer's valid data.
		/// </summary>
		public void CopyDataFromZipEntryIntoBuffer(Stream source, int length)
		{
			byte[] data = new byte[length];
			int done = 0;
			while (done < length)
			{
				int n = source.Read(data, done, length - done);
				if (n <= 0)
				{
					throw new EndOfStreamException("The stream ended before " + length + " bytes were read.");
				}
				done += n;
			}
			Write(data);
			validDataLen = current;
		}

		/// <summary>
		/// Saves the items (only those itemFilter lets through, when given) with saveAction, or by
		/// their own type when it is null (ICompactSerializable, string, Guid, int, uint, byte,
		/// long). With skipBytes each item sits in a skip region.
		/// </summary>
		public void CompactSaveArray<T>(IEnumerable<T> items, bool itemsCanBeNull = false, Action<T, ByteBuffer> saveAction = null,
			bool skipBytes = false, Func<T, bool> itemFilter = null)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}
			IList<T> list = itemFilter == null ? items as IList<T> ?? items.ToList() : items.Where(itemFilter).ToList();
			WriteCompactNumber(list.Count);
			foreach (T item in list)
			{
				if (itemsCanBeNull)
				{
					WriteByte(item == null ? (byte)0 : (byte)1);
					if (item == null)
					{
						continue;
					}
				}
				else if (item == null)
				{
					throw new Exception("Items can not be null in the items array");
				}
				int skipRegion = skipBytes ? StartSkipBytesRegion() : 0;
				(saveAction ?? saveItem)(item, this);
				if (skipBytes)
				{
					EndSkipBytesRegion(skipRegion);
				}
			}
		}

		private static void saveItem<T>(T item, ByteBuffer b)
		{
			object o = item;
			if (o is ICompactSerializable) ((ICompactSerializable)o).CompactSave(b);
			else if (o is string) b.WriteString((string)o);
			else if (o is Guid) b.WriteGUID((Guid)o);
			else if (o is int) b.WriteInt((int)o);
			else if (o is uint) b.WriteUint((uint)o);
			else if (o is byte) b.WriteByte((byte)o);
			else if (o is long) b.WriteLong((long)o);
			else throw new NotSupportedException("CompactSaveArray can not save " + typeof(T) + " without a save action.");
		}

		/// <summary>
		/// Reads an array saved by CompactSaveArray; creatorFunc reads one item.
		/// </summary>
		public T[] CreateAndCompactLoadArray<T>(bool itemsCanBeNull, Func<ByteBuffer, T> creatorFunc, bool skipBytes = false)
		{
			int count = ReadCompactNumber();
			// Grown item by item, so a corrupt count fails on reading rather than on allocating.
			List<T> items = new List<T>();
			for (int i = 0; i < count; i++)
			{
				if (itemsCanBeNull && ReadByte() == 0)
				{
					items.Add(default(T));
					continue;
				}
				int skipRegionEnd = skipBytes ? GetSkipRegionEndPosition() : 0;
				items.Add(creatorFunc(this));
				if (skipBytes)
				{
					SkipToEndOfSkipRegion(skipRegionEnd);
				}
			}
			return items.ToArray();
		}

		public string[] CreateAndCompactLoadArrayString(bool itemsCanBeNull = false)
		{
			return CreateAndCompactLoadArray(itemsCanBeNull, b => b.ReadString());
		}

		public Guid[] CreateAndCompactLoadArrayGuid()
		{
			return CreateAndCompactLoadArray(false, b => b.ReadGUID());
		}

		public int[] CreateAndCompactLoadArrayInt()
		{
			return CreateAndCompactLoadArray(false, b => b.ReadInt());
		}

		public uint[] CreateAndCompactLoadArrayUInt()
		{
			return CreateAndCompactLoadArray(false, b => b.ReadUint());
		}

		/// <summary>
		/// Like CompactSaveArray, but an item whose save throws is replaced by its dummy
		/// (IDummyCompactSerializableInArray), so one bad item does not spoil the whole array.
		/// </summary>
		public void CompactSaveArraySafeWithDummies<T>(IList<T> items, bool itemsCanBeNull = false) where T : ICompactSerializable
		{
			CompactSaveArray(items, itemsCanBeNull, (item, b) =>
			{
				ByteBuffer itemBuffer = new ByteBuffer(256);
				try
				{
					item.CompactSave(itemBuffer);
				}
				catch (Exception e)
				{
					if (!(item is IDummyCompactSerializableInArray<T>))
					{
						throw;
					}
					Log.WriteWarning("Saving a dummy in place of an array item that can not be saved", e);
					itemBuffer = new ByteBuffer(256);
					((IDummyCompactSerializableInArray<T>)item).GetDummy().CompactSave(itemBuffer);
				}
				b.Write(itemBuffer.GetRawBufferCopy());
			});
		}

		/// <summary>
		/// Items of several types: each is preceded by the byte typeOf gives, which the reader
		/// hands to its creator.
		/// </summary>
		public void CompactSaveHeterogeneousArray<T>(IEnumerable<T> items, bool itemsCanBeNull, Func<T, byte> typeOf, Action<T, ByteBuffer> saveAction)
		{
			CompactSaveArray(items, itemsCanBeNull, (item, b) =>
			{
				b.WriteByte(typeOf(item));
				saveAction(item, b);
			});
		}

		public T[] CreateAndCompactLoadHeterogeneousArray<T>(bool itemsCanBeNull, Func<ByteBuffer, byte, T> creatorFunc)
		{
			return CreateAndCompactLoadArray(itemsCanBeNull, b => creatorFunc(b, b.ReadByte()));
		}

		/// <summary>
		/// The item's compact form, or null for a null item.
		/// </summary>
		public static byte[] CompactSaveAndGetBytes(ICompactSerializable item)
		{
			if (item == null)
			{
				return null;
			}
			ByteBuffer buf = new ByteBuffer(256);
			item.CompactSave(buf);
			return buf.GetRawBufferCopy();
		}

		/// <summary>
		/// Reads an object from its compact form; null bytes give default(T).
		/// </summary>
		public static T CreateAndCompactLoad<T>(byte[] bytes, Func<ByteBuffer, T> creatorFunc)
		{
			return bytes == null ? default(T) : creatorFunc(new ByteBuffer(bytes, bytes.Length));
		}

		public static byte[] CompactSaveArrayAndGetBytes<T>(IEnumerable<T> items, bool itemsCanBeNull = false)
		{
			ByteBuffer buf = new ByteBuffer(256);
			buf.CompactSaveArray(items, itemsCanBeNull);
			return buf.GetRawBufferCopy();
		}

		public static T[] CreateAndCompactLoadArray<T>(byte[] bytes, bool itemsCanBeNull, Func<ByteBuffer, T> creatorFunc)
		{
			return bytes == null ? null : new ByteBuffer(bytes, bytes.Length).CreateAndCompactLoadArray(itemsCanBeNull, creatorFunc);
		}

		public void CompactSaveDictionary<TKey, TValue>(IDictionary<TKey, TValue> dictionary, Action<TKey, ByteBuffer> saveKey, Action<TValue, ByteBuffer> saveValue)
		{
			WriteCompactNumber(dictionary.Count);
			foreach (KeyValuePair<TKey, TValue> pair in dictionary)
			{
				saveKey(pair.Key, this);
				saveValue(pair.Value, this);
			}
		}

		public Dictionary<TKey, TValue> CreateAndCompactLoadDictionary<TKey, TValue>(Func<ByteBuffer, TKey> loadKey, Func<ByteBuffer, TValue> loadValue)
		{
			int count = ReadCompactNumber();
			Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
			for (int i = 0; i < count; i++)
			{
				TKey key = loadKey(this);
				dictionary.Add(key, loadValue(this));
			}
			return dictionary;
		}
	}
}
