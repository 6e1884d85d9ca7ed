/*
 * Makes a picture box visible for as long as an instance lives and hides it again in Dispose, so a
 * using block can show a progress image around work; a disposed box is left untouched.
 */
using System;
using System.Windows.Forms;

namespace RentaZo.Controls
{
	public class ProgressImageShower : IDisposable
	{
		private readonly PictureBox progressPictureBox;

		public ProgressImageShower(PictureBox progressPictureBox)
		{
			if (progressPictureBox == null)
			{
				throw new ArgumentNullException("progressPictureBox");
			}
			this.progressPictureBox = progressPictureBox;
			if (!this.progressPictureBox.IsDisposed)
			{
				this.progressPictureBox.Visible = true;
			}
		}

		public void Dispose()
		{
			if (!progressPictureBox.IsDisposed)
			{
				progressPictureBox.Visible = false;
			}
		}
	}
}
