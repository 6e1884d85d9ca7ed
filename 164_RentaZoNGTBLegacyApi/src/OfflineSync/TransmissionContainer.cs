/*
 * Writes and reads three binary package kinds: construct (type 0), upload (type 1) and download
 * (type 2). Every file starts with a uint32 version word and a uint32 type word. Header counts or
 * flags come next, then a run of length-prefixed data items. WriteDataItem produces each item and
 * ReadDataItem consumes it. Each reader checks the type word and then reads items in exactly the
 * order its writer emitted them. Entries pass through BinaryEntrySerializer with the caller's
 * metaDefs, so writer and reader need matching definitions.
 */
using RentaZo.Termbase.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace RentaZo.NGTB.LegacyApi.OfflineSync;

internal static class TransmissionContainer
{
	private const uint BinaryVersion = 65537u;

	/// <summary>
	/// Layout is version, type 0, entry count, the OfflineInfo item, then one item per entry in
	/// list order; ReadConstructPackage expects exactly this sequence.
	/// </summary>
	public static void WriteConstructPackage(string fileName, OfflineInfo offlineInfo, List<TBEntry> entries, TBMetaDefinitionData metaDefs)
	{
		using FileStream output = File.Create(fileName);
		using BinaryWriter w = new BinaryWriter(output);
		w.Write(65537u);
		w.Write(0u);
		// An empty list writes 0 here, and the file then holds only the OfflineInfo item after the
		// header.
		w.Write((uint)entries.Count);
		WriteDataItem(w, delegate(BinaryWriter bw)
		{
			offlineInfo.Write(bw);
		});
		foreach (TBEntry entry in entries)
		{
			WriteDataItem(w, delegate(BinaryWriter bw)
			{
				BinaryEntrySerializer.WriteEntry(bw, entry, metaDefs);
			});
		}
	}

	/// <summary>
	/// Any type word other than 0 throws InvalidDataException before the body is parsed.
	/// </summary>
	public static (OfflineInfo offlineInfo, List<TBEntry> entries) ReadConstructPackage(string fileName, TBMetaDefinitionData metaDefs)
	{
		using FileStream input = File.OpenRead(fileName);
		using BinaryReader r = new BinaryReader(input);
		// The version word is consumed only to advance to the type word.
		r.ReadUInt32();
		uint type = r.ReadUInt32();
		if (type != 0u)
		{
			throw new InvalidDataException("Expected ConstructOffline (0), got " + type);
		}
		uint num = r.ReadUInt32();
		OfflineInfo item = ReadDataItem(r, (BinaryReader br) => OfflineInfo.Read(br));
		// Every entry item takes at least its 4-byte length prefix, so the capacity is bounded by
		// the remaining bytes divided by 4 rather than by the stored count alone.
		List<TBEntry> value = new List<TBEntry>(BoundedCapacity(r, num, 4));
		for (uint i = 0u; i < num; i++)
		{
			value.Add(ReadDataItem(r, (BinaryReader br) => BinaryEntrySerializer.ReadEntry(br, metaDefs)));
		}
		return (item, value);
	}

	/// <summary>
	/// Header counts run deleted, modified, new, but the body holds modified pairs first, then new
	/// entries, then deleted views; ReadUploadPackage depends on both orders.
	/// </summary>
	public static void WriteUploadPackage(string fileName, OfflineInfo offlineInfo, List<(TBEntry ancestor, TBEntry modified)> modifiedPairs, List<TBEntry> newEntries, List<TBEntry> deletedViews, TBMetaDefinitionData metaDefs)
	{
		using FileStream output = File.Create(fileName);
		using BinaryWriter w = new BinaryWriter(output);
		w.Write(65537u);
		w.Write(1u);
		w.Write((uint)deletedViews.Count);
		w.Write((uint)modifiedPairs.Count);
		w.Write((uint)newEntries.Count);
		WriteDataItem(w, delegate(BinaryWriter bw)
		{
			offlineInfo.Write(bw);
		});
		foreach (var modifiedPair in modifiedPairs)
		{
			var (ancestor, modified) = modifiedPair;
			// Each pair becomes two consecutive items, ancestor first, then modified.
			WriteDataItem(w, delegate(BinaryWriter bw)
			{
				BinaryEntrySerializer.WriteEntry(bw, ancestor, metaDefs);
			});
			WriteDataItem(w, delegate(BinaryWriter bw)
			{
				BinaryEntrySerializer.WriteEntry(bw, modified, metaDefs);
			});
		}
		foreach (TBEntry entry in newEntries)
		{
			WriteDataItem(w, delegate(BinaryWriter bw)
			{
				BinaryEntrySerializer.WriteEntry(bw, entry, metaDefs);
			});
		}
		foreach (TBEntry entry2 in deletedViews)
		{
			WriteDataItem(w, delegate(BinaryWriter bw)
			{
				BinaryEntrySerializer.WriteEntry(bw, entry2, metaDefs);
			});
		}
	}

	public static (OfflineInfo offlineInfo, List<(TBEntry ancestor, TBEntry modified)> modifiedPairs, List<TBEntry> newEntries, List<TBEntry> deletedViews) ReadUploadPackage(string fileName, TBMetaDefinitionData metaDefs)
	{
		using FileStream input = File.OpenRead(fileName);
		using BinaryReader r = new BinaryReader(input);
		r.ReadUInt32();
		uint type = r.ReadUInt32();
		if (type != 1u)
		{
			throw new InvalidDataException("Expected SynchroUpload (1), got " + type);
		}
		// num is the deleted count, num2 the modified-pair count and num3 the new-entry count, in
		// the header order written by WriteUploadPackage.
		uint num = r.ReadUInt32();
		uint num2 = r.ReadUInt32();
		uint num3 = r.ReadUInt32();
		OfflineInfo item = ReadDataItem(r, (BinaryReader br) => OfflineInfo.Read(br));
		// A pair spans two items, so each pair needs at least 8 bytes of prefixes.
		List<(TBEntry, TBEntry)> list = new List<(TBEntry, TBEntry)>(BoundedCapacity(r, num2, 8));
		for (uint i = 0u; i < num2; i++)
		{
			TBEntry item2 = ReadDataItem(r, (BinaryReader br) => BinaryEntrySerializer.ReadEntry(br, metaDefs));
			TBEntry item3 = ReadDataItem(r, (BinaryReader br) => BinaryEntrySerializer.ReadEntry(br, metaDefs));
			list.Add((item2, item3));
		}
		List<TBEntry> list2 = new List<TBEntry>(BoundedCapacity(r, num3, 4));
		for (uint j = 0u; j < num3; j++)
		{
			list2.Add(ReadDataItem(r, (BinaryReader br) => BinaryEntrySerializer.ReadEntry(br, metaDefs)));
		}
		// Deleted views are read last even though their count came first in the header.
		List<TBEntry> list3 = new List<TBEntry>(BoundedCapacity(r, num, 4));
		for (uint k = 0u; k < num; k++)
		{
			list3.Add(ReadDataItem(r, (BinaryReader br) => BinaryEntrySerializer.ReadEntry(br, metaDefs)));
		}
		return (item, list, list2, list3);
	}

	/// <summary>
	/// Three flag bytes (deleted, reindexed, acknowledged) and a zero byte follow the type word. A
	/// list gets a data item only when it is non-null and non-empty, which is when its flag is 1.
	/// Changed entries have no flag; their count is written instead, with null counted as 0.
	/// </summary>
	public static void WriteDownloadPackage(string fileName, OfflineInfo newOfflineInfo, List<(uint oldIndex, uint newIndex)> reindexed, List<uint> acknowledged, List<TBEntry> changed, List<uint> deleted, TBMetaDefinitionData metaDefs)
	{
		using FileStream output = File.Create(fileName);
		using BinaryWriter w = new BinaryWriter(output);
		w.Write(65537u);
		w.Write(2u);
		w.Write((byte)((deleted != null && deleted.Count > 0) ? 1u : 0u));
		w.Write((byte)((reindexed != null && reindexed.Count > 0) ? 1u : 0u));
		w.Write((byte)((acknowledged != null && acknowledged.Count > 0) ? 1u : 0u));
		// ReadDownloadPackage reads and discards this byte.
		w.Write((byte)0u);
		w.Write((uint)(changed?.Count ?? 0));
		WriteDataItem(w, delegate(BinaryWriter bw)
		{
			newOfflineInfo.Write(bw);
		});
		// Body order is OfflineInfo, reindexed, acknowledged, changed entries, deleted, and the
		// reader follows the same order.
		if (reindexed != null && reindexed.Count > 0)
		{
			WriteDataItem(w, delegate(BinaryWriter bw)
			{
				// Each list repeats its own count inside its item, so the reader can parse it from
				// the item buffer alone.
				bw.Write((uint)reindexed.Count);
				foreach (var (num, num2) in reindexed)
				{
					bw.Write(num);
					bw.Write(num2);
				}
			});
		}
		if (acknowledged != null && acknowledged.Count > 0)
		{
			WriteDataItem(w, delegate(BinaryWriter bw)
			{
				bw.Write((uint)acknowledged.Count);
				foreach (uint item in acknowledged)
				{
					bw.Write(item);
				}
			});
		}
		if (changed != null)
		{
			foreach (TBEntry entry in changed)
			{
				WriteDataItem(w, delegate(BinaryWriter bw)
				{
					BinaryEntrySerializer.WriteEntry(bw, entry, metaDefs);
				});
			}
		}
		if (deleted != null && deleted.Count > 0)
		{
			WriteDataItem(w, delegate(BinaryWriter bw)
			{
				bw.Write((uint)deleted.Count);
				foreach (uint item2 in deleted)
				{
					bw.Write(item2);
				}
			});
		}
	}

	public static (OfflineInfo newOfflineInfo, List<(uint oldIndex, uint newIndex)> reindexed, List<uint> acknowledged, List<TBEntry> changed, List<uint> deleted) ReadDownloadPackage(string fileName, TBMetaDefinitionData metaDefs = null)
	{
		using FileStream input = File.OpenRead(fileName);
		using BinaryReader r = new BinaryReader(input);
		r.ReadUInt32();
		uint type = r.ReadUInt32();
		if (type != 2u)
		{
			throw new InvalidDataException("Expected SynchroDownload (2), got " + type);
		}
		// b is the deleted flag, b2 reindexed and b3 acknowledged; any non-zero byte counts as
		// set.
		byte b = r.ReadByte();
		byte b2 = r.ReadByte();
		byte b3 = r.ReadByte();
		r.ReadByte();
		uint num = r.ReadUInt32();
		OfflineInfo item = ReadDataItem(r, (BinaryReader br) => OfflineInfo.Read(br));
		// Absent reindexed and acknowledged lists come back empty, but absent changed and deleted
		// lists come back null, so callers must handle both.
		List<(uint, uint)> list = new List<(uint, uint)>();
		if (b2 != 0)
		{
			list = ReadDataItem(r, delegate(BinaryReader br)
			{
				uint num2 = br.ReadUInt32();
				// Each pair is two uint32 values, hence 8 bytes per element in the capacity bound.
				List<(uint, uint)> list2 = new List<(uint, uint)>(BoundedCapacity(br, num2, 8));
				for (uint i = 0u; i < num2; i++)
				{
					list2.Add((br.ReadUInt32(), br.ReadUInt32()));
				}
				return list2;
			});
		}
		List<uint> list3 = new List<uint>();
		if (b3 != 0)
		{
			list3 = ReadDataItem(r, delegate(BinaryReader br)
			{
				uint num2 = br.ReadUInt32();
				List<uint> list2 = new List<uint>(BoundedCapacity(br, num2, 4));
				for (uint i = 0u; i < num2; i++)
				{
					list2.Add(br.ReadUInt32());
				}
				return list2;
			});
		}
		List<TBEntry> list4 = null;
		// A zero count leaves changed null instead of an empty list.
		if (num > 0)
		{
			list4 = new List<TBEntry>(BoundedCapacity(r, num, 4));
			for (uint j = 0u; j < num; j++)
			{
				list4.Add(ReadDataItem(r, (BinaryReader br) => BinaryEntrySerializer.ReadEntry(br, metaDefs)));
			}
		}
		List<uint> list5 = null;
		if (b != 0)
		{
			list5 = ReadDataItem(r, delegate(BinaryReader br)
			{
				uint num2 = br.ReadUInt32();
				List<uint> list2 = new List<uint>(BoundedCapacity(br, num2, 4));
				for (uint i = 0u; i < num2; i++)
				{
					list2.Add(br.ReadUInt32());
				}
				return list2;
			});
		}
		return (item, list, list3, list4, list5);
	}

	/// <summary>
	/// The payload is serialized into memory first so its byte length is known and can be written
	/// as a uint32 prefix ahead of it.
	/// </summary>
	private static void WriteDataItem(BinaryWriter w, Action<BinaryWriter> writeAction)
	{
		using MemoryStream memoryStream = new MemoryStream();
		// leaveOpen keeps memoryStream usable after the inner writer is disposed. That disposal
		// flushes it, so ToArray sees every byte written.
		using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream, Encoding.UTF8, leaveOpen: true))
		{
			writeAction(binaryWriter);
		}
		byte[] array = memoryStream.ToArray();
		w.Write((uint)array.Length);
		w.Write(array);
	}

	/// <summary>
	/// Caps a list's initial capacity by what the rest of the stream could hold. For example, count
	/// 1000000 with 400 bytes left and minItemSize 4 gives 100. A negative remainder is clamped to
	/// 0. The result only sizes the list; the read loops still run count times.
	/// </summary>
	private static int BoundedCapacity(BinaryReader r, uint count, int minItemSize)
	{
		long remaining = Math.Max(0L, r.BaseStream.Length - r.BaseStream.Position);
		return (int)Math.Min(Math.Min(count, remaining / minItemSize), int.MaxValue);
	}

	/// <summary>
	/// Reads a uint32 length, checks it against the bytes left, and hands readAction a reader over
	/// just that slice. The outer reader therefore lands on the next item's prefix even if
	/// readAction consumes fewer bytes.
	/// </summary>
	private static T ReadDataItem<T>(BinaryReader r, Func<BinaryReader, T> readAction)
	{
		uint num = r.ReadUInt32();
		// A length beyond the remaining bytes throws instead of requesting a buffer that large.
		if (num > r.BaseStream.Length - r.BaseStream.Position)
		{
			throw new InvalidDataException("Data item length " + num + " exceeds remaining package size");
		}
		byte[] buffer = r.ReadBytes((int)num);
		using MemoryStream input = new MemoryStream(buffer);
		using BinaryReader arg = new BinaryReader(input);
		return readAction(arg);
	}
}
