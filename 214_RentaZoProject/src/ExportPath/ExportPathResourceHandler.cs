/*
 * Plugs export path rules into the resource framework as a per-language resource type whose
 * resources are told apart by rule kind. New resources get file names that start with their kind,
 * and default resources get fixed Guids based on their deployed file names. Rule data is stored as
 * a small XML document holding one Rule element, while the rule kind is written to and read back
 * from the registration XML, where only File and Folder are accepted. Default data for a kind is
 * read from the deployed "PathRules" defaults by opening the matching resource, reading it and
 * then closing it.
 */
using System;
using System.Text;
using System.Xml;

using RentaZo.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.Project.ExportPath
{
	public class ExportPathResourceHandler : ResourceHandlerBase
	{
		#region constants
		private const string Tag_ExportPathRuleConfig = "ExporPathRule";
		private const string Tag_Rule = "Rule";
		#endregion constants

		public ExportPathResourceHandler()
			: base(new ResourceTypeInfo(
				ProjectConstants.RT_ExportPathRules,
				ResourceSharingMode.Wagon,
				RentaZo.Common.LanguageMode.Target,
				typeof(ExportPathResourceInfo),
				ExportPathResourceInfo.Tag_ResourceType,
				true,
				ResourceAssociationType.PerLanguageOrOtherObject,   // one a rule kind ("File", "Folder"), as the project and the defaults page load it
                ResourceAssociationMultiplicity.OneResource,
				true,
                true,
				(string resKey) =>
				{
					return ((resInfo) =>
					{
						ExportPathResourceInfo info_resInfo = resInfo as ExportPathResourceInfo;
						return info_resInfo.RuleType.ToString() == resKey;

					});
				}, ResourceTypeInfo.DefaultDataVersion))
		{
		}


		public override object CreateDefaultResourceObject(ResourceInfo resInfo)
		{
			string resourceType = "PathRules";

			// Picks the deployed default whose rule kind equals that of resInfo, so a Folder
			// resource gets the Folder default.
			ResourceRef defaultResourceRef = ResourceManager.Instance.GetDeployedDefaultResource(resourceType,
				delegate(ResourceInfo info)
				{
					ExportPathResourceInfo exportPathInfo = (ExportPathResourceInfo)info;
					return exportPathInfo.RuleType == ((ExportPathResourceInfo)resInfo).RuleType;
				});

			// The resource has to be opened before GetData; the finally block closes it even when
			// reading throws.
			ResourceManager.Instance.OpenResourceForReadAll_DeployedDefaultsOnly(resourceType, defaultResourceRef.Guid);
			try
			{
				return ResourceManager.Instance.GetData(resourceType, defaultResourceRef.Guid);
			}
			finally
			{
				ResourceManager.Instance.ResourceDataManager.CloseResource(defaultResourceRef.Guid, null);
			}
		}

		public override ResourceInfo CreateResourceInfo(params object[] pars)
		{
			// With no arguments, RuleType keeps its enum default, File; a single argument is taken
			// as the rule kind; more arguments throw NotSupportedException.
			if (pars == null || pars.Length == 0)
				return new ExportPathResourceInfo();
			else if (pars.Length == 1)
				return new ExportPathResourceInfo() { RuleType = (ExportPathResourceInfo.ExportPathRuleType)pars[0] };
			else
				throw new NotSupportedException();

		}

		protected override string GetDataFileNameForNew(ResourceInfo resourceInfo)
		{
			ExportPathResourceInfo info = resourceInfo as ExportPathResourceInfo;
			// A File rule named R gives "File#R.mqres"; any kind other than File gets the "Folder"
			// prefix.
			return string.Format("{0}#{1}.{2}", info.RuleType == ExportPathResourceInfo.ExportPathRuleType.File ? "File" : "Folder", removeInvalidCharsFromName(resourceInfo.Name), "mqres");

		}

		public override void SaveDataContent(System.IO.Stream stream, object data)
		{
			// The file holds one outer element with one Rule element whose text is the rule
			// string; LoadDataContent reads back the same two element names.
			using (XmlTextWriter xw = new XmlTextWriter(stream, Encoding.UTF8))
			{
				xw.Formatting = Formatting.Indented;
				xw.WriteStartElement(Tag_ExportPathRuleConfig);
				xw.WriteStartElement(Tag_Rule);
				xw.WriteString(((ExportPathRule)data).Rule);
				xw.WriteEndElement();
				xw.WriteFullEndElement();
			}
		}

		public override IDataWithTimestamp LoadDataContent(System.IO.Stream stream, ResourceInfo resourceInfo)
		{
			using (XmlTextReader xr = new XmlTextReader(stream))
			{
				xr.WhitespaceHandling = WhitespaceHandling.Significant;
				// A missing outer element or a missing Rule element raises the same
				// InvalidDataException; the returned rule's Timestamp is not set here.
				if (!xr.ReadToFollowing(Tag_ExportPathRuleConfig))
				{
					throw new System.IO.InvalidDataException("Export Path Rule resource data file is corrupt.");
				}

				if (xr.ReadToFollowing(Tag_Rule))
				{
					return new ExportPathRule(xr.ReadElementContentAsString());
				}
				else
				{
					throw new System.IO.InvalidDataException("Export Path Rule resource data file is corrupt.");
				}
			}

		}


		public override void LoadExtraRegistrationInfo(XmlReader xmlReader, ResourceInfo resourceInfo)
		{
			// The reader may already be on the RuleType element; if not, it moves forward to the
			// next one and fails if there is none.
			if (xmlReader.NodeType != XmlNodeType.Element || xmlReader.Name != ExportPathResourceInfo.Tag_ResourceType)
			{
				if (!xmlReader.ReadToFollowing(ExportPathResourceInfo.Tag_ResourceType))
					throw new System.ApplicationException("Unexpected resource registration file format.");
			}
			// Only "File" and "Folder" are accepted; any other text, including the Bilingual
			// names, throws InvalidDataException.
			switch (xmlReader.ReadElementContentAsString())
			{
				case ExportPathResourceInfo.RuleTypeFile:
					((ExportPathResourceInfo)resourceInfo).RuleType = ExportPathResourceInfo.ExportPathRuleType.File;
					break;
				case ExportPathResourceInfo.RuleTypeFolder:
					((ExportPathResourceInfo)resourceInfo).RuleType = ExportPathResourceInfo.ExportPathRuleType.Folder;
					break;
				default:
					throw new System.IO.InvalidDataException("Invalid Export Path Rule type in data file.");
			}

		}

		public override void SaveExtraRegistrationInfo(XmlWriter xmlWriter, ResourceInfo resourceInfo, bool isExport)
		{
			// Writes "File" for File rules and "Folder" for every other kind, which matches what
			// LoadExtraRegistrationInfo accepts.
			xmlWriter.WriteElementString(ExportPathResourceInfo.Tag_ResourceType, ((ExportPathResourceInfo)resourceInfo).RuleType == ExportPathResourceInfo.ExportPathRuleType.File ? ExportPathResourceInfo.RuleTypeFile : ExportPathResourceInfo.RuleTypeFolder);
		}

		protected override void SetDefaultResourceParams(string resourceTypeName, string filePath, ResourceInfo resourceInfo)
		{
			ExportPathResourceInfo exportPathInfo = (ExportPathResourceInfo)resourceInfo;
			int resourceTypeIdNum = base.ResourceType.NumericId;
			string fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
			// The comparison ignores case and the extension, so "FILE#def-PathRules.mqres"
			// qualifies; a file with any other name leaves resourceInfo unchanged.
			if (string.Compare(fileName, "File#def-PathRules", StringComparison.OrdinalIgnoreCase) == 0)
			{
				// The Guid text is the numeric type id as two digits followed by 30 hex digits, 32
				// digits in all. For id 7 this gives 07000000-0000-0000-0000-000000000000, and the
				// Folder default ends in 1 instead. An id above 99 adds a digit, and the Guid
				// constructor then throws FormatException.
				resourceInfo.Guid = new Guid(string.Format("{0:d2}000000000000000000000000000000", resourceTypeIdNum));
				exportPathInfo.RuleType = ExportPathResourceInfo.ExportPathRuleType.File;
				resourceInfo.Name = ResourceUI.GetNameForDefault();
				resourceInfo.Description = ResourceUI.GetDescriptionForDefault();
			}
			else if (string.Compare(fileName, "Folder#def-PathRules", StringComparison.OrdinalIgnoreCase) == 0)
			{
				resourceInfo.Guid = new Guid(string.Format("{0:d2}000000000000000000000000000001", resourceTypeIdNum));
				exportPathInfo.RuleType = ExportPathResourceInfo.ExportPathRuleType.Folder;
				resourceInfo.Name = ResourceUI.GetNameForDefault();
				resourceInfo.Description = ResourceUI.GetDescriptionForDefault();
			}
		}
	}
}
