/*
 * Holds the run of additional layer records that follows a section and writes them back out. The
 * constructor parses records with LayerExtraRecord.ReadLayerExtraRecord until it reaches the
 * section end, records where the section starts and how long it is, and links each record back to
 * this section. Export replays every record against the original reader from StartPos.
 * ExportWithTDTA instead rebuilds Txt2 records from their parsed TDTA document and aligns records
 * to 4 bytes, and GetPayloadBytes runs that path into memory. Two static helpers copy a given
 * number of bytes from the reader into a file.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;

namespace RentaZo.DocConverters.PSD
{
    public class AdditionalLayerInfo : PSDSection
    {
        private List<LayerExtraRecord> layerExtraRecords = new List<LayerExtraRecord>();

        public List<LayerExtraRecord> LayerExtraRecords
        {
            get
            {
                return this.layerExtraRecords;
            }
            set { layerExtraRecords = value; }
        }

        /// <summary>
        /// endOfThisSection is an absolute stream offset, and the reader must sit on the first
        /// record, because that position becomes StartPos.
        /// </summary>
        public AdditionalLayerInfo(BEBinaryReader reader, long endOfThisSection, PSDSection psdSection = null)
        {
            StartPos = reader.Position;
            OriginalLength = (int)(endOfThisSection - StartPos);
            NewLength = OriginalLength;
            ParentSection = psdSection;
            try
            {
                while (reader.Position < endOfThisSection)
                {
                    var lex = LayerExtraRecord.ReadLayerExtraRecord(reader);
                    lex.ParentSection = this;
                    layerExtraRecords.Add(lex);
                    // Fewer than 4 trailing bytes cannot hold another signature, so they are
                    // skipped as padding and the loop ends.
                    if (endOfThisSection - reader.Position < 4)
                    {
                        reader.Position = endOfThisSection;
                    }
                }
            }
            catch (Exception)
            {
                // Any parse failure ends the list with the records read so far and leaves the
                // reader at the section end, so the caller can go on with the next section.
                reader.Position = endOfThisSection;
            }
        }

        /// <summary>
        /// Copies the next count bytes from the reader into a new or truncated file at path; count
        /// is cast to int, so it must fit in Int32.
        /// </summary>
        public static void ReadAndWriteSection(BEBinaryReader reader, string path, long count)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            using (var outfile = fileSystem.FileStream.New(path, FileMode.Create))
            {
                using (BinaryWriter w = new BinaryWriter(outfile))
                {
                    var bytes = reader.ReadBytes((int)count);

                    w.Write(bytes);
                }
            }
        }

        public override void Export(BEBinaryWriter writer, BEBinaryReader reader)
        {
            // Records copy their unparsed bytes from the source reader, so the reader is rewound
            // to where this section began before any record exports.
            reader.Position = StartPos;
            for (int i = 0; i < layerExtraRecords.Count; i++)
            {
                layerExtraRecords[i].Export(writer, reader);
            }
        }

        public void ExportWithTDTA(BEBinaryWriter writer, BEBinaryReader reader)
        {
            reader.Position = StartPos;
            for (int i = 0; i < layerExtraRecords.Count; i++)
            {
                // The gap length recorded on read is zeroed before export, and alignment comes
                // from the padding computed just below instead.
                layerExtraRecords[i].BeforeSignature.OriginalLength = 0;
                // Zero bytes align the writer to a 4-byte boundary before each record; for
                // example, position 10 gives 10 % 4 = 2, so 2 bytes are written to reach 12.
                int padding = (int)(writer.Position % 4);
                padding = padding == 0 ? 0 : 4 - padding;
                for (int j = 0; j < padding; j++)
                {
                    writer.Write((byte)0);
                }

                if (layerExtraRecords[i].Key == "Txt2")
                {
                    var currentlex = layerExtraRecords[i];
                    // First throws if the Txt2 record has no TDTA field, and the cast yields null
                    // if the value is not a TdtaDocument.
                    var tdta = currentlex.Fields.First(f => f.Variable == "TDTA").Value as TdtaDocument;
                    using (MemoryStream inMemory = new MemoryStream())
                    {
                        using (BEBinaryWriter tdtaWriter = new BEBinaryWriter(inMemory))
                        {
                            tdta.Export(tdtaWriter);
                            inMemory.Position = 0;
                        }

                        currentlex.BeforeSignature.Export(writer, reader);

                        writer.Write(currentlex.Signature);
                        writer.Write(currentlex.Key);
                        
                        // MemoryStream.ToArray still works after the stream has been closed, which
                        // disposing tdtaWriter does.
                        var bytes = inMemory.ToArray();

                        // Only the last record pads its payload; for example, 10 bytes give 10 % 4
                        // = 2, so 2 spaces are written ahead of the payload and the length field
                        // says 12.
                        if (i == layerExtraRecords.Count - 1 && bytes.Length % 4 != 0)
                        {
                            var paddingInBits = bytes.Length % 4;
                            paddingInBits = paddingInBits == 0 ? 0 : 4 - paddingInBits;
                            var paddingInWordBits = "";
                            for (int j = 0; j < paddingInBits; j++)
                            {
                                paddingInWordBits = paddingInWordBits + " ";
                            }
                            writer.Write(bytes.Length + paddingInWordBits.Length);
                            writer.WriteString(paddingInWordBits);
                        }
                        else
                        {
                            writer.Write(bytes.Length);
                        }
                        writer.Write(bytes);
                    }
                }
                else
                {
                    layerExtraRecords[i].Export(writer, reader);
                    // Alignment here is measured on the reader, from StartPos to where the
                    // record's source bytes ended, and only the last record gets null bytes to
                    // fill its 4-byte group; for example, 18 bytes consumed leaves 18 % 4 = 2, so
                    // 2 null bytes are written.
                    var bytesmissing = (reader.Position - StartPos) % 4;
                    if (i == layerExtraRecords.Count - 1 && bytesmissing != 0)
                    {
                        writer.WriteNullBytes((int)(4 - bytesmissing));
                    }
                }
            }
        }
    
        /// <summary>
        /// Serializes through ExportWithTDTA, so Txt2 records carry their edited text; the memory
        /// stream is read after the writer has closed it, which ToArray permits.
        /// </summary>
        public override byte[] GetPayloadBytes(BEBinaryReader reader)
        {
            var memoryStream = new MemoryStream();
            using (var w = new BEBinaryWriter(memoryStream))
            {
                ExportWithTDTA(w, reader);
            }

            return memoryStream.ToArray();
        }

        /// <summary>
        /// Copies length bytes from the reader's current position into a new or truncated file, the
        /// same copy that ReadAndWriteSection makes.
        /// </summary>
        public static void ReadDataAndWrite(BEBinaryReader reader, string path, long length)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            using (var outfile = fileSystem.FileStream.New(path, FileMode.Create))
            {
                using (BinaryWriter w = new BinaryWriter(outfile))
                {
                    var bytes = reader.ReadBytes((int)length);
                    w.Write(bytes);
                }
            }
        }
    }
}
