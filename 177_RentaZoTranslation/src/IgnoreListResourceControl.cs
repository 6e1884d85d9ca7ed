/*
 * Specializes the shared resource list control for ignore lists. The base is given the
 * "IgnoreLists" key, and editing opens an IgnoreListEditForm on the resource data cast to
 * IgnoreListData. The property form gets its selectable source language preset from the open
 * project's target language. Which project assignment key is returned depends on the display mode
 * set in the constructor.
 */
using RentaZo.ApplicationFramework;
using System.ComponentModel;

using RentaZo.Controls.ResFx;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using System.Windows.Forms;
using System.Xml.Serialization;

using RentaZo.Controls;
namespace RentaZo.Translation.Legacy {
	[DesignerCategory("UserControl"), RentaZoLocalized]
	public class IgnoreListResourceControl : BasicResourceControl {
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}

		/// <summary>
		/// Without an argument the control runs in Global display mode.
		/// </summary>
		public IgnoreListResourceControl() : this(ResourceControlDisplayMode.Global) { }
		public IgnoreListResourceControl(ResourceControlDisplayMode displayMode) : base("IgnoreLists") {
			InitializeComponent();
			Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			SetDisplayMode(displayMode);
        }

		protected override IResourceEditForm CreateEditForm(ResourceInfo info, object resourceData, ResourceEditSaveDelegate handleEdit) {
			// The cast throws InvalidCastException if resourceData is not an IgnoreListData.
			return new IgnoreListEditForm(info, (IgnoreListData)resourceData, handleEdit);
		}

		protected override string GetProjectAssignmentObjectId() {
			if (DisplayMode == ResourceControlDisplayMode.SimpleProjectAssignment) { // the older ProjectTemplate mode: the one 022's control keys by the target language code or "AllLang"
				if (CurrentTargetLanguageCode == null)
					return "AllLang";
				return CurrentTargetLanguageCode;
			}
			// Every mode other than SimpleProjectAssignment keys by the special working language's
			// code; for example, in SimpleProjectAssignment mode with no target language the key
			// is "AllLang".
			return specialWorkingLanguage.LangCode;
		}

		protected override ILightResourcePropertyForm CreatePropertyForm(ResourceInfo info, CommitPropertyChangesDelegate<ResourceInfo> handleCommit, ShowModeEnum showMode, string urlOfServer, ShareRemoveModes shareRemoveMode) {
			// The base result is cast to BasicResourcePropertyForm so that the project's target
			// language can be offered as the selectable source language.
			BasicResourcePropertyForm brpf = (BasicResourcePropertyForm)base.CreatePropertyForm(info, handleCommit, showMode, urlOfServer, shareRemoveMode);
			RentaZo.Common.IProjectDocument prj = RentaZo.Framework.GlobalServiceManager.Instance.BaseServices.Application.CurrentProject as RentaZo.Common.IProjectDocument;
			if (prj != null) { // outside a project the value is left as it is
				if (prj.CurrentTargetLang != null) brpf.SelectableSourceLangCode = prj.CurrentTargetLang.LangCode;
			}
			return brpf;
        }
	}
}
