/*
 * Draws an arrow-shaped badge: two edge images docked left and right around an orange body panel
 * that holds a bold white label. The constructor loads the edge images and sizes their boxes to
 * them. SetWidth should run once the label text is final, because it resizes the control to fit
 * the autosized label.
 */
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;

namespace RentaZo.TranslationEnvironment.MT.GUI {
	public partial class ConfigArrow : UserControl {
		public ConfigArrow() {
			this.InitializeComponent();

			if (DesignHelper.IsDesigning()) {
				return;
			}

			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			var end = ImageProviderProxy.GetImage(ImageName.RentazoImageArrowEnd);
			var beginn = ImageProviderProxy.GetImage(ImageName.RentazoImageArrowBegin);

			pbArrowEnd.Image = end;
			pbArrowBegin.Image = beginn;
			pbArrowEnd.Width = end.Width;
			pbArrowBegin.Width = beginn.Width;
			pbArrowEnd.Height = this.Height;
			pbArrowBegin.Height = this.Height;

			plBody.BackColor = System.Drawing.Color.FromArgb(242, 98, 34);
		}

		public void SetWidth() {
			this.Width = lbConfigText.Width + pbArrowBegin.Width + pbArrowEnd.Width + 5;

			// The label sits inside plBody, so the end image's width is subtracted; e.g. label 99,
			// begin 15, end 17 gives width 136 and x = 68 - 49 - 17 + 2 = 4.
			var startPosX = (this.Width / 2) - (lbConfigText.Width / 2) - pbArrowEnd.Width + 2;
			var posY = (this.Height / 2) - (lbConfigText.Height / 2);

			lbConfigText.Location = new Point(startPosX, posY);
		}
	}
}
