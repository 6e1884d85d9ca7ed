/*
 * Pairs a plural form index with a text, such as a formula or a comment label. It is stored as one
 * PluralFormDescription XML element with PluralForm and Description attributes, and is cloneable
 * so configuration lists can be copied item by item.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverters.POFilter
{
    [Serializable]
    class PluralFormDescription : ICloneable
    {
        public int PluralForm { get; set; }

        public string Description { get; set; }

        const string Att_PluralForm = "PluralForm";
        const string Att_Description = "Description";
        internal static string Tag_PluralFormDescription = "PluralFormDescription";

        internal void SaveDataContent(XmlTextWriter writer)
        {
            writer.WriteStartElement(Tag_PluralFormDescription);
            writer.WriteAttributeString(Att_PluralForm, PluralForm.ToString());
            writer.WriteAttributeString(Att_Description, Description);
            writer.WriteEndElement();
        }

        /// <summary>
        /// The reader must be on a PluralFormDescription start element, else ApplicationException
        /// is thrown. Without a PluralForm attribute the reader stays on the element, whose Value
        /// is empty, so int.Parse throws FormatException.
        /// </summary>
        internal static PluralFormDescription LoadDataContent(XmlTextReader reader)
        {
            if (reader.NodeType != XmlNodeType.Element || reader.Name != Tag_PluralFormDescription)
            {
                throw new ApplicationException("Unexpected element");
            }
            PluralFormDescription loaded = new PluralFormDescription();
            reader.MoveToAttribute(Att_PluralForm);
            loaded.PluralForm = int.Parse(reader.Value);
            reader.MoveToAttribute(Att_Description);
            loaded.Description = reader.Value;
            return loaded;
        }

        #region ICloneable Members

        public object Clone()
        {
            return new PluralFormDescription() { PluralForm = this.PluralForm, Description = this.Description };
        }

        #endregion
    }
}
