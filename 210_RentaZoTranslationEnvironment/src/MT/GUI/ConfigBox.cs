/*
 * Shows a 20x20 clickable icon that swaps images for its normal, hover and unavailable states. It
 * does not track hover itself: the owner calls OnMouseEnter and OnMouseLeave, which do nothing
 * while the control is disabled. EnabledChanged switches between the normal and unavailable
 * images. Clicks on the inner picture box are raised again as this control's Click, and the
 * handlers are detached on Dispose.
 */
using System;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Controls;

namespace RentaZo.TranslationEnvironment.MT.GUI {
	[NonLocalized]
	public partial class ConfigBox : UserControl {
		public ConfigBox() {
			this.InitializeComponent();

			if (DesignHelper.IsDesigning()) {
				return;
			}

			this.pbIcon.Image = ImageProviderProxy.GetImage(ImageName.RentazoImagePlgConfig);

			this.pbIcon.Click += this.pbIcon_Click;
			this.EnabledChanged += this.ConfigBox_EnabledChanged;

			this.Disposed += (s, e) => {
				this.pbIcon.Click -= this.pbIcon_Click;
				this.EnabledChanged -= this.ConfigBox_EnabledChanged;
			};
		}

		public void RaiseOnClick() {
			// Passes null event args, so Click handlers must not read e.
			this.OnClick(null);
		}

		public void OnMouseEnter() {
			if (!this.Enabled) {
				return;
			}
			this.pbIcon.Image = ImageProviderProxy.GetImage(ImageName.RentazoImagePlgConfigOver);
		}

		public void OnMouseLeave() {
			if (!this.Enabled) {
				return;
			}
			this.pbIcon.Image = ImageProviderProxy.GetImage(ImageName.RentazoImagePlgConfig);
		}

		private void ConfigBox_EnabledChanged(object sender, EventArgs e) {
			if (this.Enabled) {
				this.pbIcon.Image = ImageProviderProxy.GetImage(ImageName.RentazoImagePlgConfig);
			} else {
				this.pbIcon.Image = ImageProviderProxy.GetImage(ImageName.RentazoImagePlgConfigUnavail);
			}
		}

		private void pbIcon_Click(object sender, EventArgs e) {
			this.OnClick(e);
		}
	}
}
