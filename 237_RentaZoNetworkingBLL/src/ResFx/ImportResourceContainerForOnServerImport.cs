/*
 * Supplies an import resource container that serves only deployed default resources. It returns
 * segmentation rules for a language and the default folder and file path rules, each looked up in
 * ResourceManager by a resource type and an id. The project resource registries throw
 * NotSupportedException, every refresh call does nothing, and both project export path rules are
 * null. A caller therefore gets only the deployed defaults from it.
 */
using System;
using RentaZo.Common.ResFx;
using RentaZo.Project;
using RentaZo.Common;
// The export path rule IImportResourceContainer names (214's, built in 167).
using ExportPathRule = RentaZo.Project.ExportPath.ExportPathRule;

namespace RentaZo.Networking.BLL.ResFx
{
	/// <summary>
	/// This IImportResourceContainer implementation provides deployed default resources only,
	/// for OnServerImport.
	/// </summary>
	public class ImportResourceContainerForOnServerImport : IImportResourceContainer, IExportPathRulesProvider
	{
		public ResourceRef GetDeployedDefaultSegrule(string langCode)
		{
			return ResourceManager.Instance.GetDeployedDefaultResourceForObjectId("SegRules", langCode);
		}

		public ResourceRef GetDeployedDefaultFolderPathRule()
		{
			return ResourceManager.Instance.GetDeployedDefaultResourceForObjectId("PathRules", "folder");
		}

		public ResourceRef GetDeployedDefaultFilePathRule()
		{
			return ResourceManager.Instance.GetDeployedDefaultResourceForObjectId("PathRules", "file");
		}

		/// <summary>
		/// Any caller that reads one of these registry properties gets an exception, not an empty
		/// registry.
		/// </summary>
		public ProjectResourceRegistry SegmentationRuleResources { get { throw new NotSupportedException(); } }

		public ProjectResourceRegistry QAConfigResources { get { throw new NotSupportedException(); } }

		public ProjectResourceRegistry NonTranslatableRuleResources { get { throw new NotSupportedException(); } }

		public ProjectResourceRegistry VeldeViklationRuleResources { get { throw new NotSupportedException(); } }

		public void RefreshSourceAndTargetSegmentationRules(string sourceLangCode, string targetLangCode) { }
		public void RefreshSourceSegmentationRules(string sourceLangCode) { }

		public void RefreshExportPathRules() { }

		public void RefreshFilterConfigs() { }

		/// <summary>
		/// Null here leaves no project-level rule, so only the deployed default path rules can
		/// apply.
		/// </summary>
		public ExportPathRule ProjectFileExportPathRule { get { return null; } }

		public ExportPathRule ProjectFolderExportPathRule { get { return null; } }
	}

}
