using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Common.ResFx;
using RentaZo.Networking.Common.ResFx;
using DesktopModel = RentaZo.DesktopApi.DataModel;
using ServerTemplateModel = RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Client.Api
{
	/// <summary>
	/// Maps the desktop plug-in API's wire models to the models its clients return (and a filter to its
	/// wire form): Map_{source}_{target}, each a copy, so the caller's object shares nothing with the
	/// response. Written from the calls of HostServerManager, PersistentWorkUnitManager and
	/// RemoteResourceManager.
	/// </summary>
	internal static class ModelMapper
	{
		public static DesktopModel.CheckedOutDocumentVersion Map_CommonDV3_CheckedOutDocumentVersion(DesktopModel.CheckedOutDocumentVersion src)
		{
			if (src == null) return null;
			return new DesktopModel.CheckedOutDocumentVersion
			{
				StatusMessage = src.StatusMessage,
				Version = src.Version == null ? null : (byte[])src.Version.Clone()
			};
		}

		public static PersistentWorkUnitMeta[] Map_PersistentWorkUnitMeta_PersistentWorkUnitMeta(PersistentWorkUnitMeta[] src)
		{
			return src?.Select(meta => meta?.Clone()).ToArray();
		}

		public static DesktopModel.PersistentWorkUnitInfo Map_PersistentWorkUnitInfo_PersistentWorkUnitInfo(PersistentWorkUnitInfo src)
		{
			if (src == null) return null;
			return new DesktopModel.PersistentWorkUnitInfo
			{
				WorkUnitId = src.WorkUnitId,
				WorkUnitTypeId = src.WorkUnitTypeId,
				Status = src.Status,
				Submitted = src.Submitted,
				Finished = src.Finished,
				ConnectedObjectId = src.ConnectedObjectId,
				OwnerUser = src.OwnerUser,
				ProjectName = src.ProjectName
			};
		}

		public static ServerTemplateModel.ManualProcessSummaryModel[] Map_ManualProcessSummaryModel_ManualProcessSummaryModel(ServerTemplateModel.ManualProcessSummaryModel[] src)
		{
			return src?.Select(summary => summary == null ? null : new ServerTemplateModel.ManualProcessSummaryModel
			{
				WorkUnitId = summary.WorkUnitId,
				Status = summary.Status
			}).ToArray();
		}

		public static BasicResourceFilterInfo Map_BasicResourceFilterInfo_BasicResourceFilterInfo(BasicResourceFilterInfo src)
		{
			if (src == null) return null;
			return new BasicResourceFilterInfo
			{
				ResourceTypeName = src.ResourceTypeName,
				Name = src.Name,
				LangCode = src.LangCode,
				SourceLangCode = src.SourceLangCode,
				TargetLangCode = src.TargetLangCode,
				ListLanguageIndependentResources = src.ListLanguageIndependentResources,
				CurrentProjectGuid = src.CurrentProjectGuid,
				StrictLanguageCheck = src.StrictLanguageCheck
			};
		}

		public static ResourceInfo Map_ResourceInfo_ResourceInfo(ResourceInfo src)
		{
			return src?.Clone();
		}

		/// <summary>
		/// Reads the resource from its data contract form as the type it names, which must be an
		/// <see cref="IResource"/> loadable here.
		/// </summary>
		public static IResource Map_IResourceNet_IResource(IResourceNet src)
		{
			if (src == null) return null;
			Type type = Type.GetType(src.TypeName, throwOnError: true);
			if (!typeof(IResource).IsAssignableFrom(type))
				throw new InvalidOperationException("The resource type " + src.TypeName + " is not an IResource.");
			if (src.Data == null) return null;
			using (var stream = new MemoryStream(src.Data))
			{
				return (IResource)new DataContractSerializer(type).ReadObject(stream);
			}
		}
	}
}
