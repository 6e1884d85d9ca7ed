/*
 * Registers the CorpusSettings resource type, which is project specific, shared per machine, has
 * an installed default and is always required for the "project" id. It reads and writes the
 * settings as XML through XmlSerializer. It builds defaults from the deployed default resource. It
 * also blocks saves from client versions that are too old when the stored settings use newer
 * options.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments
{
	public class CorpusSettingsResourceHandler : ResourceHandlerBase
	{
		public const string ProjectCorpusSettingsId = "project";

		public CorpusSettingsResourceHandler()
			: base(new ResourceTypeInfo("CorpusSettings", ResourceSharingMode.Machine, LanguageMode.AllLanguages, null, null, supportsCreateNew: false, ResourceAssociationType.PerLanguageOrOtherObject, ResourceAssociationMultiplicity.Single,
				// Project specific (ProjectDocument loads and saves it as project settings), with an installed default (CreateDefaultResourceObject, MustHaveDefaultForObject); not cloned.
				projectSpecific: true, hasDefaultsInstalled: true, installedDefaultSelector: null, dataVersion: ResourceTypeInfo.DefaultDataVersion, numericId: (byte)11))
		{
			// Only the resource id equal to ProjectCorpusSettingsId must have a default; every
			// other id may exist without one.
			base.ResourceType.MustHaveDefaultForObject = (string resId) => resId == "project";
		}

		/// <summary>
		/// Opens the deployed default CorpusSettings for reading, returns its data, and closes it
		/// again; resInfo plays no part in the result.
		/// </summary>
		public override object CreateDefaultResourceObject(ResourceInfo resInfo)
		{
			string typeId = "CorpusSettings";
			ResourceRef deployedDefaultResource = ResourceManager.Instance.GetDeployedDefaultResource(typeId, null);
			ResourceManager.Instance.OpenResourceForReadAll_DeployedDefaultsOnly(typeId, deployedDefaultResource.Guid);
			try
			{
				return ResourceManager.Instance.GetData(typeId, deployedDefaultResource.Guid);
			}
			finally
			{
				// The close sits in finally so the deployed default is released even when GetData
				// throws.
				ResourceManager.Instance.ResourceDataManager.CloseResource(deployedDefaultResource.Guid, null);
			}
		}

		public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(CorpusSettings));
			// The cast to CorpusSettings is what gets returned as IDataWithTimestamp; a stream
			// holding another XML root makes Deserialize throw.
			return (CorpusSettings)xmlSerializer.Deserialize(stream);
		}

		public override void SaveDataContent(Stream stream, object data)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(CorpusSettings));
			xmlSerializer.Serialize(stream, data);
		}

		/// <summary>
		/// The check looks at the stored oldData, not newData. Saves of new resources (oldData
		/// null) and saves with no client version always pass. A client below the
		/// LiveDocsTagPermissivenes minimum is refused with a UserException when the stored
		/// settings have AdjustFuzzyHits on or an ITag strictness other than Strict.
		/// </summary>
		public override void AssertSaveAllowed(IDataWithTimestamp newData, IDataWithTimestamp oldData, RentaZoVersion clientVersion, bool currentUserIsAdminRole)
		{
			if (oldData != null && clientVersion != null && !clientVersion.IsVersionMinimum(ServerMinVersions.LiveDocsTagPermissivenes))
			{
				CorpusSettings corpusSettings = oldData.Data as CorpusSettings;
				if (corpusSettings.AdjustFuzzyHits || corpusSettings.ITagStrictness != CorpusITagStrictness.Strict)
				{
					throw new UserException(ExceptionMessageSources.RentaZo, "Message.ResourceModificationCanNotBeSaved.PreviousVersion.CorpusSettings");
				}
			}
		}
	}
}
