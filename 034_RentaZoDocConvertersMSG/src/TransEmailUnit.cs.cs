/*
 * Holds the mapping data for one translatable email unit: its id, label id, content type, target
 * text, and optionally subject abbreviations, a header collection index and an indentation value.
 * The public constructors differ by content type, and two of them throw ArgumentException when
 * given the wrong type. SaveTransUnitMapping writes one unit as a single XML element, and
 * LoadTransUnitMappings reads a whole list of them back. Target text is never written, so every
 * loaded unit has an empty TargetText.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace RentaZo.DocConverters.MSG
{
    //When transUnit of type subject is analysed, it is possible that it has limiters
    //LINE#X: or line#X:.
    //No other headers can be abbreviated like this, so we store them for later restoration.
    ///It is possible, that abbreviations aren't on the beggining line. So we have to
    ///store them. They are added at save, and removed at import, to restore the original text.
    public class TransEmailUnit
    {
        public readonly int TransEmailUnitId;
        public int LabelId;
        private string targetText;
        public readonly ContentType TargetType;

        /// <summary>
        /// These element and attribute names are shared by saving and loading, so renaming one
        /// makes already stored mappings unreadable.
        /// </summary>
        private const string Att_TransUnitMapping = "TransUnitMappingInfo";
        private const string Att_TransUnitMappingElement = "TransUnitMappingElement";
        private const string Att_TargetType = "TargetType";
        private const string Att_TransEmailUnitId = "TransEmailUnitId";
        private const string Att_LabelId = "LabelId";
        private const string Att_SubjectAbbreviations = "SubjectAbbreviations";
        private const string Att_HeaderCollectionIndex = "HeaderCollectionIndex";
        private const string Att_IndentValue = "IndentationValue";
        

        public string TargetText
        {
            get
            {
                return targetText;
            } 
        }


        public string SubjectAbbreviations 
        {
            get
            {
                return subjectAbbreviations;
            }
        }

        public string IndentValue { get; set; }

        /// <summary>
        /// Stays empty unless the subject constructor or loading sets it. It is always written out
        /// on save.
        /// </summary>
        private string subjectAbbreviations = string.Empty;

        /// <summary>
        /// The value -1 means the unit is not an entry of a To, Cc or Bcc collection. Only the
        /// index constructor and loading change it.
        /// </summary>
        public int HeaderCollectionIndex { get; } = -1;

        public TransEmailUnit(int transUnitId, int labelId, string text, ContentType type,string indentValue)
        {
            TransEmailUnitId = transUnitId;
            LabelId = labelId;
            targetText = text;
            TargetType = type;
            IndentValue = indentValue;
        }
       

        public TransEmailUnit(int transUnitId, int labelId, string text, ContentType type)
        {
            TransEmailUnitId = transUnitId;
            LabelId = labelId;
            targetText = text;
            TargetType = type;
        }

        /// <summary>
        /// Only MainTo, MainBcc and MainCc are accepted. Any other type throws before the index is
        /// stored.
        /// </summary>
        public TransEmailUnit(int transUnitId, int labelId, string text, ContentType type, int index)
        {
            TransEmailUnitId = transUnitId;
            LabelId = labelId;
            targetText = text;
            TargetType = type;

            if(TargetType != ContentType.MainTo && TargetType != ContentType.MainBcc && TargetType != ContentType.MainCc)
            {
                throw new ArgumentException("Non collection header values should not call this constructor!");
            }

            HeaderCollectionIndex = index;
        }

        /// <summary>
        /// Only MainSubject and SubMailSubject are accepted. Any other type throws before the
        /// abbreviations are stored.
        /// </summary>
        public TransEmailUnit(int transUnitId, int labelId, string text, ContentType type, string subjectAbbreviations,string indentValue)
        {
            TransEmailUnitId = transUnitId;
            LabelId = labelId;
            targetText = text;
            TargetType = type;
            IndentValue = indentValue;

            if (TargetType != ContentType.MainSubject && TargetType != ContentType.SubMailSubject)
            {
                throw new ArgumentException("Non subject texts should not call this constructor!");
            }

            this.subjectAbbreviations = subjectAbbreviations;
        }

        /// <summary>
        /// Used only by LoadTransUnitMappings. It restores each stored field directly, skips the
        /// content type checks of the public constructors, and leaves the text empty because none
        /// is stored.
        /// </summary>
        private TransEmailUnit(int transUnitId, int labelId, ContentType type, string subjectAbbr, int index, string indentValue)
        {
            TransEmailUnitId = transUnitId;
            LabelId = labelId;
            targetText = string.Empty;
            TargetType = type;
            subjectAbbreviations = subjectAbbr;
            HeaderCollectionIndex = index;
            IndentValue = indentValue;
        }

        /// <summary>
        /// The reader must be on a TransUnitMappingInfo start element, or an ArgumentException is
        /// thrown. An empty element yields an empty list. Otherwise it reads until the matching end
        /// element, or until the input ends, collecting one unit per TransUnitMappingElement.
        /// </summary>
        public static List<TransEmailUnit> LoadTransUnitMappings(XmlReader reader)
        {
            int transUnitId = -1;
            int labelId = -1;
            ContentType targetType;
            string subjectAbbreviations = string.Empty;
            int count = -1;
            string indentValue = string.Empty;

            List<TransEmailUnit> list = new List<TransEmailUnit>();

            if (reader.IsStartElement(Att_TransUnitMapping))
            {
                if (reader.IsEmptyElement)
                {
                    return list;
                }

                //Read the nodes
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (reader.Name == Att_TransUnitMappingElement)
                            {
                                // Each numeric attribute is required. A missing or non-numeric
                                // value makes int.Parse throw and aborts the whole load.
                                transUnitId = int.Parse(reader.GetAttribute(Att_TransEmailUnitId));
                                labelId = int.Parse(reader.GetAttribute(Att_LabelId));
                                // The type is stored as the enum's integer value. The cast does
                                // not reject numbers that match no ContentType member.
                                targetType = (ContentType)int.Parse(reader.GetAttribute(Att_TargetType));
                                subjectAbbreviations = reader.GetAttribute(Att_SubjectAbbreviations);
                                count = int.Parse(reader.GetAttribute(Att_HeaderCollectionIndex));
                                // IndentationValue is the only attribute here that may be absent
                                // without causing an error.
                                if (reader.MoveToAttribute(Att_IndentValue))
                                {
                                    indentValue = reader.Value;
                                }
                                list.Add(new TransEmailUnit(transUnitId, labelId, targetType, subjectAbbreviations, count, indentValue));
                            }
                            break;
                        // Only the wrapper's closing tag ends the loop. Other end elements are
                        // passed over.
                        case XmlNodeType.EndElement:
                            if (reader.Name == Att_TransUnitMapping)
                            {
                                return list;
                            }
                            break;
                    }
                }
            }
            else
            {
                throw new ArgumentException("The XmlReader's current node should be an TransUnitMappingInfo node.");
            }
            return list;
        }

        // Save to the XmlWriter.
        public void SaveTransUnitMapping(XmlWriter writer)
        {
            // Writes a single element with no wrapper. To be readable by LoadTransUnitMappings,
            // these elements must sit inside a TransUnitMappingInfo element. Numbers are written
            // with the invariant culture and the "G" format, and TargetText is not saved.
            writer.WriteStartElement(Att_TransUnitMappingElement);
            writer.WriteAttributeString(Att_TransEmailUnitId, TransEmailUnitId.ToString("G", CultureInfo.InvariantCulture));
            writer.WriteAttributeString(Att_LabelId, LabelId.ToString("G", CultureInfo.InvariantCulture));
            writer.WriteAttributeString(Att_TargetType, ((int)TargetType).ToString("G", CultureInfo.InvariantCulture));
            writer.WriteAttributeString(Att_SubjectAbbreviations, subjectAbbreviations);
            writer.WriteAttributeString(Att_HeaderCollectionIndex, HeaderCollectionIndex.ToString("G", CultureInfo.InvariantCulture));
            writer.WriteAttributeString(Att_IndentValue, IndentValue);
            writer.WriteEndElement();
        }
    }
}
