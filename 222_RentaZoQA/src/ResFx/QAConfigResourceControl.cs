using System.ComponentModel;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;

namespace RentaZo.QA.ResFx
{
	/// <summary>
	/// The list of QA settings resources on the default resources page (no part holds it; written from its caller,
	/// 120's DefaultResourcesControl). A project takes one QA settings resource. Built with RentaZo.QA in 022.
	/// </summary>
	[Bridarix.Utils.GUI.RentaZoLocalized]
	[DesignerCategory("UserControl")]
	public class QAConfigResourceControl : BasicResourceControl
	{
		public QAConfigResourceControl() : this(ResourceControlDisplayMode.fullGui) { }

		public QAConfigResourceControl(ResourceControlDisplayMode displayMode) : base("QASettings")
		{
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			SetDisplayMode(displayMode);
		}

		/// <summary>
		/// Editing a QA settings resource of the list opens the QA settings edit form.
		/// </summary>
		protected override IResourceEditForm CreateEditForm(RentaZo.Common.ResFx.ResourceInfo info, object resourceData, ResourceEditSaveDelegate handleEdit)
		{
			return new QAConfigurationEditForm(info, (QAConfigurations)resourceData, handleEdit);
		}

		protected override void AddResourceToProject(ResourceInfoGui resourceInfoGui)
		{
			AddResourceToProjectWhenOnlyOneSelectionIsAllowed(resourceInfoGui);
		}
	}
}
