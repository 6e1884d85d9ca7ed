/*
 * Reads the legacy terminology files in a directory: the global info file, the entry index header
 * and the entry data compartments. ReadAllEntries loads every slot position from the entry index,
 * checks the data file's guid against the global info guid, and decodes each occupied slot with
 * LegacyBinaryEntryReader, yielding entries one at a time. ReadIdxHeader, ReadGuidField and
 * SkipStructPadding parse the shared header layout. Because ReadAllEntries is an iterator, no file
 * is opened until enumeration starts, and the data file stays open until enumeration ends or the
 * enumerator is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace RentaZo.NGTB.LegacyImport.Internal
{
    internal static class LegacyFormatReader
    {
        public static LegacyGlobalInfoReader ReadGlobalInfo(string tbDirectoryPath)
        {
            using var stream = new FileStream(Path.Combine(tbDirectoryPath, "MemoQTB.mtb"), FileMode.Open, FileAccess.Read, FileShare.Read);
            using var reader = new BinaryReader(stream);
            return LegacyGlobalInfoReader.ReadFrom(reader);
        }

        /// <summary>
        /// Parses an idx container header (the 45-byte guid, padding, then two uint values)
        /// and validates the guid when one is expected.
        /// </summary>
        internal static (uint NextUniqueId, uint MetaDefCount) ReadIdxHeader(BinaryReader reader, string? expectedGuid = null)
        {
            // A null expectedGuid skips the check; otherwise the guid must match ignoring case.
            string guid = ReadGuidField(reader);
            if (expectedGuid != null && !string.Equals(guid, expectedGuid, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException($"Index file GUID mismatch: expected '{expectedGuid}', got '{guid}'.");
            // 45 bytes plus 3 padding bytes put the two uints at offset 48.
            SkipStructPadding(reader, currentFieldEndOffset: 45, nextFieldAlignment: 4);
            uint nextUniqueId = reader.ReadUInt32();
            uint metaDefCount = reader.ReadUInt32();
            return (nextUniqueId, metaDefCount);
        }

        public static uint ReadNextEntryId(string tbDirectoryPath, LegacyGlobalInfoReader globalInfo)
        {
            using var stream = new FileStream(Path.Combine(tbDirectoryPath, "EntryIdx.mtx"), FileMode.Open, FileAccess.Read, FileShare.Read);
            using var reader = new BinaryReader(stream);
            // Uses the header's first value as the next entry id.
            return ReadIdxHeader(reader, globalInfo.Guid).NextUniqueId;
        }

        /// <summary>
        /// Enumerates the terminology's entries by unique id, skipping free index slots
        /// and reporting unreadable compartments through <paramref name="onWarning"/>.
        /// </summary>
        public static IEnumerable<(uint UniqueId, LegacyParsedEntry Entry)> ReadAllEntries(string tbDirectoryPath, LegacyGlobalInfoReader globalInfo, Action<string>? onWarning = null)
        {
            string idxPath = Path.Combine(tbDirectoryPath, "EntryIdx.mtx");
            string datPath = Path.Combine(tbDirectoryPath, "EntryDat.mtx");
            string expectedGuid = globalInfo.Guid;

            uint[] positions;
            uint declaredCount;
            uint slotCount;
            using (var idxStream = new FileStream(idxPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var idx = new BinaryReader(idxStream))
            {
                (slotCount, declaredCount) = ReadIdxHeader(idx, expectedGuid);
                // Each slot is one 4-byte position; for example 1000 slots need 4000 remaining
                // bytes, checked in long before allocating.
                if ((long)slotCount * sizeof(uint) > idxStream.Length - idxStream.Position)
                    throw new InvalidDataException("Entry index declares more slots than the file contains.");
                positions = new uint[slotCount];
                for (uint i = 0; i < slotCount; i++)
                    positions[i] = idx.ReadUInt32();
            }

            using var data = new CompartmentReader(datPath);
            // Both files must carry the global info guid, so a data file that does not belong to
            // this index is rejected before any entry is read.
            string dataGuid = data.ReadGuid();
            if (!string.Equals(dataGuid, expectedGuid, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException($"Data file GUID mismatch: expected '{expectedGuid}', got '{dataGuid}'.");

            int liveSlots = 0;
            int imported = 0;
            // The slot index serves as the entry's unique id.
            for (uint uniqueId = 0; uniqueId < (uint)positions.Length; uniqueId++)
            {
                uint position = positions[uniqueId];
                // uint.MaxValue marks a free slot with no compartment.
                if (position == uint.MaxValue)
                    continue;

                LegacyParsedEntry entry;
                // Counted before parsing, so a slot that fails below still counts as live.
                liveSlots++;
                try
                {
                    byte[] entryData = data.ReadCompartmentData(position);
                    using var compartmentStream = new MemoryStream(entryData);
                    using var compartmentReader = new BinaryReader(compartmentStream);
                    entry = LegacyBinaryEntryReader.ReadEntryFromCompartment(compartmentReader, globalInfo.MetaDefinitions);
                    // The stored id is replaced by the slot index so both halves of the yielded
                    // pair agree.
                    if (entry.LegacyId != uniqueId)
                        entry.LegacyId = uniqueId;
                }
                catch (Exception ex)
                {
                    // Any failure reading or decoding a compartment skips only that entry; without
                    // onWarning it is skipped silently.
                    onWarning?.Invoke($"Skipped unreadable entry compartment at index {uniqueId} (position {position}): {ex.Message}");
                    continue;
                }

                imported++;
                yield return (uniqueId, entry);
            }

            // Runs only if the caller enumerates to the end; it compares the imported count with
            // the header's second value.
            if (onWarning != null && imported != (int)declaredCount)
                onWarning($"Imported {imported} of {liveSlots} live entry slots; the index header declared {declaredCount}. The migrated term base may be missing entries.");
        }

        internal static string ReadGuidField(BinaryReader reader)
        {
            // The guid is a fixed 45-byte field; the text ends at the first NUL byte, or spans all
            // bytes when there is none.
            byte[] nameBytes = reader.ReadBytes(45);
            int nulIndex = Array.IndexOf(nameBytes, (byte)0);
            if (nulIndex < 0)
                nulIndex = nameBytes.Length;
            return Encoding.ASCII.GetString(nameBytes, 0, nulIndex);
        }

        internal static void SkipStructPadding(BinaryReader reader, int currentFieldEndOffset, int nextFieldAlignment)
        {
            // Bytes needed to reach the next multiple of the alignment: end 45 with alignment 4
            // gives (4 - 1) % 4 = 3; end 48 gives 0.
            int padding = (nextFieldAlignment - (currentFieldEndOffset % nextFieldAlignment)) % nextFieldAlignment;
            if (padding > 0)
                reader.ReadBytes(padding);
        }
    }
}
