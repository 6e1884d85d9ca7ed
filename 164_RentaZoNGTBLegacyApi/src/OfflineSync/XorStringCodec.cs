/*
 * Writes and reads strings as a 16-bit length followed by the encoded bytes, each XORed with the
 * same one-byte key; XORing again on read restores the original bytes. Narrow strings use UTF-8
 * and count bytes, while wide strings use UTF-16 little-endian and count 2-byte code units.
 */
using System;
using System.IO;
using System.Text;

namespace RentaZo.NGTB.LegacyApi.OfflineSync;

internal static class XorStringCodec
{
	private const byte XorKey = 27;

	/// <summary>
	/// Null is written as an empty string. More than 65535 UTF-8 bytes throws before anything is
	/// written.
	/// </summary>
	public static void WriteNarrowString(BinaryWriter writer, string value)
	{
		if (value == null)
		{
			value = string.Empty;
		}
		byte[] bytes = Encoding.UTF8.GetBytes(value);
		if (bytes.Length > 65535)
		{
			throw new InvalidOperationException("String too long for narrow encoding: " + bytes.Length + " bytes");
		}
		writer.Write((ushort)bytes.Length);
		for (int i = 0; i < bytes.Length; i++)
		{
			writer.Write((byte)(bytes[i] ^ 0x1B));
		}
	}

	public static string ReadNarrowString(BinaryReader reader)
	{
		ushort num = reader.ReadUInt16();
		if (num == 0)
		{
			return string.Empty;
		}
		byte[] array = reader.ReadBytes(num);
		for (int i = 0; i < array.Length; i++)
		{
			array[i] ^= 27;
		}
		return Encoding.UTF8.GetString(array);
	}

	public static void WriteWideString(BinaryWriter writer, string value)
	{
		if (value == null)
		{
			value = string.Empty;
		}
		byte[] bytes = Encoding.Unicode.GetBytes(value);
		// The prefix holds code units, not bytes; for example, "ab" encodes to 4 bytes and writes
		// 2.
		ushort value2 = (ushort)(bytes.Length / 2);
		writer.Write(value2);
		for (int i = 0; i < bytes.Length; i++)
		{
			writer.Write((byte)(bytes[i] ^ 0x1B));
		}
	}

	public static string ReadWideString(BinaryReader reader)
	{
		ushort num = reader.ReadUInt16();
		if (num == 0)
		{
			return string.Empty;
		}
		// Doubles the unit count back to a byte count.
		int num2 = num * 2;
		byte[] array = reader.ReadBytes(num2);
		for (int i = 0; i < array.Length; i++)
		{
			array[i] ^= 27;
		}
		return Encoding.Unicode.GetString(array);
	}
}
