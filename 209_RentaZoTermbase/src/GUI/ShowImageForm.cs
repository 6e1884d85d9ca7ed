/*
 * Dialog that shows one image and sizes itself to fit that image. If the image is larger than the
 * primary screen's working area, the dialog shrinks it to fit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Termbase.GUI;

public class ShowImageForm : Form
{
	private IContainer components;

	private PictureBox pictureBox;

	public ShowImageForm(Image i)
	{
		InitializeComponent();
		ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		if (i.Height > Screen.PrimaryScreen.WorkingArea.Height || i.Width > Screen.PrimaryScreen.WorkingArea.Width)
		{
			// These are scale factors that fit the image into 95% of the working area, and the
			// smaller one keeps the aspect ratio. For example, a 4000x1000 image on a 1920x1080
			// area gives factors of 0.456 and 1.026, so the form becomes 1824x456 and the picture
			// is zoomed.
			double num = (double)Screen.PrimaryScreen.WorkingArea.Width * 0.95 / (double)i.Width;
			double num2 = (double)Screen.PrimaryScreen.WorkingArea.Height * 0.95 / (double)i.Height;
			// Auto-sizing is turned off so that the GrowAndShrink mode set in InitializeComponent
			// does not override the explicit Size.
			AutoSize = false;
			Size = new Size((int)((double)i.Width * Math.Min(num, num2)), (int)((double)i.Height * Math.Min(num, num2)));
			pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
		}
		pictureBox.Image = i;
		pictureBox.Show();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		pictureBox = new PictureBox();
		((ISupportInitialize)pictureBox).BeginInit();
		SuspendLayout();
		pictureBox.Dock = DockStyle.Fill;
		pictureBox.Location = new Point(0, 0);
		pictureBox.Name = "pictureBox";
		pictureBox.Size = new Size(292, 266);
		pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
		pictureBox.TabIndex = 0;
		pictureBox.TabStop = false;
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		AutoSize = true;
		AutoSizeMode = AutoSizeMode.GrowAndShrink;
		ClientSize = new Size(292, 266);
		Controls.Add(pictureBox);
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "ShowImageForm";
		ShowIcon = false;
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.CenterScreen;
		Text = "Image";
		((ISupportInitialize)pictureBox).EndInit();
		ResumeLayout(false);
		PerformLayout();
	}
}
