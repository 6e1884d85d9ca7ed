using System;
using System.IO;
using System.Text;
using System.Xml;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework.Legacy
{
    /// <summary>
    /// It's purpose to be an abstract implementation for the pure DocumentConverterConfiguration.
    /// It was refactored out to avoid version problems in the DocumentConverterFactory and packaging.
    /// Now the DocumentConverterConfiguration class has version-information and modification dates,
    /// but these information must not be saved into the package. For this, I have overridden GetData in 
    /// each classe derived from this class, that lets the package to work with some remaining information.
    /// </summary>
    [Serializable]
    public class DocumentConverterConfigurationBase : IDataWithTimestamp, IConfigurableFilterObject, System.Xml.Serialization.IXmlSerializable
    {
        /// <summary>
        /// These names are matched when comparing XML converter configurations. The element named
        /// by Tag_RentaZoFilterCnfiguration has its "name" attribute ignored there, so changing
        /// the value changes what the comparison strips.
        /// </summary>
        public const string Tag_RentaZoFilterCnfiguration = "RentaZoFilterConfiguration";
        public const string Tag_ChainedRentaZoFilterCnfiguration = "RentaZoChainedFilterConfiguration";
        public const string Att_FilterName = "filtername";
        public const string Att_FloodFilter = "floodfilter";
        /// <summary>
        /// Paragraph-based configs build their own control. Any other config gets a converter from
        /// the factory. That converter creates its control and receives this config, and the
        /// control's state is then set to this same instance.
        /// </summary>
        public IConfigurabelFilterObjectControl GetControl()
        {
            if (this is ParagraphBasedConverterConfigBase)
            {
                return ((ParagraphBasedConverterConfigBase)this).GetConfigControl();
            }
            IDocumentConverter converter = DocumentConverterFactory.GetConverterForConfiguration(this, null);
            converter.CreateConfigControl(null, null);
            converter.Configuration = this;
            ConverterConfiguratorControlBase cfgControl = converter.GetConfigControl();
            cfgControl.ConfigurableObjectState = this;
            return cfgControl;
        }

        public virtual string AdditionalResourceInfoProperty
        {
            get
            {
                return null;
            }
        }
        public virtual System.Collections.Generic.List<string[]> AdditionalResourceInfoPropertyExtensions
        {
            get { return null; }
        }
        /// <summary>
        /// Explicit interface member that forwards to ChainingInformation. That property throws in
        /// this class, so every config reached through IConfigurableFilterObject must override it.
        /// </summary>
        ChainingInformation IConfigurableFilterObject.ChaningInformation
        {
            get { return ChainingInformation; }
        }

        protected bool supportsXmlCommands;
        protected bool supportsBasicFormatings;
        protected bool supportsSuperSubScript;

        /// <summary>
        /// The three capability flags are set only here and through the virtual setters. Super- and
        /// subscript support is off unless requested.
        /// </summary>
        public DocumentConverterConfigurationBase(bool supportsInlineTags, bool supportsBasicFormatting, bool supportsSuperSubScript = false)
        {
            supportsBasicFormatings = supportsBasicFormatting;
            supportsXmlCommands = supportsInlineTags;
            this.supportsSuperSubScript = supportsSuperSubScript;
        }

        /// <summary>
        /// Specifies whether the converter supports the xml commands
        /// </summary>
        public virtual bool SupportsXmlCommands
        {
            get
            {
                return supportsXmlCommands;
            }
            set
            {
                supportsXmlCommands = value;
            }
        }

        /// <summary>
        /// Specifies whether the converter supports the basic formatings
        /// </summary>
        public virtual bool SupportsBasicFormating
        {
            get
            {
                return supportsBasicFormatings;
            }
            set
            {
                supportsBasicFormatings = value;
            }
        }

        /// <summary>
        /// Specifies whether the converter supports the super and subscript formatings
        /// </summary>
        public virtual bool SupportsSuperSubScript
        {
            get
            {
                return supportsSuperSubScript;
            }
            set
            {
                supportsSuperSubScript = value;
            }
        }

        /// <summary>
        /// This property is needed for Word and other proprietary formats. 
        /// We need to know whether or not we need to save the original file
        /// or just save the skeleton and work in editor.cs that way.
        /// For example, for Word the tracked changes are reimported in full mode
        /// and cannot be reimported in clean mode.
        /// </summary>
        public virtual bool NeedsFullSave
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A converter has no encodings in general. They appear with the XML and AML formats.
        /// </summary>
        public virtual int OutputEncodingKey
        {
            // -1 means the filter has no output encoding. The setter ignores every value, so a
            // derived class that has an encoding must override both accessors.
            get { return -1; }
            set { }
        }

        /// <summary>
        /// If you use serializable attributes, this will call your own functions.
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnSerializing]
        public void OnSerializingX(System.Runtime.Serialization.StreamingContext context)
        {
            // Bridges the attribute-based serialization callbacks to the virtual hooks, so derived
            // configs override OnSerializing and OnDeserialized instead of adding their own
            // attributed methods. WriteXml and ReadXml do not go through these.
            this.OnSerializing();
        }

        /// <summary>
        /// If you use serializable attributes, this will call your own functions.
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnDeserialized]
        public void OnDeserializedX(System.Runtime.Serialization.StreamingContext context)
        {
            this.OnDeserialized();
        }


        /// <summary>
        /// Called when the config is serialized. The base class does nothing, buty your
        /// filter can override this function.
        /// </summary>
        public virtual void OnSerializing()
        {
        }

        /// <summary>
        /// Called when the config is deserialized. The base class does nothing, buty your
        /// filter can override this function.
        /// </summary>
        public virtual void OnDeserialized()
        {
        }



        /// <summary>
        /// Filters the PXF should call something here to get the list of the handled tag prototypes in the file.
        /// (Just like in the export pxf routine, which loads converters to check them.)
        /// </summary>
        /// <returns></returns>
        /// <param name="name">The prototype we filter for. Null to get every prototype.</param>
        /// <param name="attnames">The prototype we filter for. Null or empty to get all attribute variations.</param>
        public virtual ExITag GetHandledTagPrototype(string name, System.Collections.Generic.List<string> attnames)
        {
            return null;
        }

        /// <summary>
        /// This flag determines whether the config describes any tags
        /// with contents, therefore, whether it can help with exporting a
        /// skeleton files format to XML.
        /// </summary>
        public virtual bool IsValidXmlConfig
        {
            get
            {
                return false;
            }
        }

        public virtual string Name
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Used during state serialization, if neccessary.
        /// Must be implemented by a filter, like the EPXFFilter.
        /// </summary>
        public virtual object TagList
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Used during state serialization, if neccessary.
        /// Must be implemented by a filter, like the EPXFFilter.
        /// </summary>
        public virtual object EntityList
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// When serializing the config to ftpp, the enum rules can't be sent anymore
        /// So a method should be called before the serialization thatfills the list of enumvalues with
        /// a list of EnumTagHolder.
        /// </summary>
        public virtual System.Collections.Generic.List<TagDefinitionElement> GetInlineTagsInfo()
        {
            return null;
        }

        /// <summary>
        /// A derived class might have a deep copy operator.
        /// </summary>
        /// <param name="config"></param>
        public virtual void CopyData(DocumentConverterConfigurationBase config)
        {
            // Clone relies on this, so any config that is cloned must override CopyData; the base
            // always throws.
            throw new System.Exception("This method should be overwritten.");
        }

        /// <summary>
        /// This function is called by the derived configurator objects to assign the information
        /// contained by the configuration object that is affected by a copy operation.
        /// </summary>
        /// <param name="config"></param>
        protected void baseCopyData(DocumentConverterConfigurationBase config)
        {
            // A null source, or copying onto itself, leaves this object unchanged.
            if (config == null)
            {
                return;
            }
            if (this == config)
            {
                return;
            }
            // Goes through the virtual setters, so derived overrides of the capability flags also
            // take effect on copy. The timestamp travels with the data.
            this.SupportsBasicFormating = config.SupportsBasicFormating;
            this.SupportsSuperSubScript = config.SupportsSuperSubScript;
            this.SupportsXmlCommands = config.SupportsXmlCommands;
            this.Timestamp = config.Timestamp;
        }

        public virtual void PruneAfterImport()
        {
        }

        /// <summary>
        /// If it returns true, we put the ITags to Exit For, if false, you put to EXF.
        /// </summary>
        public virtual bool ShowITagsInPreview
        {
            get
            {
                return true;
            }
        }

        public virtual bool UseRawHTMLModeInPreview
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Derived classes save here!
        /// </summary>
        /// <param name="stream"></param>
        public virtual void SaveDataContent(System.IO.Stream stream)
        {
            // The base throws, so WriteXml and CompareConfigurations fail for any config that does
            // not override this.
            throw new System.NotImplementedException("Derived classes must override.");
        }

        /// <summary>
        /// Derived classes should load their content from the given stream.
        /// </summary>
        /// <param name="stream"></param>
        public virtual void LoadDataContent(System.IO.Stream stream)
        {
            throw new System.NotImplementedException("Derived classes must override.");
        }


        #region IDataWithTimestamp Members

        public virtual ChainingInformation ChainingInformation
        {
            get
            {
                // Throws in the base class; derived configs must supply their own chaining
                // information.
                throw new System.ApplicationException("The chaining informations should be set by the derived configs.");
            }            
        }

        public System.DateTime Timestamp
        {
            // Not part of SaveDataContent. WriteXml stores it in its own element and
            // CompareConfigurations never reads it, so two configs that differ only in timestamp
            // compare equal.
            get;
            set;
        }

        public object Data
        {
            get
            {
                return this;
            }
        }
        #endregion

        public virtual bool IsTargetLanguageDependent
        {
            get { return false; }
        }

        public virtual bool IsRTFBasedDocument
        {
            get { return false; }
        }

        public virtual string ConverterName
        {
            get
            {
                // Reads the first ConverterAttribute on the assembly of the runtime type, so a
                // derived config in another assembly reports that assembly's converter. Throws if
                // the assembly has none.
                foreach (Attribute attr in this.GetType().Assembly.GetCustomAttributes(true))
                {
                    if (attr is ConverterAttribute)
                    {
                        return ((ConverterAttribute)attr).ClassName;
                    }
                }
                throw new System.ApplicationException("There should have been a converter attribute in the assembly.");
            }
        }

        public virtual string LogicalFilterName
        {
            get
            {
                // Returns the text after the last dot, or an empty string when there is no dot or
                // ConverterName fails. Example: "RentaZo.DocConverters.XML.XMLConverter" gives
                // "XMLConverter".
                try
                {
                    string fullName = this.ConverterName;
                    if (string.IsNullOrEmpty(fullName))
                    {
                        return string.Empty;
                    }
                    int lastIndex = fullName.LastIndexOf('.');
                    if (lastIndex == -1)
                    {
                        return string.Empty;
                    }
                    return fullName.Substring(lastIndex + 1);
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        public virtual DocumentConverterConfigurationBase OrigConfig
        {
            get
            {
                return this;
            }
        }

        public virtual bool IsBilingual
        {
            get
            {
                // Same attribute lookup as ConverterName, and it throws the same way when the
                // assembly carries no ConverterAttribute; IsMultilingual and IsTrackChangesCapable
                // follow the same rule.
                foreach (Attribute attr in this.GetType().Assembly.GetCustomAttributes(true))
                {
                    if (attr is ConverterAttribute)
                    {
                        return ((ConverterAttribute)attr).IsBilingual;
                    }
                }
                throw new System.ApplicationException("There should have been a converter attribute in the assembly.");
            }
        }

        public virtual bool IsMultilingual
        {
            get
            {
                foreach (Attribute attr in this.GetType().Assembly.GetCustomAttributes(true))
                {
                    if (attr is ConverterAttribute)
                    {
                        return ((ConverterAttribute)attr).IsMultilingual;
                    }
                }
                throw new System.ApplicationException("There should have been a converter attribute in the assembly.");
            }
        }


        public virtual bool IsTrackChangesCapable
        {
            get
            {
                foreach (Attribute attr in this.GetType().Assembly.GetCustomAttributes(true))
                {
                    if (attr is ConverterAttribute)
                    {
                        return ((ConverterAttribute)attr).IsTrackChangesCapable;
                    }
                }
                throw new System.ApplicationException("There should have been a converter attribute in the assembly.");
            }
        }

        public virtual bool SupportsServerSideOperations
        {
            get
            {
                return true;
            }
        }

        public virtual DocumentConverterConfigurationBase Clone()
        {
            // The clone has the same runtime type and gets its content only through CopyData, so
            // whatever CopyData leaves out is missing from the clone.
            Type cfgType = this.GetType();
            DocumentConverterConfigurationBase theClone = (DocumentConverterConfigurationBase)Bridarix.Utils.ConstructionHelper.ConstructObject(cfgType, null, null);
            theClone.CopyData(this);

            return theClone;

        }

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(System.Xml.XmlReader reader)
        {
            // Mirrors WriteXml: it steps past the wrapper start element, then expects the
            // Timestamp and Data elements in that order.
            reader.Read();
            DateTime ts = reader.ReadElementContentAsDateTime("Timestamp", reader.NamespaceURI);
            string data = reader.ReadElementContentAsString("Data", reader.NamespaceURI);
            reader.ReadEndElement();
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(data);
            using (MemoryStream ms = new MemoryStream(buffer))
            {
                LoadDataContent(ms);
            }
            // Assigned after LoadDataContent, so this value wins over any timestamp the loaded
            // content sets.
            this.Timestamp = ts;
        }

        /// <summary>
        /// This implementation is used by configs that do not implement the
        /// Cloning interface. (In case you want to use these classes in the plugin,
        /// the plugin has to be updated for proper serialization...)
        /// 
        /// This function writes the Serialized contents encoded into UTF-8. No base 64
        /// was used.
        /// </summary>
        /// <param name="writer"></param>
        public virtual void WriteXml(System.Xml.XmlWriter writer)
        { 
            // Timestamp must be written before Data, because ReadXml reads them in that order.
            writer.WriteStartElement("Timestamp");
            writer.WriteValue(Timestamp);
            writer.WriteEndElement();

            writer.WriteStartElement("Data");
            string s;
            using (MemoryStream ms = new MemoryStream())
            {
                SaveDataContent(ms);
                // The saved bytes are stored as text, not base 64. SaveDataContent must write
                // valid UTF-8 for ReadXml to get the same bytes back.
                s = System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
            writer.WriteString(s);
            writer.WriteEndElement();
        }

        #endregion
        #region IXmlSerializable Members

        /// <summary>
        /// This function should be called, when we want to check whether to config should be reexported.
        /// </summary>
        public virtual void ReconfigureForReviewImport()
        {
        }

        /// <summary>
        /// Compares two documentconvertersconfigurations based on their serialized content.
        /// If the content matches, it returns true.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool CompareConfigurations(DocumentConverterConfigurationBase a, DocumentConverterConfigurationBase b)
        {
            using (MemoryStream msA = new MemoryStream())
            {
                using (MemoryStream msB = new MemoryStream())
                {
                    // Only the saved data content is compared, byte for byte. Volatile parts are
                    // stripped first only when both configs belong to the XML converter; a mixed
                    // pair is compared raw.
                    if (a.ConverterName == "RentaZo.DocConverters.XML.XMLConverter" && b.ConverterName == "RentaZo.DocConverters.XML.XMLConverter")
                    {
                        using (MemoryStream msTemp = new MemoryStream())
                        {
                            a.SaveDataContent(msTemp);
                            msTemp.Position = 0;
                            xmlFilterSpecificPreComparisionHack(msA, msTemp);
                            // Clears the shared temp stream so b's content does not follow a's.
                            // Position is reset before each rewrite so the reader starts at the
                            // beginning.
                            msTemp.SetLength(0);
                            b.SaveDataContent(msTemp);
                            msTemp.Position = 0;
                            xmlFilterSpecificPreComparisionHack(msB, msTemp);
                        }
                    }
                    else
                    {
                        a.SaveDataContent(msA);
                        b.SaveDataContent(msB);
                    }
                    // Streams of different length cannot hold equal content, so the byte
                    // comparison is skipped.
                    if (msA.Length != msB.Length)
                    {
                        return false;
                    }
                    msA.Position = 0;
                    msB.Position = 0;
                    byte[] bytesA = msA.ToArray();
                    byte[] bytesB = msB.ToArray();
                    return System.Linq.Enumerable.SequenceEqual<byte>(bytesA, bytesB);
                }
            }
        }

        /// <summary>
        /// Very specific hack to be used only when comparing xml configurations. The reason of this hack is that the
        /// web-plugin editor's session ids are always generated by random. This is fine for the normal scenarios because
        /// the file paths are changed also, so the smart tags are always reinitiated. But we still wanted to compare
        /// the two configs whether they were reval mode or not. For this reason, we just remove the "SampleFileList"
        /// from the configs to make the comparison.
        /// </summary>
        /// <param name="configText"></param>
        /// <param name="helpText"></param>
        private static void xmlFilterSpecificPreComparisionHack(MemoryStream configText, MemoryStream helpText)
        {
            // Copies the XML in helpText into configText, leaving out three things: the
            // SampleFileList subtree, the outputencodingkey attribute of GeneralOptions, and the
            // name attribute of the root config element. Both sides of a comparison go through the
            // same rewrite, so only the equality of the results matters, not their exact form.
            using (System.Xml.XmlReader xrdr = System.Xml.XmlReader.Create(helpText))
            {
                // The writer is disposed at the end of this block, which flushes it into
                // configText before the caller reads the stream's length.
                using (System.Xml.XmlWriter xwriter = System.Xml.XmlWriter.Create(configText))
                {
                    while (!xrdr.EOF)
                    {
                        // Each pass reads one node; the first Read positions the reader on the
                        // first node of the document.
                        xrdr.Read();
                        switch (xrdr.NodeType)
                        {
                            case System.Xml.XmlNodeType.Element:
                                if (xrdr.Name != "SampleFileList")
                                {
                                    xwriter.WriteStartElement(xrdr.Name);
                                    if (xrdr.Name == "GeneralOptions")
                                    {
                                        // At the document level of the config we skip the output encoding, since the revalmode
                                        // does not depend on the encoding change. 
                                        for (int i = 0; i < xrdr.AttributeCount; i++)
                                        {
                                            xrdr.MoveToAttribute(i);
                                            if (xrdr.Name != "outputencodingkey")
                                            {
                                                xwriter.WriteAttributeString(xrdr.Name, xrdr.Value);
                                            }
                                        }
                                    }
                                    else if (xrdr.Name == DocumentConverterConfigurationBase.Tag_RentaZoFilterCnfiguration)
                                    {
                                        // Ditto the name.
                                        for (int i = 0; i < xrdr.AttributeCount; i++)
                                        {
                                            xrdr.MoveToAttribute(i);
                                            if (xrdr.Name != "name")
                                            {
                                                xwriter.WriteAttributeString(xrdr.Name, xrdr.Value);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        xwriter.WriteAttributes(xrdr, true);
                                    }
                                    xrdr.MoveToElement();
                                    // An empty element produces no EndElement node, so it is
                                    // closed here right after its start tag.
                                    if (xrdr.IsEmptyElement)
                                    {
                                        xwriter.WriteEndElement();
                                    }
                                }
                                else
                                {
                                    // Skips a non-empty SampleFileList up to its end tag. The next
                                    // Read in the outer loop then moves past that end tag, so
                                    // nothing of the list is written.
                                    if (!xrdr.IsEmptyElement)
                                    {
                                        while (!xrdr.EOF && (xrdr.NodeType != System.Xml.XmlNodeType.EndElement || xrdr.Name != "SampleFileList"))
                                        {
                                            xrdr.Read();
                                        }
                                    }
                                }
                                break;
                            case System.Xml.XmlNodeType.EndElement:
                                xwriter.WriteEndElement();
                                break;
                            case System.Xml.XmlNodeType.Text:
                            // Comments are written as plain text. Both configs are rewritten the
                            // same way, so this does not affect equality.
                            case System.Xml.XmlNodeType.Comment:
                            case System.Xml.XmlNodeType.Whitespace:
                            case System.Xml.XmlNodeType.SignificantWhitespace:
                                xwriter.WriteString(xrdr.Value);
                                break;
                            case System.Xml.XmlNodeType.ProcessingInstruction:
                            case System.Xml.XmlNodeType.XmlDeclaration:
                                xwriter.WriteProcessingInstruction(xrdr.Name, xrdr.Value);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
