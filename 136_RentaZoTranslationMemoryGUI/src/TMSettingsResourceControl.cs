using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Bridarix.Utils;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;

namespace RentaZo.TranslationMemory.GUI
{
	/// <summary>
	/// The list of TM settings resources (held by no part; written from its callers). Opened for one translation
	/// memory (SetSpecialFilteredForTMOperation), the settings resource ticked is assigned to that TM alone in the
	/// project's registry, under the TM's guid: the object id that TMSettingsManager and SelectTMSettingsForTMForm read;
	/// otherwise to the project's default, under 120 TMSettingsManager's id "project".
	/// </summary>
	[DesignerCategory("UserControl")]
	public class TMSettingsResourceControl : BasicResourceControl
	{
		private const string ProjectTMSettingsId = "project";
		private string tmObjectId;

		public TMSettingsResourceControl()
			: base("TMSettings")
		{
			if (!DesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			}
		}

		/// <summary>
		/// The default resources page (120's DefaultResourcesControl), in the given mode. The current project's TM
		/// metadata it hands over is for the settings editor, which no part holds, so the list does not keep it.
		/// </summary>
		public TMSettingsResourceControl(ResourceControlDisplayMode displayMode, GeneralMetaValues generalMetaValues,
			RentaZo.TranslationMemory.Common.TMMetaScheme[] tmMetas, RentaZo.TranslationMemory.Common.TMEntryMetadata projectMetaValues)
			: this()
		{
			SetDisplayMode(displayMode);
		}

		/// <summary>Lists the settings for the TM tmGuid of the project whose registry is given; a server project lists that server's.</summary>
		public void SetSpecialFilteredForTMOperation(ProjectResourceRegistry tmProjectResourceReg, Guid tmGuid, bool serverProjectMode, string serverUrl)
		{
			tmObjectId = tmGuid.ToString();
			if (serverProjectMode)
			{
				ServerURL = serverUrl;
			}
			SetSpecialFilteredWithProjectRegistry(null, tmProjectResourceReg, null);
		}

		/// <summary>The TM goes back to the project's default settings: its own assignment is removed.</summary>
		public void OnDefaultProjectSettingsIsUsed()
		{
			foreach (ResourceRef resourceRef in projectRegistry.GetResources(tmObjectId).ToList())
			{
				projectRegistry.RemoveFromProject(resourceRef.Url, resourceRef.Guid, tmObjectId);
			}
			InitList();
		}

		protected override string GetProjectAssignmentObjectId()
		{
			return tmObjectId ?? ProjectTMSettingsId;
		}

		protected override void AddResourceToProject(ResourceInfoGui resourceInfoGui)
		{
			// A TM has one settings resource.
			AddResourceToProjectWhenOnlyOneSelectionIsAllowed(resourceInfoGui);
		}
	}
}
