/*
 * Holds the settings for the WorldServer XLIFF filter by handing almost every member to a single
 * CommonWorldServerConverterConfiguration kept in commonConfig. Saving wraps that object's XML in
 * a RentaZoFilterConfiguration element tagged with the filter name and a version. Loading checks
 * that element, the name and the version before passing the reader on. Copying between instances
 * and joining exported documents also go through the shared common configuration.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.WorldServer.Common;
using Bridarix.Utils;
using RentaZo.Common;
using System.IO;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverters.WorldServer
{
    [Serializable]
    public class WorldServerConverterConfiguration : DocumentConverterConfigurationBase, IMultiDocConfig, ICommonWorldServerConfigProvider
    {
        /// <summary>
        /// Created in the constructor and never replaced, so every delegating member below relies
        /// on it existing; CopyData reads the other instance's field directly.
        /// </summary>
        internal CommonWorldServerConverterConfiguration commonConfig;
        
        /// <summary>
        /// Returns the live field itself, so changes made through the result change this
        /// configuration.
        /// </summary>
        public CommonWorldServerConverterConfiguration GetCommonConfig()
        {
            return commonConfig;
        }

        /// <summary>
        /// Written as the filtername attribute on save and compared exactly on load, so changing it
        /// makes previously saved files fail to load.
        /// </summary>
        private const String Val_FilterName = "WorldServerXliff filter";

        private const String Att_Version = "version";

        /// <summary>
        /// Save writes the enum member name (CurrentVersion.ToString() gives "V1") and load matches
        /// that text, so renaming a member breaks existing files.
        /// </summary>
        internal enum WorldServerConfigurationVersions
        {
            V1 = 0
        }

        /// <summary>
        /// Builds a new ChainingInformation object on every read rather than caching one.
        /// </summary>
        public override ChainingInformation ChainingInformation => new ChainingInformation(
            true,           // PreservesTSXLIFF
            false,          // CanWorkWithXLIFF
            false,          // GeneratesXLIFF
            false,          // AcceptsMediaFilesAsInput
            true,           // ParserSupportsIgnoredTags
            false,          // ProvidesContextSegments        
            true);          // SupportsSmartSelection

        public override bool IsTargetLanguageDependent => true;
        
        public WorldServerConverterConfiguration() : base(true, false, false)
        {
            this.commonConfig = new CommonWorldServerConverterConfiguration();
        }

        public override bool IsValidXmlConfig
        {
            get { return commonConfig.IsValidXmlConfig; }
        }

        public override ExITag GetHandledTagPrototype(string name, List<string> attnames)
        {
            return commonConfig.GetHandledTagPrototype(name, attnames);
        }

        public override Object EntityList
        {
            get { return commonConfig.EntityList; }
        }

        public override Object TagList
        {
            get { return commonConfig.TagList; }
        }

        public override List<TagDefinitionElement> GetInlineTagsInfo()
        {
            return commonConfig.GetInlineTagsInfo();
        }

        public override int OutputEncodingKey
        {
            get { return commonConfig.OutputEncodingKey; }
            set { commonConfig.OutputEncodingKey = value; }
        }


        private WorldServerConfigurationVersions CurrentVersion => WorldServerConfigurationVersions.V1;

        /// <summary>
        /// Every failed check throws the same InvalidDataException, so callers cannot tell which
        /// check failed.
        /// </summary>
        public override void LoadDataContent(System.IO.Stream stream)
        {
            using (XmlTextReader r = new XmlTextReader(stream))
            {
                r.WhitespaceHandling = WhitespaceHandling.Significant;

                // ReadToFollowing skips ahead to the first element with this name, wherever it
                // sits in the document.
                if (!r.ReadToFollowing("RentaZoFilterConfiguration"))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                if (!r.MoveToAttribute("filtername"))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                if (r.Value != Val_FilterName)
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                // Only version V1 is allowed
                if (!r.MoveToAttribute(Att_Version))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                WorldServerConfigurationVersions v;
                // The text must match exactly, so "v1" or "V2" is rejected just like a missing
                // attribute.
                switch (r.Value)
                {
                    case "V1":
                        v = WorldServerConfigurationVersions.V1;
                        break;

                    default:
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                switch (v)
                {
                    case WorldServerConfigurationVersions.V1:
                        // The common configuration receives the reader while it is still on the
                        // version attribute of the wrapper element.
                        commonConfig.LoadDataContent(r);
                        break;
                }
            }
        }

        public override void SaveDataContent(System.IO.Stream stream)
        {
            // The writer is disposed before the wrapper, so the writer's final output reaches the
            // wrapper before the wrapper is released.
            using (NonClosingStream ncs = new NonClosingStream(stream))
            using (XmlTextWriter w = new XmlTextWriter(ncs, System.Text.Encoding.UTF8))
            {
                w.Formatting = Formatting.Indented;
                // Wrapper attributes must be written before commonConfig writes any child content,
                // because attributes cannot follow child nodes.
                w.WriteStartElement("RentaZoFilterConfiguration");
                w.WriteAttributeString("filtername", Val_FilterName);
                w.WriteAttributeString(Att_Version, CurrentVersion.ToString());

                commonConfig.SaveDataContent(w);

                // Writes an explicit closing tag even if the common configuration wrote no
                // content.
                w.WriteFullEndElement();
            }
        }

        /// <summary>
        /// A source of another type, or this same instance, is silently ignored. Otherwise the base
        /// fields are copied first, then the common settings.
        /// </summary>
        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            WorldServerConverterConfiguration sourceConfig = config as WorldServerConverterConfiguration;
            if (sourceConfig == null) return;
            if (sourceConfig == this) return;
            base.baseCopyData(sourceConfig);
            this.commonConfig.CopyData(sourceConfig.commonConfig);
        }

        #region IMultiDocConfig Members

        /// <summary>
        /// Passes only the target path and the file list to the static common helper, so
        /// progressContext receives no updates here.
        /// </summary>
        public void UniteExports(string targetFilePath, List<ExportUnitBase.Document> files, IProgressContext progressContext)
        {
            CommonWorldServerConverterConfiguration.UniteExports(targetFilePath, files);
        }
        #endregion
    }
}
