using System.ComponentModel;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;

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
	}
}
