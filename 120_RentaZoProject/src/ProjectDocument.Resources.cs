using System;
using System.Collections.Generic;
using RentaZo.Common.ResFx;

namespace RentaZo.Project
{
	/// <summary>
	/// Written from its callers (LogicAndData/HandoffDelivery/HandoffCreateJob.cs; the same members as
	/// ICreateHandoffDocumentProvider), no part holds them: the project's light resources by resource type name,
	/// read from the registries the project opened.
	/// </summary>
	public partial class ProjectDocument
	{
		/// <summary>
		/// The project's resources of a type that is assigned to the project itself (NonTrans, LQA, FontSubstitution).
		/// </summary>
		public List<ResourceRef> GetResources(string resourceType)
		{
			return getResourceRegistry(resourceType).GetResources();
		}

		/// <summary>
		/// The project's resources of a type for one object (a language, a TM, a corpus, or the project-level id).
		/// </summary>
		public List<ResourceRef> GetResources(string resourceType, string objectId)
		{
			return getResourceRegistry(resourceType).GetResources(objectId);
		}

		public int GetResourceCount(string resourceType)
		{
			return getResourceRegistry(resourceType).Count();
		}

		public int GetResourceCount(string resourceType, string objectId)
		{
			return getResourceRegistry(resourceType).Count(objectId);
		}

		/// <summary>
		/// A null objectIdsToCopy means every object.
		/// </summary>
		public List<ResourceListForObject> GetResourcesAsResourceListForObject(string resourceType, IList<string> objectIdsToCopy)
		{
			return getResourceRegistry(resourceType).GetAsResourceListForObject(objectIdsToCopy);
		}

		/// <summary>
		/// The registry of a resource type name, the names the registries are loaded under.
		/// </summary>
		private ProjectResourceRegistry getResourceRegistry(string resourceType)
		{
			switch (resourceType)
			{
				case "SegRules": return SegmentationRuleResources;
				case "VeldeVik": return VeldeViklationRuleResources;
				case "NonTrans": return NonTranslatableRuleResources;
				case "IgnoreLists": return IgnoreListsResources;
				case "AutoCorrect": return AutoCorrectResources;
				case "WebSearch": return WebSearchResources;
				case "PathRules": return ExportPathRuleResources;
				case "QASettings": return QAConfigResources;
				case "MTSettings": return MTSettingsResources;
				case "LQA": return LQAModelResources;
				case "FontSubstitution": return FontSubstitutionResources;
				case "TMSettings": return TMSettingsResources;
				case "CorpusSettings": return CorpusSettingsResources;
				default: throw new ArgumentException("Unknown resource type: " + resourceType, "resourceType");
			}
		}
	}
}
