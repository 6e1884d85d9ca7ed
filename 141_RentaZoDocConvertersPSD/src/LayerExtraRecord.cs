/*
 * Parses one tagged block of additional layer data and writes it back. ReadLayerExtraRecord scans
 * for the next "8BIM" signature and keeps any bytes skipped on the way as a before-signature
 * section. It then reads the key and length and builds a TypeToolInfo for TySh or a plain record
 * for any other key. The plain constructor decodes a few keys into named Fields, skips the rest,
 * and keeps the span it consumed as an after-signature section. Export writes the gap, signature,
 * key and length, then either the edited Data or the copied source span.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.DocConverters.PSD
{
    public class LayerExtraRecord : PSDSection
    {
        protected B4String signature;
        protected B4String key;
        protected int dataLength;
        /// <summary>
        /// The bytes between the previous record's end and this record's signature.
        /// </summary>
        protected PSDSection beforeSignature;
        /// <summary>
        /// The payload span as actually consumed on read, which Export copies when the record is
        /// not editable.
        /// </summary>
        protected SimplePSDSection afterSignature;
        /// <summary>
        /// Set only for luni; when true, Export writes Data instead of copying the source bytes.
        /// </summary>
        protected bool editable = false;

        // PROPERTIES
        #region Properties
        public string Signature { get { return this.signature.Value; } set { this.signature.Value = value; } }
        public string Key { get { return this.key.Value; } set { this.key.Value = value; } }
        private List<Field> fields = new List<Field>();
        public List<Field> Fields { get { return fields; } set { fields = value; } }
        public int DataLength { get { return dataLength; } set { this.dataLength = value; } }
        public PSDSection BeforeSignature { get { return beforeSignature; } set { beforeSignature = value; } }
        #endregion

        public LayerExtraRecord()
        {
        }

        /// <summary>
        /// A Signature will be read in, then based on next value design what kind of block is this!
        /// </summary>
        public static LayerExtraRecord ReadLayerExtraRecord(BEBinaryReader reader)
        {
            // The start is taken before the signature scan, so any skipped bytes are measured from
            // here.
            long first = reader.BaseStream.Position;
            GotoNextSignature(reader);

            var beforeSignatureSection = new SimplePSDSection(first, (int)(reader.Position - first));
            var signature = new B4String(reader);
            var key = new B4String(reader);
            int dataLength = reader.ReadInt32();
            // The length is checked against the bytes left in the stream before any payload is
            // read, so a negative or oversized value stops parsing with InvalidDataException.
            if (dataLength < 0 || dataLength > reader.BytesToEnd)
            {
                throw new InvalidDataException("Layer extra record length exceeds the remaining data.");
            }

            // TySh blocks get the TypeToolInfo subtype, which Layer later casts the record to for
            // its text data.
            if (key.Value == "TySh")
            {
                return new TypeToolInfo(reader, signature, key, dataLength, beforeSignatureSection);
            }
            else
            {
                return new LayerExtraRecord(reader, signature, key, dataLength, beforeSignatureSection);
            }
        }

        private LayerExtraRecord(BEBinaryReader reader, B4String sign, B4String key, int datalength, SimplePSDSection beforeSignature)
        {
            this.signature = sign;
            this.key = key;
            this.dataLength = datalength;
            this.beforeSignature = beforeSignature;
            var start = reader.Position;

            // Several keys read a fixed size rather than dataLength: knko, infx and lspf read 4
            // bytes, lclr 8 and fxrp 16. Any rest of the payload stays in the stream, and the next
            // record's signature scan takes it in as that record's before-signature gap.
            switch (key.Value)
            {
                case "Txt2":
                    {
                        var txt2 = reader.ReadBytes(dataLength);

                        try
                        {
                            var structure = new TdtaDocument(txt2, TdtaDocumentType.Txt2);
                            this.Fields.Add(new Field("TDTA",structure));
                        }
                        catch (Exception e)
                        {
                            throw e;
                        }
                        this.OriginalLength = datalength;
                        break;
                    }
                case "luni":
                    {
                        // luni keeps its raw bytes in Data and its decoded string as a field, and
                        // it is the only key marked editable, so the Data that SetName writes is
                        // what gets exported.
                        Data = reader.ReadBytes(dataLength);
                        var value = new UString(Data).Value; 
                        Fields.Add(new Field("luni",value));
                        this.editable = true;
                        break;
                    }
                case "knko":
                    {
                        var knockout = reader.ReadBytes(4);
                        break;
                    }
                case "infx":
                    {
                        reader.ReadBytes(4);
                        break;
                    }
                case "lspf":
                    {
                        var protection = reader.ReadBytes(4);
                        Fields.Add(new Field("lspf", protection));
                        break;
                    }
                case "lclr":
                    {
                        reader.ReadBytes(8);
                        break;
                    }
                case "shmd":
                    {
                        var originalPositionOfShmd = reader.Position;
                        var count = reader.ReadInt32();
                        // Each item takes at least 16 bytes (4 for the signature, 4 for the key, 1
                        // copy flag, 3 unused, 4 for the length), so the count cannot exceed a
                        // sixteenth of the remaining bytes; for example, 100 bytes left allow at
                        // most 6 items.
                        if (count < 0 || count > reader.BytesToEnd / 16)
                        {
                            throw new InvalidDataException("Metadata item count exceeds the remaining data.");
                        }
                        for (int i = 0; i < count; i++)
                        {
                            // Signature
                            var shmdSignature = new B4String(reader);
                            var shmdKey = new B4String(reader);
                            var copy = reader.ReadByte(); // copy
                            var unused = reader.ReadBytes(3);
                            var st1 = reader.ReadInt32(); ;
                            if (st1 < 0 || st1 > reader.BytesToEnd)
                            {
                                throw new InvalidDataException("Metadata item length exceeds the remaining data.");
                            }
                            // Item payloads are read only to move past them, and nothing from them
                            // is kept.
                            var st = reader.ReadBytes(st1);
                        }
                        break;
                    }
                case "lyid":
                    {
                        Data = reader.ReadBytes(datalength);
                        break;
                    }
                case "fxrp":
                    {
                        Data = reader.ReadBytes(16);
                        break;
                    }
                case "Patt":
                    {
                        reader.ReadBytes(dataLength);
                        break;
                    }
                default:
                    {
                        reader.ReadBytes(dataLength);
                        break;
                    }
            }

            // The span runs from the payload start to wherever the case left the reader, so it
            // matches what was consumed, which is not necessarily dataLength.
            afterSignature = new SimplePSDSection(start, (int)(reader.Position - start));
        }

        /// <summary>
        /// Tries each offset from 0 to 300 past the current position for "8BIM", 301 candidates in
        /// all, and throws if none matches.
        /// </summary>
        public static void GotoNextSignature(BEBinaryReader reader)
        {
            long start = reader.Position;
            int counter = 0;
            do
            {
                reader.Position = start + counter;
                var val = new B4String(reader);
                if (val.Value == "8BIM")
                {
                    break;
                }
                else
                {
                    counter++;
                }
            } while (counter <= 300);

            if (counter > 300)
            {
                throw new Exception("Signature not found!");
            }
            // Steps back over the 4 signature bytes just matched, so the caller's gap ends at the
            // signature and the signature can be read again.
            reader.Position -= 4;
        }

        /// <summary>
        /// The source reader is needed because the gap and any non-editable payload are copied from
        /// the original stream.
        /// </summary>
        public override void Export(BEBinaryWriter writer, BEBinaryReader reader)
        {
            beforeSignature.Export(writer, reader);
            writer.Write(signature);
            writer.Write(Key);
            writer.Write(dataLength);
            if (editable == true)
            {
                writer.Write(Data);
            }
            else
            {
                afterSignature.Export(writer, reader);
            }
        }

        public virtual void MyExport(BEBinaryWriter writer, BEBinaryReader reader)
        {
            Export(writer, reader);
        }

        /// <summary>
        /// Only the stored length changes, and the payload bytes are untouched; for example,
        /// DataLength 100 with diff -4 becomes 96.
        /// </summary>
        public override void AdjustLength(int diff)
        {
            DataLength += diff;
        }

        /// <summary>
        /// Returns the value of the first field with that name, or null when there is none, so a
        /// caller cannot tell a missing field from a field holding null.
        /// </summary>
        public object GetFieldById(string id)
        {
            var field = fields.FirstOrDefault(f => f.Variable == id);
            if (field == null) { return null; }
            return field.Value;
        }
    }

    /// <summary>
    /// A named value decoded from a record; Variable is the name that GetFieldById and First
    /// queries elsewhere look up.
    /// </summary>
    public class Field
    {
        object value;
        string variable;

        public object Value { get { return value; } set { this.value = value; } }
        public string Variable { get { return variable; } set { this.variable = value; } }
        public Field(string variable, object value)
        {
            this.variable = variable;
            this.value = value;
        }
    }
}
