/*
 * Builds an editable view of a parsed PSD: one Layer per layer record, each taking its name,
 * hidden and locked state, and text data from the layer's extra records. All layers share a single
 * TextDictionary that receives their text entries, and only after every layer is built does
 * VersionHandler process the text engine documents. SetName writes a new name back into the
 * layer's luni record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.DocConverters.PSD
{
    public class Document
    {
        public List<Layer> Layers;
        public PSDFileStructure PsdFileStructure;
        public PhotoshopVersion Version;
        public TextDictionary TextDictionary;

        /// <summary>
        /// The layers must be filled before ProcessTextEngineDocuments runs, because that call
        /// receives this Document with its complete TextDictionary.
        /// </summary>
        public Document(PSDFileStructure psdFileStructure, ProgressInfo progressInfo)
        {
            PsdFileStructure = psdFileStructure;
            Layers = new List<Layer>();
            TextDictionary = new TextDictionary();
            foreach (var layerRecord in psdFileStructure.LayerAndMask.LayerInfo.Layers)
            {
                Layers.Add(new Layer(layerRecord, TextDictionary));
            }
            VersionHandler.ProcessTextEngineDocuments(psdFileStructure, this);
        }
    }

    public class Layer
    {
        public int ID { get; private set; }
        public int TextIndex { get; private set; }
        public bool IsHidden { get; private set; }
        public bool IsLocked { get; private set; }
        public string Name { get; private set; }
        public bool IsTextLayer { get; private set; }
        public LayerRecord LayerRecord { get; private set; }

        public Layer(LayerRecord layerRec, TextDictionary textDictionary)
        {
            LayerRecord = layerRec;
            IsTextLayer = false;
            ID = layerRec.ID;

            // Flag bit value 2 marks the layer hidden; for example, flags 0x0A have it set and
            // 0x08 do not.
            int flag = (layerRec.Flags & 2);
            if (flag != 0)
            {
                IsHidden = true;
            }
            foreach (var extra in layerRec.LayerExtraRecords)
            {
                if (extra.Key == "luni")
                {
                    // Name stays null when the layer has no luni record, and becomes "-" when the
                    // record has no string field.
                    var val = extra.GetFieldById("luni") as string;
                    Name = val ?? "-";
                }
                else if (extra.Key == "TySh")
                {
                    IsTextLayer = true;
                    TypeToolInfo tysh = (TypeToolInfo)extra;
                    // Check "Text" node and Textindex;
                    foreach (var item in tysh.TextData.Items)
                    {
                        if (item.Key == "TEXT")
                        {
                            TyShTEXTTextEntry textEntry = new TyShTEXTTextEntry(item, this);
                            textDictionary.PlaceTextEntry(textEntry);
                        }
                        else if (item.Key == "tdta")
                        {
                            // Exactly one node must match this path in the TDTA tree, or the
                            // exception below is thrown.
                            List<string> path = new List<string>()
                            {
                                "/EngineDict", "/Editor", "/Text",
                            };
                            var tdta = item.Fields.First(f => f.Variable == "TDTA").Value as TdtaDocument;
                            var par = tdta.FindNodesOnPath(path).ToList();
                            if (par.Count > 1 || par.Count == 0) { throw new Exception("??"); }
                            var tddata = par.FirstOrDefault();

                            TyShTdtaTextEntry textEntry = new TyShTdtaTextEntry(tddata, this);
                            textDictionary.PlaceTextEntry(textEntry);
                        }
                        else if (item.Key == "long" && item.Description == "TextIndex")
                        {
                            // The unboxing cast requires the field to hold a boxed int; a value of
                            // any other numeric type throws InvalidCastException.
                            TextIndex = (int)item.Fields.First(f => f.Variable == "value").Value;
                        }
                    }
                }
                else if (extra.Key == "lspf")
                {
                    var result = extra.GetFieldById("lspf") as byte[];
                    // A first protection byte of 0x80 marks the layer locked.
                    if (result != null && result[0] == 0x80)
                    {
                        IsLocked = true;
                    }
                }
            }
        }

        public void SetName(string newName)
        {
            var lclr = LayerRecord.LayerExtraRecords.FirstOrDefault(k => k.Key == "luni");
            // A layer with no luni record is left as it is, and Name does not change.
            if (lclr == null)
            {
                return;
            }

            // Create a new array of bytes, that are:
            //  - first 4: (UTF-16storedLenth.ToBEbyteArray)
            //  - other 2*n: (UTF-16store.ToBEbyteArray)
            var length = newName.Length;
            byte[] lengthArray = BitConverter.GetBytes(length);
            Array.Reverse(lengthArray);
            byte[] byteName = Encoding.BigEndianUnicode.GetBytes(newName);
            // Length counts UTF-16 code units, which matches BigEndianUnicode's two bytes per
            // unit; for example, "Ab" gives 00 00 00 02 followed by 00 41 00 62, 8 bytes in all.
            byte[] finalMerged = new byte[4 + length * 2];

            lengthArray.CopyTo(finalMerged, 0);
            byteName.CopyTo(finalMerged, 4);
            // luni records are marked editable, so on export they write Data rather than their
            // copied source bytes, and the new name reaches the output.
            lclr.Data = finalMerged;
            Name = newName;
        }

        public override string ToString()
        {
            string outPut = "";
            outPut = $"Name: {Name}, Textlayer:{IsTextLayer}, TextIndex:{TextIndex}";
            return outPut;
        }
    }
}
