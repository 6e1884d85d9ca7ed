/*
 * Defines the converter configuration: it declares fixed chaining flags, writes a minimal XML
 * record of the filter name and configuration version, and supplies one inline tag definition with
 * two required, translatable attributes. Both the saved record and the tag list are built on each
 * call from constants, not from stored state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.TXML
{
    [Serializable]
    public class TXMLConfiguration : DocumentConverterConfigurationBase
    {
        public TXMLConfiguration()
            : base(true, false, false)
        {

        }

        public const string Val_FilterName = "Txml Converter";


        public override ChainingInformation ChainingInformation
        {
            get { return new ChainingInformation(true, false, false, false, true, false, true); }
        }

        public override void CopyData(DocumentConverterConfigurationBase config)
        {
           
        }

        const string Att_Version = "version";


        public override void LoadDataContent(System.IO.Stream stream)
        {
           
        }

        public override void SaveDataContent(System.IO.Stream stream)
        {
            using (Bridarix.Utils.NonClosingStream ncs = new Bridarix.Utils.NonClosingStream(stream))
            {
                using (XmlTextWriter xmlwriter = new XmlTextWriter(ncs, System.Text.Encoding.UTF8))
                {
                    xmlwriter.Formatting = Formatting.Indented;
                    xmlwriter.WriteStartElement("RentaZoFilterConfiguration");
                    xmlwriter.WriteAttributeString("filtername", Val_FilterName);
                    // CurrentVersion is always V1, and enum ToString yields the member name, so
                    // this attribute's value is "V1".
                    xmlwriter.WriteAttributeString(Att_Version, CurrentVersion.ToString());
                    // WriteFullEndElement emits an explicit closing tag although the element has
                    // no content, so the output is an open/close pair rather than a self-closing
                    // element.
                    xmlwriter.WriteFullEndElement();
                }
            }
        }

        internal enum IdmlConfigurationVersions
        {
            V1
        }

        /// <summary>
        /// Fixed at V1, the enum's only member, so every save writes the same version.
        /// </summary>
        IdmlConfigurationVersions CurrentVersion
        {
            get { return IdmlConfigurationVersions.V1; }
        }

        #region IConfiguration Members

        public override bool IsTargetLanguageDependent
        {
            get { return false; }
        }

        public override Object TagList
        {
            get
            {
                // A new list is built on each get, so changes a caller makes to the returned list
                // do not persist between reads.
                List<XmlTag_v2> tags = new List<XmlTag_v2>();
                XmlTag_v2 tag6 = new XmlTag_v2("mq:txml-ut");
                tag6.Inline = true;
                tag6.Placeholder = false;
                tag6.AddAttribute(new XmlAttribute_v2("x") { Required = true, Translatable = AttributeTranslatabilityType.yes });
                tag6.AddAttribute(new XmlAttribute_v2("val") { Required = true, Translatable = AttributeTranslatabilityType.yes });
                tags.Add(tag6);
                return tags;
            }
        }
        #endregion
    }
}
