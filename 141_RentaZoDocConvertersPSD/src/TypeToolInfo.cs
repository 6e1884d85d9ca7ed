/*
 * Reads and rewrites a type tool layer record: the constructor reads versions, a transform, the
 * text descriptor, then the warp descriptor and bounds, and jumps to the end given by the data
 * length. Descriptor reads a counted list of Items; each Item reads one typed value and records
 * its byte range so it can be copied back from the source reader. Export writes the record with
 * the text descriptor as parsed and copies the tail from the warp descriptor on. MyExport
 * re-serializes the text descriptor, regenerating tdta payloads from their parsed documents, and
 * recomputes the record length.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.PSD
{
    public class TypeToolInfo : LayerExtraRecord
    {
        short version;
        Matrix2D transfom;
        short textVersion;
        int descVersion;
        Descriptor textData;
        short warpVersion;
        int descVersion2;
        Descriptor warpData;
        Rect area;

        public short Version
        {
            get { return version; }
            set { version = value; }
        }

        public Matrix2D Transfom
        {
            get { return transfom; }
            set { transfom = value; }
        }

        public short TextVersion
        {
            get { return textVersion; }
            set { textVersion = value; }
        }

        public int DescVersion
        {
            get { return descVersion; }
            set { descVersion = value; }
        }

        public Descriptor TextData
        {
            get { return textData; }
            set { textData = value; }
        }

        public short WarpVersion
        {
            get { return warpVersion; }
            set { warpVersion = value; }
        }

        public int DescVersion2
        {
            get { return descVersion2; }
            set { descVersion2 = value; }
        }

        public Descriptor WarpData
        {
            get { return warpData; }
            set { warpData = value; }
        }

        public Rect Area
        {
            get { return area; }
            set { area = value; }
        }

        /// <summary>
        /// Reading starts after the data length and must follow this field order. The warp
        /// descriptor and bounds are parsed only to move past them: afterSignature covers from the
        /// warp descriptor's start to pos + dataLength, so any bytes after the bounds are kept too.
        /// </summary>
        public TypeToolInfo(BEBinaryReader reader, B4String sign, B4String key, int datalength, SimplePSDSection beforeSignature)
        {

            this.signature = sign;
            this.key = key;
            this.dataLength = datalength;
            this.beforeSignature = beforeSignature;
            long pos = reader.Position;
            reader.Position = pos;

            this.version = reader.ReadInt16();
            this.transfom = new Matrix2D(reader);
            this.textVersion = reader.ReadInt16();
            this.descVersion = reader.ReadInt32();
            this.textData = new Descriptor(reader, false);

            long currentPosition = reader.Position;
            reader.Position = currentPosition;
            this.warpVersion = reader.ReadInt16();
            this.descVersion2 = reader.ReadInt32();
            long descStart = reader.Position;
            this.warpData = new Descriptor(reader, false);
            this.area = new Rect(reader);
            // Jumps to the record's end whatever the parsers consumed, so the next record starts
            // at the right place.
            reader.Position = pos + this.dataLength;
            this.afterSignature = new SimplePSDSection(descStart, (int)(reader.Position - descStart));

        }

        /// <summary>
        /// Writes the stored dataLength unchanged, so the text descriptor is expected to keep its
        /// original size on this path.
        /// </summary>
        public override void Export(BEBinaryWriter writer, BEBinaryReader reader)
        {
            this.beforeSignature.Export(writer, reader);

            writer.Write(this.signature);
            writer.Write(this.Key);
            writer.Write(this.dataLength);
            writer.Write(this.version);
            this.transfom.Write(writer);
            writer.Write(this.textVersion);
            writer.Write(this.descVersion);
            this.textData.Write(writer, reader);
            writer.Write(this.warpVersion);
            writer.Write(this.descVersion2);
            this.afterSignature.Export(writer, reader);
        }

        /// <summary>
        /// The text descriptor is serialized into memory first because its size can change after
        /// editing and the record length has to be written before it.
        /// </summary>
        public override void MyExport(BEBinaryWriter writer, BEBinaryReader reader)
        {
            byte[] textDatabytes;
            using (System.IO.MemoryStream mem = new System.IO.MemoryStream())
            {
                using (BEBinaryWriter memwriter = new BEBinaryWriter(mem))
                {
                    this.textData.MyWrite(memwriter, reader);
                }
                textDatabytes = mem.ToArray();
            }

            this.beforeSignature.Export(writer, reader);

            // The fixed 56, plus the text descriptor bytes, plus 2 and 4 for the warp version and
            // warp descriptor version, plus the copied tail: a 1000-byte descriptor and a 300-byte
            // tail give 56 + 1000 + 2 + 4 + 300 = 1362.
            int cleanRecordSize = 56 + textDatabytes.Length + 2 + 4 + this.afterSignature.OriginalLength;

            writer.Write(this.signature);
            writer.Write(this.Key);
            writer.Write(cleanRecordSize);
            writer.Write(this.version);
            this.transfom.Write(writer);
            writer.Write(this.textVersion);
            writer.Write(this.descVersion);
            writer.Write(textDatabytes);
            writer.Write(this.warpVersion);
            writer.Write(this.descVersion2);
            this.afterSignature.Export(writer, reader);
        }


    }

    /// <summary>
    /// One key-typed value in a descriptor. TEXT items keep their raw value bytes for rewriting and
    /// tdta items keep a parsed TdtaDocument; other values are read only to move the reader and are
    /// re-emitted from their recorded byte range.
    /// </summary>
    public class Item
    {
        private System.IO.Abstractions.IFileSystem fileSystem = DocConverterFramework.Sdk.DocConverterFileSystem.Default;
        public List<Field> Fields = new List<Field>();
        public String Key;
        public String Description;
        public byte[] Data;
        SimplePSDSection dataPsdSection;
        bool editable;
        int classIDlength;

        public Item(BEBinaryReader reader)
        {
            long start = reader.Position;

            classIDlength = reader.ReadInt32();
            // When the first int is zero, a 4-byte Description and the 4-byte Key follow;
            // otherwise the reader steps back so that int is reread as the length of an SString
            // Description.
            if (classIDlength == 0)
            {
                this.Description = new B4String(reader).Value;
                this.Key = new B4String(reader).Value;
            }
            else
            {
                reader.Position -= 4;
                this.Description = new SString(reader).Value;
                this.Key = new B4String(reader).Value;
            }

            long currentPosition = reader.Position;

            // Each case must consume exactly its value's bytes so the next item starts at the
            // right place; values read into locals are discarded. The reference, list and type
            // cases throw, and an unknown key reads nothing.
            switch (this.Key)
            {
                case "obj ":
                    throw new Exception("Implement Reference type item");
                case "Objc":
                    Descriptor d = new Descriptor(reader,false);
                    break;
                case "VlLs":
                    throw new Exception("Implement List type item");
                case "doub":
                    long temp = reader.ReadInt64();
                    this.Fields.Add(new Field("doubleValue", BitConverter.Int64BitsToDouble(temp)));
                    break;
                case "UntF":
                    byte[] bytes = reader.ReadBytes(12);
                    break;
                case "TEXT":
                    string text = new UString(reader).Value;
                    this.Fields.Add(new Field("text", text));
                    this.editable = true;
                    break;
                // Two identifiers, each a 4-byte string after a zero length or a length-prefixed
                // SString otherwise, read only to advance.
                case "enum":
                    int length = reader.ReadInt32();
                    if (length == 0)
                    {
                        var d2 = new B4String(reader).Value;
                    }
                    else
                    {
                        reader.Position -= 4;
                        var d2 = new SString(reader).Value;
                    }
                    int length2 = reader.ReadInt32();
                    if (length2 == 0)
                    {
                        var d2 = new B4String(reader).Value;
                    }
                    else
                    {
                        reader.Position -= 4;
                        var d2 = new SString(reader).Value;
                    }
                    break;
                case "long":
                    int value = reader.ReadInt32();
                    this.Fields.Add(new Field("value", value));
                    break;
                case "bool":
                    byte b = reader.ReadByte();
                    break;
                case "GlbO":
                    Descriptor dglbo = new Descriptor(reader,false);
                    break;
                case "type":
                    throw new Exception("Check this, class structure, should be same as GlbC");
                case "alis":
                    int alissize = reader.ReadInt32();
                    byte[] alisdata = reader.ReadBytes(alissize);
                    break;
                // A size-prefixed payload parsed into a TdtaDocument; a parse failure propagates
                // to the caller.
                case "tdta":
                    int tdtasize = reader.ReadInt32();
                    byte[] tdtadata = reader.ReadBytes(tdtasize);
                    try
                    {
                        var doc = new TdtaDocument(tdtadata, TdtaDocumentType.Tdta);
                        this.Fields.Add(new Field("TDTA", doc));
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    break;
                default:
                    break;
            }
            // For editable items the value bytes are also copied into Data, and the reader is put
            // back at the value's end.
            dataPsdSection = new SimplePSDSection(currentPosition, (int)(reader.Position - currentPosition));
            if (editable)
            {
                long tempPos = reader.Position;
                reader.Position = currentPosition;
                Data = reader.ReadBytes((int)(tempPos - currentPosition));
                reader.Position = tempPos;
            }
        }

        /// <summary>
        /// Both header branches write the same fields; the value is either Data, which a text entry
        /// may have replaced, or the original bytes copied from the source reader.
        /// </summary>
        public void Write(BEBinaryWriter writer, BEBinaryReader reader)
        {
            writer.Write(classIDlength);
            if (classIDlength == 0)
            {
                writer.Write(this.Description);
                writer.Write(this.Key);
            }
            else
            {
                writer.Write(this.Description);
                writer.Write(this.Key);
            }

            if (editable)
            {
                writer.Write(this.Data);
            }
            else
            {
                dataPsdSection.Export(writer, reader);
            }
        }

        /// <summary>
        /// The payload is regenerated from the parsed document with a new length prefix, so edits
        /// to it are saved; First throws when the item has no TDTA field.
        /// </summary>
        public void MyWrite(BEBinaryWriter writer, BEBinaryReader reader)
        {
            var tdta = (this.Fields.First(f => f.Variable == "TDTA").Value as TdtaDocument);

            writer.Write(classIDlength);
            if (classIDlength == 0)
            {
                writer.Write(this.Description);
                writer.Write(this.Key);
            }
            else
            {
                writer.Write(this.Description);
                writer.Write(this.Key);
            }

            byte[] bytes = tdta.GetPayloadBytes();
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }

    }

    public class Descriptor
    {
        private System.IO.Abstractions.IFileSystem fileSystem = DocConverterFramework.Sdk.DocConverterFileSystem.Default;
        public UString Name;
        public UString ClassID;
        public int ItemCount;
        int classIDlength;
        public List<Item> Items;

        /// <summary>
        /// With warp set, the reader seeks the next "warp" marker and reads a count and items; each
        /// failure moves the start two more bytes past the constructor's starting position and
        /// retries, looping until an attempt succeeds. Name and ClassID stay unset on that path.
        /// </summary>
        public Descriptor(BEBinaryReader reader, bool warp)
        {
            if (warp)
            {
                long descStart=reader.Position;
                int plusOffset = 0;
                BinaryHelper.GoToNextOccurrence(reader, "warp");
                bool reading=true;
                while (reading)
                {
                    reading = false;
                    try
                    {
                        this.ItemCount = reader.ReadInt32();
                        this.Items = new List<Item>();
                        for (int i = 0; i < ItemCount; i++)
                        {
                            var item = new Item(reader);
                            this.Items.Add(item);
                        }
                    }
                    catch (Exception)
                    {
                        reading = true;
                        plusOffset += 2;
                        reader.Position = descStart+plusOffset;
                    }
                }
                return;
            }
            long start = reader.Position;
            this.Name = new UString(reader);
            this.classIDlength = reader.ReadInt32();
            // Zero means a 4-character ID; otherwise the value is the number of characters to
            // read.
            if (this.classIDlength == 0)
            {
                B4String temp = new B4String(reader);
                this.ClassID = new UString(temp.Value,4);
            }
            else
            {
                char[] temp2 = reader.ReadChars(this.classIDlength);
                this.ClassID = new UString(temp2);
            }
            this.ItemCount = reader.ReadInt32();
            this.Items = new List<Item>();
            for (int i = 0; i < ItemCount; i++)
            {
                var item = new Item(reader);
                this.Items.Add(item);
            }
        }

        public void Write(BEBinaryWriter writer, BEBinaryReader reader)
        {
            this.Name.Write(writer);
            writer.Write(this.classIDlength);
            if (this.classIDlength == 0)
            {
                writer.Write(this.ClassID.Value);
            }
            else
            {
                this.ClassID.Write(writer);
            }
            writer.Write(this.ItemCount);
            foreach (Item item in this.Items)
            {
                item.Write(writer, reader);
            }
        }

        /// <summary>
        /// Differs from Write only for tdta items, whose regenerated payload can change the
        /// descriptor's size; TypeToolInfo.MyExport measures that size before writing the record
        /// length.
        /// </summary>
        public void MyWrite(BEBinaryWriter writer, BEBinaryReader reader)
        {
            this.Name.Write(writer);
            writer.Write(this.classIDlength);
            if (this.classIDlength == 0)
            {
                writer.Write(this.ClassID.Value);
            }
            else
            {
                this.ClassID.Write(writer);
            }
            writer.Write(this.ItemCount);
            foreach (Item item in this.Items)
            {
                if (item.Key == "tdta")
                {
                    item.MyWrite(writer, reader);
                }
                else
                {
                    item.Write(writer, reader);
                }
            }
        }
    }
}
