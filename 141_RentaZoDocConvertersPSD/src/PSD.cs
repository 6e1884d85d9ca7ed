/*
 * Parses the layer-information block of a PSD file into layer records, and keeps the byte ranges
 * of the source so the block can be written back unchanged or rebuilt with new lengths. LayerInfo
 * reads a length-prefixed block, a signed layer count and one LayerRecord per layer. It then
 * treats the bytes left up to the block end as one opaque pixel-data range. Each LayerRecord
 * splits itself into copied ranges plus parsed extra records. The export methods take a reader
 * over the same source stream and place it by the stored start positions before the sections
 * write. The other classes read fixed-size or length-prefixed primitives through BEBinaryReader,
 * and ChannelImageData with its parsers holds per-channel pixel bytes that can be zeroed before
 * export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;

using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.PSD
{
    /// <summary>
    /// Block of layer records plus one opaque range of channel pixel data; it tracks where it began
    /// so it can be exported with a changed length or split into temp files.
    /// </summary>
    public class LayerInfo : PSDSection
    {
        /// <summary>
        /// Kept with its sign as read and written back unchanged; every loop uses its magnitude, so
        /// -3 and 3 both mean three records.
        /// </summary>
        private short layerCount;
        private List<LayerRecord> layers = new List<LayerRecord>();

        private List<LayerPixelData> imageLayers = new List<LayerPixelData>();

        /// <summary>
        /// Covers the bytes from the end of the last record to the end of the block and is exported
        /// as a copied range, not re-encoded.
        /// </summary>
        private SimplePSDSection layerPixelDataSection;

        public short LayerCount
        {
            get
            {
                return layerCount;
            }
            set
            {
                layerCount = value;
            }
        }

        public List<LayerRecord> Layers
        {
            get
            {
                return layers;
            }
            set
            {
                layers = value;
            }
        }

        public List<LayerPixelData> ImageLayers
        {
            get
            {
                return imageLayers;
            }
            set
            {
                imageLayers = value;
            }
        }

        /// <summary>
        /// StartPos is the offset of the 4-byte length field; Export, GetPayloadBytes and
        /// ExportPayloadBytes seek to StartPos + 4 to skip it.
        /// </summary>
        public LayerInfo(BEBinaryReader reader, PSDSection psdSection, ProgressInfo progressInfo)
        {
            StartPos = reader.Position;
            OriginalLength = reader.ReadInt32();
            NewLength = OriginalLength;
            ParentSection = psdSection;
            // The end is computed after the length is read, so OriginalLength counts only the
            // bytes after the length field: a field at 100 with length 500 ends the block at 604.
            long lay_info_stt_position = reader.BaseStream.Position + OriginalLength;

            try
            {
                layerCount = reader.ReadInt16();

                int lc_ = (layerCount >= 0 ? layerCount: -layerCount);

                for (int i = 0; i < lc_; i++)
                {

                    LayerRecord layer = new LayerRecord(reader, this);
                    layers.Add(layer);

                    progressInfo.SetProgressRatio(reader.GetPositionPercentage());
                }

                // Whatever the records did not consume becomes the pixel-data range; if they
                // filled the block exactly, its length is 0.
                layerPixelDataSection = new SimplePSDSection(reader.Position,
                    (int)(lay_info_stt_position - reader.Position));

            }
            finally
            {
                // In the finally block the reader always lands on the block end, even when a
                // record throws, and the exception still reaches the caller.
                reader.BaseStream.Position = lay_info_stt_position;
            }

        }

        /// <summary>
        /// Reads one layer block and dumps two raw files beside the given path prefix: the count
        /// plus record bytes, and the rest of the block up to its end.
        /// </summary>
        public static void ReadAndWriteSection(BEBinaryReader reader, string path)
        {
            IFileSystem fileSys = DocConverterFileSystem.Default;
            var psdSection = new List<LayerRecord>();
            var imageLayers = new List<LayerPixelData>();

            int originalLength = reader.ReadInt32();
            // Taken after the length field, so the records file starts with the 2-byte layer
            // count.
            long layerInfoStartPosition = reader.Position;
            long layerInfoEndPosition = reader.BaseStream.Position + originalLength;
            int layerCount;
            long layerRecordsEndPosition;

            // The count is widened to int before Math.Abs; taking the absolute value of
            // short.MinValue as a short would throw an OverflowException.
            layerCount = Math.Abs((int) reader.ReadInt16());
            for (int i = 0; i < layerCount; i++)
            {
                LayerRecord layer = new LayerRecord(reader);
                psdSection.Add(layer);
            }

            layerRecordsEndPosition = reader.Position;

            //Write Layer Records
            using (var stream = fileSys.FileStream.New(path + "LayerInfo_Records.txt", System.IO.FileMode.Create))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    // Seeks back to copy the exact bytes the record parsing just walked over.
                    reader.Position = layerInfoStartPosition;
                    writer.Write(reader.ReadBytes((int)(layerRecordsEndPosition - layerInfoStartPosition)));
                }
            }

            //Read channel image data
            try
            {
                for (int i = 0; i < layerCount; i++)
                {
                    // Stops parsing once the block end is reached; setting i to layerCount ends
                    // the loop on the next check.
                    if (reader.Position >= layerInfoEndPosition)
                    {
                        i = layerCount;
                        continue;
                    }
                    LayerPixelData layer = new LayerPixelData(psdSection[i], reader);
                    imageLayers.Add(layer);
                }
            }
            catch (Exception)
            {
                // Any parse failure is swallowed, and the second dump below still runs from the
                // records end to the block end.
                reader.BaseStream.Position = layerInfoEndPosition;
            }

            using (var stream = fileSys.FileStream.New(path + "Layers_LayerInfo_ChannelImageData.txt", System.IO.FileMode.Create))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    reader.Position = layerRecordsEndPosition;
                    writer.Write(reader.ReadBytes((int)(layerInfoEndPosition - layerRecordsEndPosition)));
                }
            }
        }

        /// <summary>
        /// Copies the body of a length-prefixed section, without its 4-byte length, to the file at
        /// path.
        /// </summary>
        public static void SimpleReadAndWriteSection(BEBinaryReader reader, string path)
        {
            IFileSystem fileSys = DocConverterFileSystem.Default;

            using (var stream = fileSys.FileStream.New(path, System.IO.FileMode.Create))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    int originalLength = reader.ReadInt32();
                    byte[] b = reader.ReadBytes(originalLength);
                    writer.Write(b);
                }
            }
        }

        /// <summary>
        /// Writes NewLength in place of the length read, then the count, each record and the copied
        /// pixel range. If fewer bytes came out than NewLength, zero bytes fill the gap: NewLength
        /// 600 with 590 written adds 10.
        /// </summary>
        public override void Export(BEBinaryWriter writer, BEBinaryReader reader)
        {
            reader.Position = StartPos + 4;
            writer.Write(NewLength);
            // Measured after the length field, so the written count matches the constructor's
            // meaning of the length.
            long startOffset = writer.Position;

            writer.Write(layerCount);

            int lc_ = (layerCount >= 0 ? layerCount : -layerCount);
            for (int i = 0; i < lc_; i++)
            {
                layers[i].Export(writer, reader);

            }

            layerPixelDataSection.Export(writer, reader);

            long endOffset = writer.Position;
            long writtenLength = endOffset - startOffset;
            if (writtenLength != NewLength)
            {
                int padding = (int)(NewLength - writtenLength);
                writer.WriteNullBytes(padding);
            }
        }

        /// <summary>
        /// Rebuilds the block in memory. Each record's payload is concatenated, then the new
        /// length, the count, the payloads and the pixel range are written. Payloads of 300 bytes
        /// and a 1000-byte pixel range give a length of 2 + 300 + 1000 = 1302.
        /// </summary>
        public override byte[] GetPayloadBytes(BEBinaryReader reader)
        {
            reader.Position = StartPos + 4;
            var stream = new MemoryStream();
            byte[] buffer;
            using (var writer = new BEBinaryWriter(stream))
            {
                int lc_ = (layerCount >= 0 ? layerCount : -layerCount);
                for (int i = 0; i < lc_; i++)
                {
                    byte[] payload = layers[i].GetPayloadBytes(reader);
                    writer.Write(payload);
                }
            }

            buffer = stream.ToArray();
            var stream2 = new MemoryStream();
            using (var writer = new BEBinaryWriter(stream2))
            {
                // The 2 counts the layer-count field; the length field itself is excluded,
                // matching the constructor.
                writer.Write((int)(2 + buffer.Length + layerPixelDataSection.OriginalLength));
                writer.Write(layerCount);
                writer.Write(buffer);
                layerPixelDataSection.Export(writer, reader);
            }


            return stream2.ToArray();
        }

        private byte[] getErasedPixelDataSection()
        {
            var stream = new MemoryStream();
            using (var writer = new BEBinaryWriter(stream))
            {
                int lc_ = (layerCount >= 0 ? layerCount : -layerCount);
                for (int i = 0; i < lc_; i++)
                {
                    LayerPixelData lpd = new LayerPixelData(layers[i]);
                    lpd.Export(writer);
                }
            }
            return stream.ToArray();
        }

        /// <summary>
        /// Splits the rebuilt block into three temp files: pre-layerinfo.mrd holds the length and
        /// count, layerinfo.mrd the record payloads, and post-layerinfo.mrd the pixel range. The
        /// return value is their combined size. With 300 payload bytes and 1000 pixel bytes the
        /// header length reads 1302 and the method returns 300 + 6 + 1000 = 1306.
        /// </summary>
        public int ExportPayloadBytes(BEBinaryReader reader, string tempFolder, ProgressInfo progressInfo)
        {
            int payLoadLenght = 0;

            string name = System.IO.Path.Combine(tempFolder, "layerinfo.mrd");
            using (var stream = fileSystem.FileStream.New(name, System.IO.FileMode.Create))
            {
                using (var writer = new BEBinaryWriter(stream))
                {
                    reader.Position = StartPos + 4;
                    int lc_ = (layerCount >= 0 ? layerCount : -layerCount);
                    for (int i = 0; i < lc_; i++)
                    {
                        byte[] buffer = layers[i].GetPayloadBytes(reader);
                        writer.Write(buffer);
                        progressInfo.SetProgressRatio(reader.GetPositionPercentage());
                    }
                    // Read before the writer is disposed, so it gives the record payload bytes
                    // written so far.
                    payLoadLenght = (int)writer.Position;
                }
            }

            string name2 = System.IO.Path.Combine(tempFolder, "pre-layerinfo.mrd");
            using (var stream = fileSystem.FileStream.New(name2, System.IO.FileMode.Create))
            {
                using (var writer = new BEBinaryWriter(stream))
                {
                    writer.Write((int)(2 + payLoadLenght + layerPixelDataSection.OriginalLength));
                    writer.Write(layerCount);
                    // Adds the 6 header bytes (4-byte length plus 2-byte count) to the running
                    // total.
                    payLoadLenght += (int)writer.Position;
                }
            }
            string name3 = System.IO.Path.Combine(tempFolder, "post-layerinfo.mrd");
            using (var stream = fileSystem.FileStream.New(name3, System.IO.FileMode.Create))
            {
                using (var writer = new BEBinaryWriter(stream))
                {
                    layerPixelDataSection.Export(writer, reader, progressInfo);
                    payLoadLenght += (int)writer.Position;
                }
            }

            return payLoadLenght;
        }

    }

    /// <summary>
    /// One layer record, kept as a copied fixed part, a copied middle part and a list of parsed
    /// extra records, so its extra-data length can change on export.
    /// </summary>
    public class LayerRecord : PSDSection
    {
        private Rect containerRect;
        private short numberChannels;
        private List<ChannelLengthInfo> channelsLengthInfo = new List<ChannelLengthInfo>();
        private B4String signature;
        private B4String blendModeKey;
        private byte opacity;
        private byte clipping;
        private byte flags;
        private bool isLayerSet;
        private bool isTextLayer;
        private PString name;
        /// <summary>
        /// Counts the bytes after its own 4-byte field; AdjustLength changes it, and Export writes
        /// it in place of the value read.
        /// </summary>
        private int extraDataLength;
        private List<LayerExtraRecord> layerExtraRecords = new List<LayerExtraRecord>();
        /// <summary>
        /// Filled only when an extra record keyed "lyid" is found; otherwise it stays 0.
        /// </summary>
        public int ID;
        public bool fortyFlags;

        /// <summary>
        /// From the record start through the filler byte: rectangle, channel table, signature,
        /// blend key, opacity, clipping and flags.
        /// </summary>
        private SimplePSDSection beforeExtraData;
        /// <summary>
        /// From just after the extra-data length through the mask, blend ranges and name, up to
        /// where GotoNextSignature stopped.
        /// </summary>
        private SimplePSDSection beforeExtraData2;
        private SimplePSDSection extraData;

        public bool IsLayerSet
        {
            get
            {
                return isLayerSet;
            }
            set
            {
                isLayerSet = value;
            }
        }

        public bool IsTextLayer
        {
            get
            {
                return isTextLayer;
            }
            set
            {
                isTextLayer = value;
            }
        }

        public int ExtraDataLength
        {
            get
            {
                return extraDataLength;
            }
            set
            {
                extraDataLength = value;
            }
        }

        public List<LayerExtraRecord> LayerExtraRecords
        {
            get
            {
                return layerExtraRecords;
            }
            set
            {
                layerExtraRecords = value;
            }
        }

        public Rect ContainerRect
        {
            get
            {
                return containerRect;
            }
            set
            {
                containerRect = value;
            }
        }

        public short NumberChannels
        {
            get
            {
                return numberChannels;
            }
            set
            {
                numberChannels = value;
            }
        }

        public List<ChannelLengthInfo> ChannelsLengthInfo
        {
            get
            {
                return channelsLengthInfo;
            }
            set
            {
                channelsLengthInfo = value;
            }
        }

        public B4String Signature
        {
            get
            {
                return signature;
            }
            set
            {
                signature = value;
            }
        }

        public B4String BlendModeKey
        {
            get
            {
                return blendModeKey;
            }
            set
            {
                blendModeKey = value;
            }
        }

        public byte Opacity
        {
            get
            {
                return opacity;
            }
            set
            {
                opacity = value;
            }
        }

        public byte Clipping
        {
            get
            {
                return clipping;
            }
            set
            {
                clipping = value;
            }
        }

        public byte Flags
        {
            get
            {
                return flags;
            }
            set
            {
                flags = value;
            }
        }

        public PString Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public LayerRecord(BEBinaryReader reader, PSDSection psdSection = null)
        {
            long startpos = reader.Position;
            ParentSection = psdSection;

            containerRect = new Rect(reader);
            numberChannels = reader.ReadInt16();

            for (int i = 0; i < numberChannels; i++)
            {
                ChannelLengthInfo channelLengthInfo = new ChannelLengthInfo(reader);
                channelsLengthInfo.Add(channelLengthInfo);
            }
            signature = new B4String(reader);
            // Any other 4 bytes abort parsing of the whole record.
            if (signature.Value != "8BIM")
            {
                throw new Exception("Bad signature");
            }
            blendModeKey = new B4String(reader);
            opacity = reader.ReadByte();
            clipping = reader.ReadByte();
            flags = reader.ReadByte();
            // The flags are compared for exact equality, not tested bit by bit, so any other
            // combination sets neither field.
            if (flags == 0x38)
            {
                isLayerSet = true;
            }
            else if (flags == 0x28)
            {
                fortyFlags = true;
            }
            // Read only to move past the byte that follows the flags.
            byte filler = reader.ReadByte();

            beforeExtraData = new SimplePSDSection(startpos, (int)(reader.Position - startpos));

            extraDataLength = reader.ReadInt32();
            long beginExtraData = reader.Position;

            LayerMask layerMask = new LayerMask(reader);

            LayerBlendRange layerBlendRange = new LayerBlendRange(reader);

            long pos = reader.Position;
            name = new PString(reader);

            // Extra-data bytes still unread after the name: a length of 200 with 60 consumed
            // leaves 140.
            int positionTotal = extraDataLength - (int)(reader.Position - beginExtraData);

            // Bytes skipped here, up to the next signature, become part of beforeExtraData2 so
            // they are copied unchanged on export.
            LayerExtraRecord.GotoNextSignature(reader);
            beforeExtraData2 = new SimplePSDSection(beginExtraData, (int)(reader.Position - beginExtraData));

            long beginExtraData2 = reader.Position;

            try
            {
                // Reads records until the bytes consumed reach extraDataLength; a record that
                // overshoots makes positionTotal negative and ends the loop.
                while (positionTotal > 0)
                {
                    LayerExtraRecord lay_extra_rec = LayerExtraRecord.ReadLayerExtraRecord(reader);
                    lay_extra_rec.ParentSection = this;
                    layerExtraRecords.Add(lay_extra_rec);
                    positionTotal = extraDataLength - (int)(reader.Position - beginExtraData);

                    if (lay_extra_rec.Key == "lyid")
                    {
                        // The bytes are reversed so that BitConverter, which uses machine order,
                        // reads the big-endian value: 00 00 00 07 gives 7 on a little-endian
                        // machine.
                        byte[] dataReverse = Enumerable.Reverse(lay_extra_rec.Data).ToArray();
                        ID = BitConverter.ToInt32(dataReverse, 0);
                    }
                    else if (lay_extra_rec.Key == "TySh")
                    {
                        IsTextLayer = true;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            extraData = new SimplePSDSection(beginExtraData2, (int)(reader.Position - beginExtraData2));

            // Data receives the bytes from the name through the last extra record, and the reader
            // is then put back at the record end for the next record.
            long pos2 = reader.Position;
            reader.Position = pos;
            Data = reader.ReadBytes((int)(pos2 - pos));
            reader.Position = pos2;
        }

        public void Write(string path)
        {
            using (var stream = fileSystem.FileStream.New(path, System.IO.FileMode.Create))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(Data);
                }
            }

        }

        /// <summary>
        /// Keeps the written extra-data length in step with a resized extra record: 200 with diff
        /// 12 exports as 212.
        /// </summary>
        public override void AdjustLength(int diff)
        {
            extraDataLength += diff;
        }

        /// <summary>
        /// Order matches the source layout: fixed part, length, middle part, then each extra
        /// record.
        /// </summary>
        public override void Export(BEBinaryWriter writer, BEBinaryReader reader)
        {
            beforeExtraData.Export(writer, reader);

            writer.Write(extraDataLength);

            beforeExtraData2.Export(writer, reader);

            for (int i = 0; i < layerExtraRecords.Count; i++)
            {
                layerExtraRecords[i].Export(writer, reader);
            }
        }

        /// <summary>
        /// Builds the record with freshly exported extra records. Its length is their size plus the
        /// middle part, so 150 record bytes and a 40-byte middle part give 190.
        /// </summary>
        public override byte[] GetPayloadBytes(BEBinaryReader reader)
        {
            var stream = new MemoryStream();
            byte[] buffer;
            using (var writer = new BEBinaryWriter(stream))
            {
                for (int i = 0; i < layerExtraRecords.Count; i++)
                {
                    layerExtraRecords[i].MyExport(writer, reader);
                }
            }

            buffer = stream.ToArray();
            var stream2 = new MemoryStream();
            using (var writer = new BEBinaryWriter(stream2))
            {
                beforeExtraData.Export(writer, reader);

                writer.Write(buffer.Length + beforeExtraData2.OriginalLength);
                beforeExtraData2.Export(writer, reader);
                writer.Write(buffer);
            }

            return stream2.ToArray();
        }
    }

    /// <summary>
    /// Length-prefixed block held as raw bytes; a length of 0 reads nothing more.
    /// </summary>
    public class LayerMask : PSDSection
    {
        public LayerMask(BEBinaryReader reader)
        {
            OriginalLength = reader.ReadInt32();
            Data = reader.ReadBytes(OriginalLength);
        }
    }

    public class LayerBlendRange : PSDSection
    {
        public LayerBlendRange(BEBinaryReader reader)
        {
            OriginalLength = reader.ReadInt32();
            Data = reader.ReadBytes(OriginalLength);
        }
    }



    /// <summary>
    /// Channel table entry: a 2-byte id followed by a 4-byte data length, read in that order.
    /// </summary>
    public class ChannelLengthInfo
    {
        private short id;
        private int length;

        public short Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public int Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }

        public ChannelLengthInfo(BinaryReader reader)
        {

            id = reader.ReadInt16();
            length = reader.ReadInt32();
        }
    }


    public class LayerPixelData
    {

        private LayerRecord layer;
        private List<ChannelImageData> channelImages;

        public LayerPixelData(LayerRecord layer)
        {
            this.layer = layer;
        }

        /// <summary>
        /// Rows are Bottom - Top and columns Right - Left, so top 10 and bottom 60 give 50 rows.
        /// One channel per NumberChannels is read back to back.
        /// </summary>
        public LayerPixelData(LayerRecord layer, BEBinaryReader reader)
        {
            this.layer = layer;
            Rect container = layer.ContainerRect;
            int height = container.Bottom - container.Top;
            int width = container.Right - container.Left;

            long startPos = reader.Position;

            channelImages = new List<ChannelImageData>();

            for (int i = 0; i < layer.NumberChannels; i++)
            {
                ChannelImageData imageChannel = new ChannelImageData(height, width, reader);
                channelImages.Add(imageChannel);
            }
        }

        /// <summary>
        /// Channels of a text layer are zeroed before writing.
        /// </summary>
        public void Export(BEBinaryWriter writer)
        {
            foreach (ChannelImageData channelImage in channelImages)
            {
                channelImage.Export(writer, layer.IsTextLayer);
            }

        }
    }

    internal class ChannelImageData
    {
        private short compressionMethod;

        private ImageParser image;

        private int height;
        private int width;
        public ChannelImageData(int height, int width, BEBinaryReader reader)
        {
            this.height = height;
            this.width = width;
            compressionMethod = reader.ReadInt16();

            long pos = reader.Position;

            // Checked before any read or allocation: 50000 by 50000 exceeds int.MaxValue and is
            // rejected.
            if (height < 0 || width < 0 || (long)height * width > int.MaxValue)
            {
                throw new Exception("Invalid layer dimensions");
            }

            long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
            // A lower bound only. RLE needs at least 2 bytes per row for the row counts (100 rows
            // gives 200), and the other modes need height * width bytes.
            long requiredBytes = compressionMethod == 1 ? (long)height * 2 : (long)height * width;
            if (requiredBytes > remaining)
            {
                throw new Exception("Layer channel data exceeds the available data");
            }

            switch (compressionMethod)
            {
                case 0: //Raw Data
                    {
                        image = new RAWParser(width, height, reader);

                    }
                    break;
                case 1: //RLE
                    {
                        image = new RLEParser(width, height, reader);
                    }
                    break;
                // For codes 2 and 3 the bytes are read only to move the reader on; no parser is
                // kept, so image stays unset.
                case 2:
                    {
                        byte[] ZIP_without_prediction = reader.ReadBytes(height * width);
                    }
                    break;
                case 3:
                    {
                        byte[] ZIP_with_prediction = reader.ReadBytes(height * width);
                    }
                    break;
                default:
                    {
                        throw new Exception("Unexpected compression mode");
                    }

            }

        }

        /// <summary>
        /// Writes the 2-byte compression code before the image. Erasing changes the stored bytes,
        /// so later exports of this channel stay zeroed.
        /// </summary>
        public void Export(BEBinaryWriter writer, bool erase)
        {
            writer.Write(compressionMethod);
            if (erase)
            {
                image.Erase();
            }

            image.Export(writer);

        }
    }

    abstract class ImageParser
    {
        public abstract void Export(BEBinaryWriter writer);

        public abstract void Erase();
    }

    /// <summary>
    /// Holds uncompressed channel bytes, one byte per pixel, width * height in all.
    /// </summary>
    class RAWParser : ImageParser
    {
        private byte[] result;

        public byte[] Data
        {
            get
            {
                return result;
            }
        }

        public RAWParser(int width, int height, BEBinaryReader reader)
        {
            var sz = width * height;
            result = reader.ReadBytes(sz);
        }

        /// <summary>
        /// Gives a zero-filled channel of the same size without reading.
        /// </summary>
        public RAWParser(int width, int height)
        {
            result = new byte[width * height];
        }

        public override void Export(BEBinaryWriter memWriter)
        {
            memWriter.Write(result);
        }

        public override void Erase()
        {
            Array.Clear(result, 0, result.Length);
        }
    }

    /// <summary>
    /// Holds RLE channel data as read: a table of 2-byte row sizes, then each row's compressed
    /// bytes.
    /// </summary>
    class RLEParser : ImageParser
    {

        private byte[] result;
        private ushort[] sizeScanLines;

        private byte[][] scanLines;

        private int heigth;

        private int width;

        public RLEParser(int width, int heigth, BEBinaryReader reader)
        {
            this.heigth = heigth;
            this.width = width;

            sizeScanLines = new ushort[heigth];
            scanLines = new byte[heigth][];
            int total = 0;
            for (int i = 0; i < heigth; i++)
            {
                sizeScanLines[i] = reader.ReadUInt16();
                total += sizeScanLines[i];
            }

            for (int i = 0; i < heigth; i++)
            {
                int linewidth = sizeScanLines[i];
                scanLines[i] = reader.ReadBytes(linewidth);
            }
        }

        public byte[] Data
        {
            get
            {
                if (result == null)
                {
                    result = new byte[width * heigth];
                }
                return result;
            }
        }

        /// <summary>
        /// Writes the row-size table unchanged and then the rows, so the output has exactly the
        /// size that was read.
        /// </summary>
        public override void Export(BEBinaryWriter writer)
        {
            for (int i = 0; i < heigth; i++)
            {
                writer.Write(sizeScanLines[i]);
            }

            for (int i = 0; i < heigth; i++)
            {
                writer.Write(scanLines[i]);
            }
        }

        /// <summary>
        /// Zeroes the compressed row bytes but keeps their sizes, so the export length does not
        /// change.
        /// </summary>
        public override void Erase()
        {
            for (int i = 0; i < heigth; i++)
            {
                for (int j = 0; j < scanLines[i].Length; j++)
                {
                    scanLines[i][j] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Four bytes read as one UTF-8 string, used for signatures and keys.
    /// </summary>
    public class B4String
    {
        private string value;

        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        public B4String(BinaryReader reader)
        {
            byte[] bytesStr = reader.ReadBytes(4);
            value = Encoding.UTF8.GetString(bytesStr);
        }

        public override string ToString()
        {
            return value;
        }

    }

    /// <summary>
    /// Read and written as four 4-byte integers in the order top, left, bottom, right, so Write
    /// reproduces what the constructor read.
    /// </summary>
    public class Rect
    {

        private int top;
        private int left;
        private int bottom;
        private int right;

        public int Top
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
            }
        }

        public int Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
            }
        }

        public int Bottom
        {
            get
            {
                return bottom;
            }
            set
            {
                bottom = value;
            }
        }

        public int Right
        {
            get
            {
                return right;
            }
            set
            {
                right = value;
            }
        }

        public Rect(BEBinaryReader reader)
        {
            top = reader.ReadInt32();
            left = reader.ReadInt32();
            bottom = reader.ReadInt32();
            right = reader.ReadInt32();
        }

        public override string ToString()
        {
            string tab = "    ";
            string ret = "";
            ret = "Rect ( " +
            "top = " + top.ToString() + tab +
            "left = " + left.ToString() + tab +
            "bottom = " + bottom.ToString() + tab +
            "right = " + right.ToString() + tab +
            " )";
            return ret;
        }

        public void Write(BEBinaryWriter writer)
        {
            writer.Write(top);
            writer.Write(left);
            writer.Write(bottom);
            writer.Write(right);
        }
    }

    public class PString
    {
        private string value;

        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// One length byte, so the text is at most 255 bytes.
        /// </summary>
        public PString(BinaryReader reader)
        {
            byte lenght = reader.ReadByte();
            byte[] bytesStr = reader.ReadBytes(lenght);
            value = Encoding.UTF8.GetString(bytesStr);
        }

        /// <summary>
        /// After the text, bytes are skipped until the length byte plus text reaches a multiple of
        /// paddingMultiply. Length 5 with multiple 4 skips 2 to total 8, and length 3 skips none. A
        /// multiple of 0 skips nothing.
        /// </summary>
        public PString(BEBinaryReader reader, int paddingMultiply)
        {
            byte lenght = reader.ReadByte();
            byte[] bytesStr = reader.ReadBytes(lenght);
            value = Encoding.UTF8.GetString(bytesStr);
            for (int i = 0; i < paddingMultiply; i++)
            {
                if ((lenght + 1 + i) % paddingMultiply == 0)
                {
                    break;
                }
                reader.ReadByte();
            }
        }

        public override string ToString()
        {
            return value;
        }
    }



    /// <summary>
    /// Text with a 4-byte length prefix, or with a length given by the caller.
    /// </summary>
    class SString
    {
        private string value;
        private int length;

        public int Length
        {
            get
            {
                return length;
            }
        }

        public string Value
        {
            get
            {
                return value;
            }

        }

        public SString(BinaryReader reader)
        {
            length = reader.ReadInt32();

            byte[] bytesStr = reader.ReadBytes(length);
            value = Encoding.UTF8.GetString(bytesStr);
        }

        public SString(BinaryReader reader, int length)
        {
            this.length = length;

            byte[] bytesStr = reader.ReadBytes(length);
            value = Encoding.UTF8.GetString(bytesStr);
        }

        public SString(string val, int i)
        {
            value = val;
            length = i;
        }

        public override string ToString()
        {
            return value;
        }
    }

    /// <summary>
    /// Length is counted in UTF-16 code units of 2 bytes each, and the text is decoded as
    /// big-endian.
    /// </summary>
    public class UString
    {
        private string value;
        private int length;

        public byte[] Data { get; set; }

        public UString(char[] bytesStr)
        {
            length = bytesStr.Length;
            value = new string(bytesStr);
        }

        /// <summary>
        /// Raw bytes are kept in Data so Write can emit exactly what was read; a length of 0 or
        /// less gives an empty value and leaves Data null.
        /// </summary>
        public UString(BEBinaryReader reader)
        {
            long pos = reader.Position;
            length = reader.ReadInt32();
            if (length >= 1)
            {
                Data = reader.ReadBytes(length * 2);

                value = Encoding.BigEndianUnicode.GetString(Data);
            }
            else
            {
                value = "";
            }
            long pos2 = reader.Position;
        }

        public UString(byte[] bytesStr)
        {
            // The first 4 bytes are reversed so BitConverter reads the big-endian length.
            byte[] reverse = bytesStr.Take(4).Reverse().ToArray();
            length = BitConverter.ToInt32(reverse, 0);
            if (length >= 1)
            {
                value = Encoding.BigEndianUnicode.GetString(bytesStr, 4, length * 2);
            }
            else
            {
                value = "";
            }
        }

        /// <summary>
        /// The prefix comes from s.Length: "ab" gives 00 00 00 02 00 61 00 62, 8 bytes in all.
        /// </summary>
        public static byte[] GetBytes(string s)
        {
            byte[] final = new byte[4 + s.Length * 2];
            byte[] lprefix = BitConverter.GetBytes(s.Length);
            Array.Reverse(lprefix);
            Array.Copy(lprefix, final, 4);
            byte[] sbytes = Encoding.BigEndianUnicode.GetBytes(s);
            Array.Copy(sbytes, 0, final, 4, sbytes.Length);
            return final;
        }

        /// <summary>
        /// The prefix uses the stored length while the body and the buffer size come from value.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] final = new byte[4 + value.Length * 2];

            byte[] lprefix = BitConverter.GetBytes(length);
            Array.Reverse(lprefix);
            Array.Copy(lprefix, final, 4);

            byte[] uniencod = Encoding.BigEndianUnicode.GetBytes(value);

            Array.Copy(uniencod, 0, final, 4, uniencod.Length);

            return final;
        }

        public UString(string value, int length)
        {
            this.length = length;
            this.value = value;
        }

        public string Value
        {
            get
            {
                return value;
            }

        }

        public override string ToString()
        {
            return value;
        }

        /// <summary>
        /// Prefers the bytes read from the source, and encodes value only when none were kept.
        /// </summary>
        public void Write(BEBinaryWriter writer)
        {
            writer.Write(length);
            writer.Write(Data ?? Encoding.BigEndianUnicode.GetBytes(value));
        }

    }

    /// <summary>
    /// Six doubles, written in the same sequence in which they were read.
    /// </summary>
    public class Matrix2D
    {
        //order is important
        public double M11;
        public double M12;
        public double M13;

        public double M21;
        public double M22;
        public double M23;

        public Matrix2D(BEBinaryReader r)
        {
            M11 = r.ReadDouble();
            M12 = r.ReadDouble();
            M13 = r.ReadDouble();

            M21 = r.ReadDouble();
            M22 = r.ReadDouble();
            M23 = r.ReadDouble(); ;
        }

        public void Write(BEBinaryWriter writer)
        {
            writer.Write(M11);
            writer.Write(M12);
            writer.Write(M13);
            writer.Write(M21);
            writer.Write(M22);
            writer.Write(M23);
        }

    }
}
