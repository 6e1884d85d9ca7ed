/*
 * Holds the settings of a flood filter: its name and an XmlFilterConfiguration_v2 whose tag list
 * is loaded on demand from an embedded resource. LoadDataContent and SaveDataContent read and
 * write one RentaZoFilterConfiguration element, and its filtername, version and floodfilter
 * attributes carry the state, so a saved configuration reads back with the same filter name.
 * CopyData and the two-argument constructor set the same two fields directly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.XmlFloodBase
{
    [Serializable]
    public class XmlFloodConfigBase : DocumentConverterConfigurationBase
    {
        /// <summary>
        /// Marker that SaveDataContent writes into the filtername attribute and LoadDataContent
        /// requires there; the converter's IsMyConfiguration compares against the same literal
        /// text.
        /// </summary>
        public const string Val_XmlFloodFilter = "XmlFlood filter";
        private string filterName;
        private const string Att_Version = "version";

        public string FilterName
        {
            set
            {
                this.filterName = value;
            }
            get
            {
                return this.filterName;
            }
        }
        public override ChainingInformation ChainingInformation
        {
            get
            {
                // A new instance with the same fixed flags is built on every read.
                return new ChainingInformation(true, true, true, false, true, false, false);
            }
        }
        public override object TagList
        {
            get
            {
                // The XML configuration is loaded at most once per instance, on the first read
                // when neither the constructor nor CopyData has supplied one. The resource name
                // follows the runtime type's namespace and is looked up in that type's assembly,
                // so a derived class in namespace N must embed N.xmlfilterconfig.xml.
                bool flag = this.Xmlconfig == null;
                if (flag)
                {
                    this.Xmlconfig = new XmlFilterConfiguration_v2();
                    using (Stream stream = base.GetType().Assembly.GetManifestResourceStream(base.GetType().Namespace + ".xmlfilterconfig.xml"))
                    {
                        this.Xmlconfig.LoadDataContent(stream);
                    }
                }
                return this.Xmlconfig.TagList;
            }
        }

        private XmlFilterConfiguration_v2 Xmlconfig { get; set; }

        protected XmlFloodConfigBase()
            : base(true, true, false)
        {
        }
        /// <summary>
        /// Takes both values as given, after the parameterless constructor has run.
        /// </summary>
        protected XmlFloodConfigBase(string filterName, XmlFilterConfiguration_v2 xmlconfig)
            : this()
        {
            this.filterName = filterName;
            this.Xmlconfig = xmlconfig;
        }
        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            // Input of any other type, or null, leaves this instance unchanged.
            XmlFloodConfigBase xmlFloodConfigBase = config as XmlFloodConfigBase;
            bool flag = xmlFloodConfigBase == null;
            if (!flag)
            {
                this.filterName = xmlFloodConfigBase.filterName;
                this.Xmlconfig = xmlFloodConfigBase.Xmlconfig;
            }
        }
        public override void LoadDataContent(Stream stream)
        {
            using (XmlTextReader xmlTextReader = new XmlTextReader(stream))
            {
                // A null resolver keeps the reader from fetching external entities or DTDs.
                xmlTextReader.XmlResolver = null;
                xmlTextReader.WhitespaceHandling = WhitespaceHandling.Significant;
                // Reads forward to the first RentaZoFilterConfiguration element anywhere in the
                // stream; its attributes decide everything below, and any missing or mismatched
                // one raises InvalidDataException.
                bool flag = !xmlTextReader.ReadToFollowing("RentaZoFilterConfiguration");
                if (flag)
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
                bool flag2 = !xmlTextReader.MoveToAttribute("filtername");
                if (flag2)
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                // Only two filtername values pass: the flood marker goes on to the version check,
                // while XML Filter returns early and leaves filterName as it was; any other value
                // throws.
                if (xmlTextReader.Value != Val_XmlFloodFilter)
                {
                    if(xmlTextReader.Value == "XML Filter")
                    { 
                        //We load the empty configuration. No need to do anything.
                        return;
                    }
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                // Only version v1 is accepted; for example version="v2" throws before floodfilter
                // is read.
                bool flag3 = !xmlTextReader.MoveToAttribute("version");
                if (flag3)
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
                string value = xmlTextReader.Value;
                bool flag4 = value != "v1";
                if (flag4)
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
                bool flag5 = value != "v1";
                if (!flag5)
                {
                    // The floodfilter attribute becomes the filter name.
                    xmlTextReader.MoveToAttribute("floodfilter");
                    this.filterName = xmlTextReader.Value;
                }
            }
        }
        public override void SaveDataContent(Stream stream)
        {
            // The XmlTextWriter is disposed at the end of its block, which also closes the stream
            // it writes to; here that stream is the NonClosingStream wrapper rather than the
            // caller's stream itself.
            using (NonClosingStream nonClosingStream = new NonClosingStream(stream))
            {
                using (XmlTextWriter xmlTextWriter = new XmlTextWriter(nonClosingStream, Encoding.UTF8))
                {
                    xmlTextWriter.Formatting = Formatting.Indented;
                    // For filterName Foo this produces <RentaZoFilterConfiguration
                    // filtername="XmlFlood filter" version="v1"
                    // floodfilter="Foo"></RentaZoFilterConfiguration>, the shape LoadDataContent
                    // expects; the XML filter configuration itself is not written.
                    xmlTextWriter.WriteStartElement("RentaZoFilterConfiguration");
                    xmlTextWriter.WriteAttributeString("filtername", "XmlFlood filter");
                    xmlTextWriter.WriteAttributeString("version", "v1");
                    xmlTextWriter.WriteStartAttribute("floodfilter");
                    xmlTextWriter.WriteValue(this.filterName);
                    xmlTextWriter.WriteEndAttribute();
                    xmlTextWriter.WriteFullEndElement();
                }
            }
        }
    }
}
