/*
 * Reads the optional relationships file in a termbase folder into a list of term, level and
 * linked-entry triples. A missing file gives an empty list, a version other than 1 throws
 * InvalidDataException, and a file that ends mid-record keeps the triples read so far and reports
 * the shortfall through onWarning. The header is a fixed 45-byte guid field, struct padding, then
 * the version and count.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RentaZo.NGTB.LegacyImport.Internal
{
    /// <summary>
    /// Optional sidecar: <c>Relationships.mtx</c>.
    /// Format: GUID field (45 bytes) + struct padding + version (1) + count + triples (term, level, linkedEntryLegacyId).
    /// </summary>
    internal static class LegacyRelationshipReader
    {
        public static List<(uint Term, uint Level, uint LinkedEntry)> Read(string tbDirectoryPath, Action<string>? onWarning = null)
        {
            var result = new List<(uint Term, uint Level, uint LinkedEntry)>();
            var path = Path.Combine(tbDirectoryPath, "Relationships.mtx");
            if (!File.Exists(path))
                return result;

            using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            using var reader = new BinaryReader(stream);

            LegacyFormatReader.ReadGuidField(reader);
            LegacyFormatReader.SkipStructPadding(reader, currentFieldEndOffset: 45, nextFieldAlignment: 4);

            uint version = reader.ReadUInt32();
            if (version != 1)
                throw new InvalidDataException($"Unsupported relationships file version: {version}. Expected 1.");

            uint count = reader.ReadUInt32();
            for (uint i = 0; i < count; i++)
            {
                // A partial triple at the end is discarded; e.g. count 2 with 20 bytes left after
                // the count recovers 1 triple.
                try
                {
                    uint term = reader.ReadUInt32();
                    uint level = reader.ReadUInt32();
                    uint linkedEntry = reader.ReadUInt32();
                    result.Add((term, level, linkedEntry));
                }
                catch (EndOfStreamException)
                {
                    onWarning?.Invoke($"Relationships file truncated: recovered {result.Count} of {count} declared relationships.");
                    break;
                }
            }
            return result;
        }
    }
}
