/*
 * Describes one Easyling translation unit by its id, its page URL and the integer structural
 * labels gathered for it, and moves it to and from a transunitdescriptor XML element. That element
 * has id and url attributes and a structurallabellist child of structurallabel elements. The XML
 * constructor and WriteIntoFile mirror each other, so a written element reads back into an equal
 * descriptor with the same labels. Equality and hashing use the id alone, so descriptors for one
 * unit coincide in sets and dictionaries, and AddStructuralLabelValues lets a caller merge the
 * labels of such duplicates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace RentaZo.CoreStructures
{
    public class ELTransUnitDescriptor
    {
        public const string TransUnitDescriptorString = "transunitdescriptor";
        const string structuralLabelListString = "structurallabellist";
        const string structuralLabelString = "structurallabel";
        const string idAttribute = "id";
        const string urlAttrbiteu = "url";

        public readonly ELTransUnitId EasylingId;
        public readonly string PageUrl;
        /// <summary>
        /// The first constructor keeps the caller's list itself, so adding labels here also changes
        /// that list.
        /// </summary>
        private List<int> structuralLabels;

        /// <summary>
        /// This read only collection contains all the structural label values of the rentaZo rows the present
        /// ELTransUnitDescriptor was created from.
        /// </summary>
        public ReadOnlyCollection<int> StructuralLabels
        {
            get
            {
                // A fresh copy is made on each get, so a collection taken earlier does not show
                // labels added later.
                return new ReadOnlyCollection<int>(structuralLabels.ToList());
            }
        }

        public ELTransUnitDescriptor(ELTransUnitId easylingId, string url, List<int> structuralLabels)
        {
            this.EasylingId = easylingId;
            this.PageUrl = url;
            this.structuralLabels = structuralLabels;
        }

        /// <summary>
        /// The reader must sit on the transunitdescriptor element or on one of its attributes; a
        /// wrong element name or a missing id or url throws. On return the reader rests on the
        /// element's end tag, or on the element itself when it is self-closing.
        /// </summary>
        public ELTransUnitDescriptor(XmlTextReader reader)
        {
            structuralLabels = new List<int>();
            reader.MoveToElement();
            if (reader.LocalName != TransUnitDescriptorString)
            {
                throw new Exception("Unexpected element found in easyling preview file!");
            }
            if (reader.MoveToAttribute(idAttribute))
            {
                EasylingId = new ELTransUnitId(reader.Value);
            }
            else
            {
                throw new Exception("transunitdescriptor element does not contain an id attribute!");
            }
            reader.MoveToElement();
            if (reader.MoveToAttribute(urlAttrbiteu))
            {
                PageUrl = reader.Value;
            }
            else
            {
                throw new Exception("transunitdescriptor element does not contain an url attribute!");
            }
            // Back on the element so that IsEmptyElement describes the element and not the url
            // attribute.
            reader.MoveToElement();
            // A self-closing element has no end tag, so without this return the loop below would
            // read on into the following nodes.
            if (reader.IsEmptyElement)
            {
                return;
            }
            while (!reader.EOF)
            {
                reader.Read();
                // Only structurallabellist children are read; other nodes are passed over until
                // the matching end tag.
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == structuralLabelListString)
                {
                    readStructuralLabelList(reader);
                }
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == TransUnitDescriptorString)
                {
                    break; ;
                }
            }
        }

        private void readStructuralLabelList(XmlTextReader reader)
        {
            reader.MoveToElement();
            if (reader.LocalName != structuralLabelListString)
            {
                throw new Exception("Unexpected element found in easyling preview file!");
            }
            if (reader.IsEmptyElement)
            {
                return;
            }
            while (!reader.EOF)
            {
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == structuralLabelString)
                {
                    if (reader.MoveToAttribute(idAttribute))
                    {
                        // int.Parse throws on a non-numeric id, and duplicate labels are kept.
                        structuralLabels.Add(int.Parse(reader.Value));
                        reader.MoveToElement();
                    }
                    else
                    {
                        throw new Exception("structurallabel element does not contain an id attribute!");
                    }
                }
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == structuralLabelListString)
                {
                    break; ;
                }
            }

        }

        public void AddStructuralLabelValues(List<int> labelList)
        {
            structuralLabels.AddRange(labelList);
        }

        /// <summary>
        /// PageUrl and the labels are ignored, so two descriptors for the same id but different
        /// pages are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var descr = obj as ELTransUnitDescriptor;
            return descr != null && Equals(descr.EasylingId, EasylingId);
        }

        public override int GetHashCode()
        {
            return EasylingId.GetHashCode();
        }

        public void WriteIntoFile(XmlTextWriter writer)
        {
            writer.WriteStartElement(TransUnitDescriptorString);
            writer.WriteAttributeString(idAttribute, EasylingId.ToString());
            writer.WriteAttributeString(urlAttrbiteu, PageUrl);
            // The list element is written even with no labels; it then comes out self-closing and
            // reads back as an empty list.
            writer.WriteStartElement(structuralLabelListString);
            foreach (int structuralLabelValue in structuralLabels)
            {
                writer.WriteStartElement(structuralLabelString);
                writer.WriteAttributeString(idAttribute, structuralLabelValue.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Inherits equality by id alone, so project and target language do not tell two instances
    /// apart.
    /// </summary>
    public class ELTransUnitDescriptorWithIdAndTargetLang : ELTransUnitDescriptor
    {
        public readonly string ProjectId;
        public readonly string TargetLanguage;

        public ELTransUnitDescriptorWithIdAndTargetLang(string projectId, string targetLanguage, ELTransUnitId easylingId, string url, List<int> structuralLabels)
            : base(easylingId, url, structuralLabels)
        {
            this.ProjectId = projectId;
            this.TargetLanguage = targetLanguage;
        }
    }
}
