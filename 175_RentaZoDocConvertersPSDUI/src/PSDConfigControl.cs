/*
 * Keeps a private PSDConfig and two checkboxes in step with each other. The ViewState setter hands
 * an incoming config to CopyData, then redraws the checkboxes. Each checkbox handler writes its
 * flag back into the config and raises OnChanged. The getter returns a clone of the config rather
 * than the held object.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using RentaZo.DocConverters.PSD;

namespace RentaZo.DocConverters.PSD.UI {
	[Control(typeof(PSDConfig))]
	public partial class PSDConfigControl : ParagraphBasedConfigControlBase {
		private PSDConfig internalViewState = new PSDConfig();

		public PSDConfigControl() {
			InitializeComponent();
			UpdateControlStates();
			ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// Setting Checked in UpdateControlStates can fire the CheckedChanged handlers, which
			// call OnChanged, so the changed state is cleared afterwards.
			ResetChanged();
		}

		void UpdateControlStates() {
			cbImportHiddenLayer.Checked = internalViewState.ImportHidden;
			cbImportLockedLayer.Checked = internalViewState.ImportLocked;
		}

		public override ParagraphBasedConverterConfigBase ViewState {
			get {
				return internalViewState.Clone() as ParagraphBasedConverterConfigBase;
			}
			set {
				// A null value also fails this check and throws.
				if (!(value is PSDConfig))
					throw new ArgumentException();

				internalViewState.CopyData(value);

				UpdateControlStates();
				ResetChanged();
			}
		}

		private void ConfigurationChanged(object sender, EventArgs e) {
			OnChanged(sender, e);
		}

		private void cbImportHiddenLayer_CheckedChanged(object sender, EventArgs e) {
			internalViewState.ImportHidden = cbImportHiddenLayer.Checked;
			OnChanged(sender, e);
		}

		private void cbImportLockedLayer_CheckedChanged(object sender, EventArgs e) {
			internalViewState.ImportLocked = cbImportLockedLayer.Checked;
			OnChanged(sender, e);
		}
	}
}
