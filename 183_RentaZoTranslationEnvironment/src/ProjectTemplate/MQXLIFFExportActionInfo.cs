/*
 * Defines the MQXLIFF export action and two levels of settings. MQXLIFFExportSettingsBase holds
 * three packaging switches, all true by default, compares them, and reports IsEmpty as false.
 * MQXLIFFExportSettings adds target-folder options and inherits that IsEmpty. The action info
 * forwards HTML rendering, with parameters and context, to the settings and clones by wrapping a
 * settings clone under the same ActionId.
 */
using System;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	[Serializable]
	public class MQXLIFFExportActionInfo : AutomatedActionInfo
	{
		public MQXLIFFExportActionInfo() : base()
		{
		}

		public MQXLIFFExportActionInfo(Guid actionId, MQXLIFFExportSettings settings) : base(actionId, settings)
		{
		}

		public override String GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			return (Settings as MQXLIFFExportSettings).GetSettingsAsHtml(renderingParameters, renderingContext);
		}

        public override AutomatedActionTypes Type
		{
			get { return AutomatedActionTypes.MQXLIFFExport; }
		}

		public override AutomatedActionInfo Clone()
		{
			return new MQXLIFFExportActionInfo(this.ActionId, this.Settings.Clone() as MQXLIFFExportSettings);
		}
	}

	[Serializable]
	public class MQXLIFFExportSettings : MQXLIFFExportSettingsBase
	{
		public bool RelativePath;
		public String TargetFolderPath;
		public bool RecreateFolderStructure;

		public MQXLIFFExportSettings() : this(AutomatedActionScopes.Documents)
		{
		}

		public MQXLIFFExportSettings(AutomatedActionScopes scope) : base(scope)
		{
			this.RelativePath = true;
			// The default folder comes from a resource lookup when the object is built, so it
			// follows the resources loaded at that time.
			this.TargetFolderPath = RentaZoResourceManager.Instance.GetString("AutomatedExportTargetFolderSettingsControl.MQXLIFF.DefaultFolder");
			this.RecreateFolderStructure = false;
		}

		public override AutomatedActionSettingsBase Clone()
		{
			// The base's three switches are copied here as well, since MQXLIFFExportSettingsBase
			// defines no Clone. Otherwise the copy would keep the constructor's true values.
			return new MQXLIFFExportSettings(this.Scope)
			{
				IncludeSkeletonAndPreview = this.IncludeSkeletonAndPreview,
				IncludeMajorVersionHistory = this.IncludeMajorVersionHistory,
				ExportAsCompressed = this.ExportAsCompressed,
				RelativePath = this.RelativePath,
				TargetFolderPath = this.TargetFolderPath,
				RecreateFolderStructure = this.RecreateFolderStructure
			};
		}

		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			MQXLIFFExportSettings originalSettings = originalData as MQXLIFFExportSettings;

			// base.IsTheSame here is MQXLIFFExportSettingsBase's, which checks the type, the
			// base-class state and the three switches, so only the three folder fields remain to
			// compare.
			return originalSettings != null && base.IsTheSame(originalData)
				&& this.RelativePath == originalSettings.RelativePath
				&& this.TargetFolderPath == originalSettings.TargetFolderPath
				&& this.RecreateFolderStructure == originalSettings.RecreateFolderStructure;
		}
	}

	[Serializable]
	public abstract class MQXLIFFExportSettingsBase : AutomatedActionSettingsBase
	{
		public Boolean IncludeSkeletonAndPreview;
		public Boolean IncludeMajorVersionHistory;
		public Boolean ExportAsCompressed;


		public MQXLIFFExportSettingsBase(AutomatedActionScopes scope) : base(scope)
		{
			this.IncludeSkeletonAndPreview = true;
			this.IncludeMajorVersionHistory = true;
			this.ExportAsCompressed = true;
		}

		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			// Casting to the abstract base accepts any subclass, so this step alone does not tell
			// MQXLIFFExportSettings apart from another derived type.
			// MQXLIFFExportSettings.IsTheSame does that with its own cast.
			MQXLIFFExportSettingsBase originalSettings = originalData as MQXLIFFExportSettingsBase;

			return originalSettings != null && base.IsTheSame(originalData)
				&& this.IncludeSkeletonAndPreview == originalSettings.IncludeSkeletonAndPreview
				&& this.IncludeMajorVersionHistory == originalSettings.IncludeMajorVersionHistory
				&& this.ExportAsCompressed == originalSettings.ExportAsCompressed;
		}

		public override bool IsEmpty
		{
			get { return false; } // never skip export to MQXLIFF
		}
	}
}
