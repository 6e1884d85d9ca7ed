/*
 * Abstract root for document converters. It holds the preview flag, the filter name and the
 * segment matcher provider, and leaves configuration handling to subclasses. A converter
 * recognizes its own saved configuration XML when the filtername attribute equals its ToString().
 * The bilingual, multilingual and embedded-configuration flags come from the single
 * ConverterAttribute on the assembly that defines the concrete converter type.
 */
using System;
using System.IO;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework.Legacy
{
    public abstract class ConverterBase: IDocumentConverter
    {
        protected bool createPreview;

        /// <summary>
        /// Exposed read-only through PreviewCreationFailed; only subclasses can store an exception
        /// here.
        /// </summary>
        protected Exception previewCreationFailed;

        private string filterName;

        private ISegmentMatcherProvider segmentMatcherProvider;

        public abstract DocumentConverterConfigurationBase GetDefaultConfiguration(string fileName = null, string[] fileNames = null);
        public abstract DocumentConverterConfigurationBase Configuration { get; set; }
        public abstract ConverterConfiguratorControlBase GetConfigControl();
        public abstract ConverterConfiguratorControlBase CreateConfigControl(string fileName, string[] fileNames = null);

        public abstract bool AvailableForNewFilterConfigResourceCreation { get; }

        public bool CanEmitBreakingWS { get; set; }

        public abstract bool IsMyConfiguration(DocumentConverterConfigurationBase configuration);

        /// <summary>
        /// Finds the first element named RentaZoChainedFilterConfiguration or
        /// RentaZoFilterConfiguration and compares its filtername attribute with this converter's
        /// ToString(). A missing element or attribute, or any read error, gives false. The null
        /// XmlResolver keeps external resources from being fetched.
        /// </summary>
        public virtual bool IsMyConfiguration(TextReader xmlConfigReader)
        {
            try
            {
                XmlTextReader reader = new XmlTextReader(xmlConfigReader);
                reader.XmlResolver = null;
                bool gotFilterName = false;
                // Stops on the first matching element, so the reader is still positioned on it
                // when its attributes are read below; elements before it are skipped.
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "RentaZoChainedFilterConfiguration" || reader.Name == "RentaZoFilterConfiguration")
                        {
                            gotFilterName = true;
                            break;
                        }
                    }
                }
                if (!gotFilterName)
                    return false;

                if (!reader.MoveToAttribute("filtername"))
                    return false;

                // Object.ToString() gives the full type name unless a subclass overrides it.
                // Example: a converter whose ToString() is "A.B" matches
                // <RentaZoFilterConfiguration filtername="A.B">.
                return reader.Value == this.ToString();
            }
            catch
            {
                return false;
            }
        }

        public bool CreatePreview { get { return createPreview; } set { createPreview = value; } }

        public Exception PreviewCreationFailed { get { return previewCreationFailed; } }

        public string FilterName { get { return filterName; } set { filterName = value; } }

        public ISegmentMatcherProvider SegmentMatcherProvider { get { return segmentMatcherProvider; } set { segmentMatcherProvider = value; } }

        /// <summary>
        /// Each read scans the attributes of the assembly that defines the runtime type, not of
        /// this base class, and returns the first ConverterAttribute's flag. An assembly without
        /// one raises ApplicationException. HasSpetialConfigForEmbeddedDocs and IsMultilingual work
        /// the same way.
        /// </summary>
        public bool IsBilingual 
        {
            get 
            {
                foreach (Attribute attribute in this.GetType().Assembly.GetCustomAttributes(true))
                {
                    ConverterAttribute ca = attribute as ConverterAttribute;
                    if (ca != null)
                    {
                        return ca.IsBilingual;
                    }
                }
                throw new ApplicationException("There should have been a converter attribute in the assembly.");
            }
        }


        public bool HasSpetialConfigForEmbeddedDocs
        {
            get
            {
                foreach (Attribute attribute in this.GetType().Assembly.GetCustomAttributes(true))
                {
                    ConverterAttribute ca = attribute as ConverterAttribute;
                    if (ca != null)
                    {
                        return ca.HasSpetialConfigForEmbeddedDocs;
                    }
                }
                throw new ApplicationException("There should have been a converter attribute in the assembly.");
            }
        }

        public bool IsMultilingual
        {
            get
            {
                foreach (Attribute attribute in this.GetType().Assembly.GetCustomAttributes(true))
                {
                    ConverterAttribute ca = attribute as ConverterAttribute;
                    if (ca != null)
                    {
                        return ca.IsMultilingual;
                    }
                }
                throw new ApplicationException("There should have been a converter attribute in the assembly.");
            }
        }

        /// <summary>
        /// Default asks for the ordinary default configuration with no sample files; override it to
        /// give embedded documents different settings.
        /// </summary>
        public virtual DocumentConverterConfigurationBase GetDefaultConfigurationForEmbeddedDocs()
        {
            return GetDefaultConfiguration(null, null);
        }
        
    }
}
