/*
 * Loads the change log from a pair of files: the index file gives one data position per slot, and
 * the data file holds a compartment at each valid position. Read collects all positions first,
 * closes the index, then reads each compartment through CompartmentReader and parses it into
 * modifications. A missing index or data file returns an empty list rather than failing. Results
 * keep the slot number, so gaps are possible, and slots whose compartments parse to no
 * modifications are left out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace RentaZo.NGTB.LegacyImport.Internal
{
    /// <summary>
    /// Reads the change log: each valid compartment holds a list of modifications
    /// (uint Type, XOR wide-string Modifier, time, language id, term id, implied flag,
    /// then a type-specific payload).
    /// </summary>
    internal static class LegacyChangeLogReader
    {
        public static List<(uint IndexSlot, List<LegacyChangeLogEntry> Modifications)> Read(string tbDirectoryPath)
        {
            var result = new List<(uint, List<LegacyChangeLogEntry>)>();
            string idxPath = Path.Combine(tbDirectoryPath, "ChangeLogIdx.mtx");
            string datPath = Path.Combine(tbDirectoryPath, "ChangeLogDat.mtx");
            if (!File.Exists(idxPath) || !File.Exists(datPath))
                return result;

            uint nextUniqueId;
            uint[] positions;
            using (var idx = new FileStream(idxPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var reader = new BinaryReader(idx))
            {
                // The guid is read only to move past it and is not compared here.
                reader.ReadBytes(45); // guid
                // 45 bytes need 3 padding bytes to reach the next 4-byte boundary at offset 48.
                LegacyFormatReader.SkipStructPadding(reader, currentFieldEndOffset: 45, nextFieldAlignment: 4);
                nextUniqueId = reader.ReadUInt32();
                // The header's second value is not used.
                reader.ReadUInt32();
                // Rejects a record count whose three uint fields alone would not fit in the
                // remaining bytes, before the position array is allocated; the product is computed
                // in long so it cannot overflow.
                if ((long)nextUniqueId * 3 * sizeof(uint) > idx.Length - idx.Position)
                    throw new InvalidDataException("Change log index declares more records than the file contains.");
                positions = new uint[nextUniqueId];
                for (uint i = 0; i < nextUniqueId; i++)
                {
                    // Of each record only the data position is kept; the time and the other two
                    // uints are read to stay aligned.
                    LegacyTimeCodec.SkipTime(reader);
                    reader.ReadUInt32();
                    positions[i] = reader.ReadUInt32(); // DataPosition (uint.MaxValue if not valid)
                    reader.ReadUInt32();
                }
            }

            using var data = new CompartmentReader(datPath);
            // The data file's guid is read but its value is discarded.
            data.ReadGuid();
            for (uint i = 0; i < nextUniqueId; i++)
            {
                uint position = positions[i];
                if (position == uint.MaxValue)
                    continue;
                List<LegacyChangeLogEntry> modifications = ParseAtomicModifications(data.ReadCompartmentData(position));
                // The slot index i is reported, not a running count.
                if (modifications.Count > 0)
                    result.Add((i, modifications));
            }
            return result;
        }

        private static List<LegacyChangeLogEntry> ParseAtomicModifications(byte[] data)
        {
            var modifications = new List<LegacyChangeLogEntry>();
            using var ms = new MemoryStream(data);
            using var r = new BinaryReader(ms);
            // Change types without a case below read no payload, so their record ends at the
            // implied flag byte.
            uint count = r.ReadUInt32();
            for (uint i = 0; i < count; i++)
            {
                var modification = new LegacyChangeLogEntry
                {
                    ChangeType = (int)r.ReadUInt32(),
                    Modifier = XorStringCodec.ReadWideString(r),
                    ModifTime = LegacyTimeCodec.ReadTime(r),
                    LanguageID = (int)r.ReadUInt32(),
                    TermID = (int)r.ReadUInt32(),
                    Implied = r.ReadByte() != 0,
                };

                switch (modification.ChangeType)
                {
                    case 2: // narrow payload
                        modification.Value = XorStringCodec.ReadNarrowString(r);
                        break;
                    case 4: // wide payload
                    case 6:
                        modification.Value = XorStringCodec.ReadWideString(r);
                        break;
                    case 7: // meta value
                    case 8:
                    case 9:
                        // Meta payload: the value kind, the declaration id, an unused uint, then
                        // the value's byte size.
                        uint declKind = r.ReadUInt32();
                        modification.MetaDeclarationId = (int)r.ReadUInt32();
                        r.ReadUInt32();
                        uint sizeMark = r.ReadUInt32();
                        modification.MetaValueText = ParseMetaValue(r, ms, declKind, sizeMark);
                        break;
                }

                modifications.Add(modification);
            }
            return modifications;
        }

        private static string? ParseMetaValue(BinaryReader r, MemoryStream ms, uint metaType, uint sizeMark)
        {
            // A zero size means no value, and nothing is read.
            if (sizeMark == 0)
                return null;
            // A size reaching past the buffer also yields null, and the stream position is left
            // where it was.
            if (ms.Position + sizeMark > ms.Length)
                return null;
            long start = ms.Position;
            string? text = null;
            // Any read failure inside the value becomes null instead of aborting the whole
            // compartment.
            try
            {
                // Unlisted kinds produce null, but their bytes are still skipped below.
                switch (metaType)
                {
                    case 1: // wide string
                        text = XorStringCodec.ReadWideString(r);
                        break;
                    case 2: // date time
                        DateTime dt = LegacyTimeCodec.ReadTime(r);
                        // DateTime.MinValue is treated as no date.
                        if (dt != DateTime.MinValue)
                            text = dt.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
                        break;
                    case 3: // int
                        text = r.ReadInt32().ToString(CultureInfo.InvariantCulture);
                        break;
                    case 4: // double
                        // The R format keeps enough digits to parse back to the same double.
                        text = r.ReadDouble().ToString("R", CultureInfo.InvariantCulture);
                        break;
                    case 5: // uint
                        text = r.ReadUInt32().ToString(CultureInfo.InvariantCulture);
                        break;
                    case 6:
                        // Read as unsigned, then reinterpreted as signed: 4294967295 becomes -1.
                        text = ((int)r.ReadUInt32()).ToString(CultureInfo.InvariantCulture);
                        break;
                    case 7: // list of ids
                        uint idCount = r.ReadUInt32();
                        var ids = new List<string>();
                        for (uint i = 0; i < idCount; i++)
                            ids.Add(((int)r.ReadUInt32()).ToString(CultureInfo.InvariantCulture));
                        // Example: three ids 3, 7 and 4294967295 give "3,7,-1".
                        text = string.Join(",", ids);
                        break;
                }
            }
            catch
            {
                text = null;
            }
            // The position always ends at start plus size whatever was decoded, so a value shorter
            // than its size (an int in an 8-byte slot leaves 4 bytes) or a failed read does not
            // shift the next record.
            ms.Position = start + sizeMark;
            return text;
        }
    }
}
