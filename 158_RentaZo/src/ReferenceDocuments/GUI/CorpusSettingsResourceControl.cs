using System.ComponentModel;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Common.ResFx;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// The list of corpus (LiveDocs) settings resources on the default resources page (no part holds it; written from its
	/// caller, 120's DefaultResourcesControl). A project takes one corpus settings resource.
	/// </summary>
	[Bridarix.Utils.GUI.RentaZoLocalized]
	[DesignerCategory("UserControl")]
	public class CorpusSettingsResourceControl : BasicResourceControl
	{
		public CorpusSettingsResourceControl() : this(ResourceControlDisplayMode.fullGui) { }

		public CorpusSettingsResourceControl(ResourceControlDisplayMode displayMode) : base("CorpusSettings")
		{
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			SetDisplayMode(displayMode);
		}

		protected override void AddResourceToProject(ResourceInfoGui resourceInfoGui)
		{
			AddResourceToProjectWhenOnlyOneSelectionIsAllowed(resourceInfoGui);
		}

		// Opened for one corpus (CorpusManipulatorControl's SelectCorpusSettingsForCorpusForm): the settings ticked are
		// assigned to that corpus alone, under its guid, the object id CorpusSettingsManager reads.
		private string corpusObjectId;

		/// <summary>Lists the settings for the corpus corpusGuid of the project whose registry is given; a server project lists that server's.</summary>
		public void SetSpecialFilteredForCorpusOperation(ProjectResourceRegistry corpusProjectResourceReg, System.Guid corpusGuid, bool serverProjectMode, string serverUrl)
		{
			corpusObjectId = corpusGuid.ToString();
			if (serverProjectMode)
			{
				ServerURL = serverUrl;
			}
			SetSpecialFilteredWithProjectRegistry(null, corpusProjectResourceReg, null);
		}

		/// <summary>The corpus goes back to the project's default settings: its own assignment is removed.</summary>
		public void OnDefaultProjectSettingsIsUsed()
		{
			foreach (ResourceRef resourceRef in System.Linq.Enumerable.ToList(projectRegistry.GetResources(corpusObjectId)))
			{
				projectRegistry.RemoveFromProject(resourceRef.Url, resourceRef.Guid, corpusObjectId);
			}
			InitList();
		}

		protected override string GetProjectAssignmentObjectId()
		{
			return corpusObjectId ?? base.GetProjectAssignmentObjectId();
		}
	}
}
