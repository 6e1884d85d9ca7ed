/*
 * Shows an info icon whose tooltip holds a localized text, and the same tooltip pops up on click.
 * At design time the control keeps its designer layout. At run time it grows from 16x16 to 20x20
 * on screens whose horizontal DPI is above 96.
 */
using RentaZo.Controls;
using System;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using System.Drawing;

namespace RentaZo.TranslationEnvironment.MT.GUI {
	public partial class MTAnalysisInfoControl : UserControl {
		private readonly string infoText;

		public MTAnalysisInfoControl() {
			InitializeComponent();

			if (Bridarix.Utils.DesignHelper.IsDesigning()) {
				return;
			}

			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			pbInfo.Image = ImageProviderProxy.GetImage(ImageName.RentazoImageGifInfo);

			infoText = RentaZoResourceManager.Instance.GetString("MTAnalysisInfoControl.Info");
			ttMTAnalInfo.SetToolTip(pbInfo, infoText);

			float dpiX;
			using (Graphics testGraphics = CreateGraphics()) {
				dpiX = testGraphics.DpiX;
				float dpiY = testGraphics.DpiY;
			}
			// 96 DPI is the unscaled baseline, so any display scaling above 100% enlarges the icon
			// box.
			if (dpiX > 96) {
				Size = new System.Drawing.Size(20, 20);
			}
		}

		private void pbInfo_Click(object sender, EventArgs e) {
			ttMTAnalInfo.Show(infoText, pbInfo);
		}
	}
}
