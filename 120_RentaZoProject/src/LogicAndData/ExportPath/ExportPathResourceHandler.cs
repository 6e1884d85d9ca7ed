/*
 * Handles export path rule resources for the resource manager, each holding one rule string and
 * typed as either a File or a Folder rule. The constructor registers the "PathRules" type with a
 * lookup that matches a resource by its rule type name. Rule data is stored as a small XML file
 * and the rule type goes into the registration info, each written and read by a paired save and
 * load method. Deployed default resources are recognised by file name and given fixed GUIDs, and a
 * new default object is copied from the deployed default of the same rule type.
 */
using System;
using System.Text;
using System.Xml;
using RentaZo.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.Project.LogicAndData.ExportPath
{
    using ExportPathResourceInfo = RentaZo.Project.ExportPath.ExportPathResourceInfo;
    using ExportPathRule = RentaZo.Project.ExportPath.ExportPathRule;
    /// <summary>
    /// Resource handler for export path rules.
    ///   The resource type specification is
    ///     - resource data file extension is mqres
    ///     - default resource files are File#def-PathRules and Folder#def-PathRules
    ///     - a rule is either a File or a Folder rule
    /// </summary>
    public class ExportPathResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// The key lambda matches a resource when its RuleType enum name equals the key, so the
        /// keys in use are "File" and "Folder".
        /// </summary>
        public ExportPathResourceHandler()
            : base(new ResourceTypeInfo("PathRules",
            ResourceSharingMode.Atomic, RentaZo.Common.LanguageMode.None, typeof(ExportPathResourceInfo), null,
            true, ResourceAssociationType.Unassociated, ResourceAssociationMultiplicity.Many,
            true, true, resKey => resInfo => ((ExportPathResourceInfo)resInfo).RuleType.ToString() == resKey, ResourceTypeInfo.DefaultDataVersion))
        { }

        public override object CreateDefaultResourceObject(ResourceInfo resInfo)
        {
            // create a defaultPathRuleRes with the same rule type as the resInfo
            string resourceType = "PathRules";
            // Picks the deployed default whose rule type equals the requested one, so a Folder
            // rule gets the Folder default's data.
            ResourceRef deployedDefault = ResourceManager.Instance.GetDeployedDefaultResource(resourceType, ei => ((ExportPathResourceInfo)ei).RuleType == ((ExportPathResourceInfo)resInfo).RuleType);
            ResourceManager.Instance.OpenResourceForReadAll_DeployedDefaultsOnly(resourceType, deployedDefault.Guid);
            try
            {
                return ResourceManager.Instance.GetData(resourceType, deployedDefault.Guid);
            }
            finally
            {
                // Closing in finally releases the opened default even when GetData throws.
                ResourceManager.Instance.ResourceDataManager.CloseResource(deployedDefault.Guid, null);
            }
        }

        public override ResourceInfo CreateResourceInfo(params object[] pars)
        {
            // A null argument array counts as no arguments; one argument must be an
            // ExportPathRuleType value, and more than one throws NotSupportedException.
            switch (pars == null ? 0 : pars.Length)
            {
                case 0:
                    return new ExportPathResourceInfo();
                case 1:
                    return new ExportPathResourceInfo { RuleType = (ExportPathResourceInfo.ExportPathRuleType)pars[0] };
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Save and load both use this element name, so changing it would make existing data files
        /// fail to load.
        /// </summary>
        private const string Tag_ExportPathRuleConfig = "ExporPathRule";
        private const string Tag_Rule = "Rule";

        protected override string GetDataFileNameForNew(ResourceInfo resourceInfo)
        {
            ExportPathResourceInfo ppri = resourceInfo as ExportPathResourceInfo;
            // The name takes the form "File#Name.mqres" or "Folder#Name.mqres", matching the
            // default file names; a File rule named "Web" gives "File#Web.mqres" if
            // removeInvalidCharsFromName keeps every character.
            return string.Format("{0}#{1}.{2}",
                ppri.RuleType == ExportPathResourceInfo.ExportPathRuleType.File ? "File" : "Folder",
                removeInvalidCharsFromName(resourceInfo.Name),
                "mqres");
        }

        public override void SaveDataContent(System.IO.Stream stream, object data)
        {
            using (XmlTextWriter xmlWriter = new XmlTextWriter(stream, Encoding.UTF8))
            {
                xmlWriter.Formatting = Formatting.Indented;
                xmlWriter.WriteStartElement(Tag_ExportPathRuleConfig);
                xmlWriter.WriteStartElement(Tag_Rule);
                xmlWriter.WriteString(((ExportPathRule)data).Rule);
                xmlWriter.WriteEndElement();
                // The output is a single rule element nested inside the root, e.g. the rule text
                // inside a Rule element inside ExporPathRule.
                xmlWriter.WriteFullEndElement();
            }
        }

        public override IDataWithTimestamp LoadDataContent(System.IO.Stream stream, ResourceInfo resourceInfo)
        {
            using (XmlTextReader xmlReader = new XmlTextReader(stream))
            {
                xmlReader.XmlResolver = null;
                // Whitespace-only nodes that are not significant are dropped so they are not
                // mistaken for content.
                xmlReader.WhitespaceHandling = WhitespaceHandling.Significant;
                // The root must come first and the Rule element after it; if either is missing the
                // data counts as corrupt.
                if (!xmlReader.ReadToFollowing(Tag_ExportPathRuleConfig))
                    throw new System.IO.InvalidDataException("Export Path Rule resource data file is corrupt.");
                if (!xmlReader.ReadToFollowing(Tag_Rule))
                    throw new System.IO.InvalidDataException("Export Path Rule resource data file is corrupt.");
                
                return new ExportPathRule(xmlReader.ReadElementContentAsString());
                
            }
        }

        public override void LoadExtraRegistrationInfo(XmlReader xmlReader, ResourceInfo resourceInfo)
        {
            // The reader may already be on the RuleType element; only if it is not does it scan
            // forward, and reaching the end without one throws.
            if (xmlReader.NodeType != XmlNodeType.Element || xmlReader.Name != "RuleType")
                if (!xmlReader.ReadToFollowing("RuleType"))
                    throw new ApplicationException("Unexpected resource registration file format.");
            // Only the exact, case-sensitive strings "File" and "Folder" written by
            // SaveExtraRegistrationInfo are accepted; anything else throws InvalidDataException.
            switch (xmlReader.ReadElementContentAsString())
            {
                case "File":
                    ((ExportPathResourceInfo)resourceInfo).RuleType =
                        ExportPathResourceInfo.ExportPathRuleType.File;
                    break;
                case "Folder":
                    ((ExportPathResourceInfo)resourceInfo).RuleType =
                        ExportPathResourceInfo.ExportPathRuleType.Folder;
                    break;
                default:
                    throw new System.IO.InvalidDataException("Invalid Export Path Rule type in data file.");
            }
        }

        public override void SaveExtraRegistrationInfo(XmlWriter xmlWriter, ResourceInfo resourceInfo, bool isExport)
        {
            xmlWriter.WriteElementString("RuleType", ((ExportPathResourceInfo)resourceInfo).RuleType == ExportPathResourceInfo.ExportPathRuleType.File ? "File" : "Folder");
        }


        protected override void SetDefaultResourceParams(string resourceTypeName, string filePath, ResourceInfo resourceInfo)
        {
            ExportPathResourceInfo ppRn = (ExportPathResourceInfo)resourceInfo;
            int resourcetype = ResourceType.NumericId;
            string resname = System.IO.Path.GetFileNameWithoutExtension(filePath);
            // Default file names are compared ignoring case, and any other name leaves the
            // resource info unchanged.
            if (string.Compare(resname, "File#def-PathRules", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // The GUID is the type's numeric id as two digits followed by zeros, with the File
                // default ending in 0 and the Folder default in 1; numeric id 7 gives
                // 07000000-0000-0000-0000-000000000000 here.
                resourceInfo.Guid = new Guid(string.Format("{0:d2}000000000000000000000000000000", resourcetype));
                ((ExportPathResourceInfo)resourceInfo).RuleType =
                        ExportPathResourceInfo.ExportPathRuleType.File;
                resourceInfo.Name = ResourceUI.GetNameForDefault();
                resourceInfo.Description = ResourceUI.GetDescriptionForDefault();
            }
            else if (string.Compare(resname, "Folder#def-PathRules", StringComparison.OrdinalIgnoreCase) == 0)
            {
                resourceInfo.Guid = new Guid(string.Format("{0:d2}000000000000000000000000000001", resourcetype));
                ((ExportPathResourceInfo)resourceInfo).RuleType =
                        ExportPathResourceInfo.ExportPathRuleType.Folder;

                resourceInfo.Name = ResourceUI.GetNameForDefault();
                resourceInfo.Description = ResourceUI.GetDescriptionForDefault();
            }
        }

    }
}
