/*
 * Parses the layer and mask block into layer info, global mask info and additional layer info, in
 * stream order, and writes it back in several ways. Each writer except GetDataBytes emits a 4-byte
 * total length and then the three parts; the variants differ in which parts are rebuilt from
 * payload bytes and how the total is computed. Global mask info re-reads its body from the reader
 * during export, so that reader must still hold the source data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.PSD
{
    public class PSDLayerAndMask : PSDSection
    {
        private LayerInfo layerInfo;
        private GlobalLayerMaskInfo globalLayerMaskInfo;
        private AdditionalLayerInfo additionalLayerInfo;

        public LayerInfo LayerInfo
        {
            get { return layerInfo; }
            set { layerInfo = value; }
        }

        public GlobalLayerMaskInfo GlobalLayerMaskInfo
        {
            get { return globalLayerMaskInfo; }
            set { globalLayerMaskInfo = value; }
        }

        public AdditionalLayerInfo AdditionalLayerInfo
        {
            get { return additionalLayerInfo; }
            set { additionalLayerInfo = value; }
        }

        public PSDLayerAndMask(BEBinaryReader reader, PSDSection psdSection, ProgressInfo progressInfo)
        {
            this.StartPos = reader.Position;
            this.OriginalLength = reader.ReadInt32();
            if (this.OriginalLength < 0 || this.OriginalLength > reader.BytesToEnd)
            {
                throw new InvalidDataException("Section length exceeds the remaining data.");
            }
            this.NewLength = this.OriginalLength;
            this.ParentSection = psdSection;
            // End of the block body, just past the prefix plus OriginalLength; additional layer
            // info reads up to this bound.
            long num = reader.BaseStream.Position + OriginalLength;
            // Each part starts where the previous one left the reader, so this order must be kept.
            this.layerInfo = new LayerInfo(reader, this, progressInfo);
            this.globalLayerMaskInfo = new GlobalLayerMaskInfo(reader, this);
            this.additionalLayerInfo = new AdditionalLayerInfo(reader, num, this);
        }

        /// <summary>
        /// Dumps the block into files under path: the raw 4-byte length, then layer info and global
        /// mask info each with its own prefix, then the rest as additional layer info.
        /// </summary>
        public static void ReadAndWriteSection(BEBinaryReader reader, string path)
        {
            int i = reader.ReadInt32();
            long position = reader.Position;
            reader.Position -= 4L;
            byte[] b = reader.ReadBytes(4);
            BinaryHelper.WriteBytes(b, path + "/LayerAndMaskInfoLength.txt");
            ReadDataAndWrite(reader, path + "/LayerInfo.txt");
            ReadDataAndWrite(reader, path + "/GlobalLayerMaskInfo.txt");
            // What the first two parts left of the block, e.g. 1000 - 700 = 300 bytes.
            long layerExtraDataLengthTotal = (long)i - (reader.Position - position);
            AdditionalLayerInfo.ReadDataAndWrite(reader, path + "/AdditionalLayerInfo.txt", layerExtraDataLengthTotal);
        }

        /// <summary>
        /// Copies one prefixed block, prefix included, into a file created or truncated at path.
        /// </summary>
        public static void SimpleReadAndWrite(BEBinaryReader reader, string path)
        {
            using (System.IO.Abstractions.FileSystemStream stream = DocConverterFramework.Sdk.DocConverterFileSystem.Default.FileStream.New(path, FileMode.Create))
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                int length = reader.ReadInt32();
                if (length < 0 || length > reader.BytesToEnd)
                {
                    throw new InvalidDataException("Section length exceeds the remaining data.");
                }
                reader.Position -= 4L;
                byte[] array = reader.ReadBytes(4);
                byte[] array2 = reader.ReadBytes(length);
                writer.Write(array);
                writer.Write(array2);
            }
        }

        /// <summary>
        /// The total comes from NewLength as it is; it is not recomputed from what the parts write.
        /// </summary>
        public override void Export(BEBinaryWriter writer, BEBinaryReader reader)
        {
            writer.Flush();
            writer.Write(NewLength);
            writer.Flush();
            layerInfo.Export(writer, reader);
            writer.Flush();
            globalLayerMaskInfo.Export(writer, reader);
            writer.Flush();
            additionalLayerInfo.Export(writer, reader);
            writer.Flush();
        }

        public void MyExportOfAdditionalLayerInfo(BEBinaryWriter writer, BEBinaryReader reader)
        {
            byte[] payloadBytes = this.additionalLayerInfo.GetPayloadBytes(reader);
            // Swaps the additional part's old length for its payload size, e.g. 1000 + 340 - 300 =
            // 1040.
            int value = NewLength + payloadBytes.Length - this.additionalLayerInfo.NewLength;
            writer.Write(value);
            this.layerInfo.Export(writer, reader);
            this.globalLayerMaskInfo.Export(writer, reader);
            writer.Write(payloadBytes);
        }

        public void MyExportOfLayerInfo(BEBinaryWriter writer, BEBinaryReader reader)
        {
            byte[] payloadBytes = this.layerInfo.GetPayloadBytes(reader);
            // Swaps the old layer info size and its 4-byte prefix for the payload size, e.g. 1000
            // + 650 - 600 - 4 = 1046.
            int value = NewLength + payloadBytes.Length - layerInfo.OriginalLength - 4;
            writer.Write(value);
            writer.Write(payloadBytes);
            this.globalLayerMaskInfo.Export(writer, reader);
            this.additionalLayerInfo.Export(writer, reader);
        }

        /// <summary>
        /// Returns the three parts without the block's own length; MemoryStream.ToArray still works
        /// once the writer has disposed the stream.
        /// </summary>
        public byte[] GetDataBytes(BEBinaryReader reader)
        {
            MemoryStream memoryStream = new MemoryStream();
            using (BEBinaryWriter writer = new BEBinaryWriter(memoryStream))
            {
                this.layerInfo.Export(writer, reader);
                this.globalLayerMaskInfo.Export(writer, reader);
                this.additionalLayerInfo.Export(writer, reader);
            }
            return memoryStream.ToArray();
        }

        public void MyFullExport(BEBinaryWriter writer, BEBinaryReader reader)
        {
            byte[] bytesLayerInfo = this.layerInfo.GetPayloadBytes(reader);
            byte[] bytesAdditionalLayerInfo = this.additionalLayerInfo.GetPayloadBytes(reader);
            // The 4 counts the global mask prefix; its body is counted as NewLength but exported
            // as OriginalLength bytes, so the two must be equal for the total to hold.
            int value = bytesLayerInfo.Length + bytesAdditionalLayerInfo.Length + this.globalLayerMaskInfo.NewLength + 4;
            writer.Write(value);
            writer.Write(bytesLayerInfo);
            this.globalLayerMaskInfo.Export(writer, reader);
            writer.Write(bytesAdditionalLayerInfo);
        }

        /// <summary>
        /// Works like MyFullExport, but layer info goes through files in a scoped temp folder
        /// instead of a byte array.
        /// </summary>
        public void MemorySaverExport(BEBinaryWriter writer, BEBinaryReader reader, ProgressInfo progressInfo)
        {
            using (TempPathHelper.GetTempFolderForScope(out var path))
            {
                // Half the progress range covers writing the temp files and the rest covers
                // appending them, e.g. 101 gives 50 and 51.
                int num = progressInfo.ProgressLengthValue / 2;
                int progressLength = progressInfo.ProgressLengthValue - num;
                ProgressInfo progressInfo2 = new ProgressInfo(progressInfo.ProgressListener, progressInfo.ProgressStartValue, num);
                ProgressInfo progress = new ProgressInfo(progressInfo.ProgressListener, progressInfo.ProgressStartValue + num, progressLength);
                fileSystem.Directory.CreateDirectory(path);
                int num2 = this.layerInfo.ExportPayloadBytes(reader, path, progressInfo2);
                byte[] payloadBytes = this.additionalLayerInfo.GetPayloadBytes(reader);
                int value = num2 + payloadBytes.Length + this.globalLayerMaskInfo.NewLength + 4;
                writer.Write(value);
                // The files are appended in this order to rebuild layer info; both later files
                // report to the second progress range.
                writer.AppendFile(Path.Combine(path, "pre-layerinfo.mrd"));
                writer.AppendFile(Path.Combine(path, "layerinfo.mrd"), progress);
                writer.AppendFile(Path.Combine(path, "post-layerinfo.mrd"), progress);
                this.globalLayerMaskInfo.Export(writer, reader);
                writer.Write(payloadBytes);
            }
        }
        /// <summary>
        /// Keeps the length change a multiple of four: such a diff is added as it is, an odd one
        /// throws, and one of 2 mod 4 is offset by two bytes of padding before an extra record's
        /// signature.
        /// </summary>
        public override void AdjustLength(int diff)
        {
            if (diff % 4 != 0)
            {
                if (diff % 2 != 0)
                {
                    throw new Exception("Parity problem");
                }
                // A record with exactly 2 padding bytes has them dropped, so the block changes by
                // diff - 2, e.g. 6 gives 4.
                for (int k = 0; k < this.additionalLayerInfo.LayerExtraRecords.Count; k++)
                {
                    if (this.additionalLayerInfo.LayerExtraRecords[k].BeforeSignature.OriginalLength == 2)
                    {
                        this.additionalLayerInfo.LayerExtraRecords[k].BeforeSignature.OriginalLength = 0;
                        NewLength += diff - 2;
                        return;
                    }
                }
                // Otherwise the record after the first "Txt2" one is padded, or the last record
                // when there is no "Txt2" or it comes last; Last() throws on an empty list.
                LayerExtraRecord layerExtraRecord = this.additionalLayerInfo.LayerExtraRecords.Last();
                for (int i = 0; i < this.additionalLayerInfo.LayerExtraRecords.Count; i++)
                {
                    if (this.additionalLayerInfo.LayerExtraRecords[i].Key == "Txt2")
                    {
                        if (i + 1 >= this.additionalLayerInfo.LayerExtraRecords.Count)
                        {
                            break;
                        }
                        layerExtraRecord = this.additionalLayerInfo.LayerExtraRecords[i + 1];
                        break;
                    }
                }
                PSDSection beforeSignature = layerExtraRecord.BeforeSignature;
                List<byte> list = new List<byte>();
                // The new padding is all zeros and two bytes longer than before, so a diff of 6
                // becomes 8.
                for (int j = 0; j < beforeSignature.OriginalLength + 2; j++)
                {
                    list.Add(0);
                }
                layerExtraRecord.BeforeSignature = new DataPSDSection(list.ToArray());
                // Both paths also work for negative diffs: -6 gives -8 or -4.
                NewLength += diff + 2;
            }
            else
            {
                NewLength += diff;
            }
        }
    }
}
