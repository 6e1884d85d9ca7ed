using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Resources;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project.Dialogs
{
	/// <summary>
	/// Help > About: the program's name, its product version (and that version's marketing name),
	/// the program's file version and the strongest client edition the licences give. It only reads
	/// the licences; it changes nothing.
	/// </summary>
	public class AboutBox : Form
	{
		private IContainer components;
		private Label lblProductName;
		private Label lblVersion;
		private Label lblBuild;
		private Label lblEdition;
		private Button btnOK;

		public AboutBox()
		{
			this.InitializeComponent();
			// In the designer no licence is read.
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			this.Text = string.Format(RentaZoResourceManager.Instance.GetString("AboutBox.Caption") ?? "{0}", AppDefines.AppName);
			this.lblProductName.Text = AppDefines.AppName;
			this.lblBuild.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();

			// Without an initialized activator (no licence read yet) the version and edition lines
			// say so instead of failing.
			try
			{
				this.lblVersion.Text = ActivationHandler.GetMainProductVersion() + " (" + ActivationHandler.GetMarketingNameofProductVersion() + ")";
				this.lblEdition.Text = RentaZoEditionTranslator.GetEditionString(ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Client)));
			}
			catch (Exception ex)
			{
				Bridarix.Utils.Log.WriteWarning("AboutBox: the licence information could not be read.", ex);
				this.lblVersion.Text = string.Empty;
				this.lblEdition.Text = RentaZoEditionTranslator.GetEditionString(null);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblProductName = new Label();
			this.lblVersion = new Label();
			this.lblBuild = new Label();
			this.lblEdition = new Label();
			this.btnOK = new Button();
			this.SuspendLayout();
			this.lblProductName.Font = new Font("Segoe UI", 14F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblProductName.Location = new Point(12, 12);
			this.lblProductName.Name = "lblProductName";
			this.lblProductName.Size = new Size(360, 30);
			this.lblProductName.TabIndex = 0;
			this.lblVersion.Location = new Point(12, 50);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new Size(360, 18);
			this.lblVersion.TabIndex = 1;
			this.lblBuild.Location = new Point(12, 72);
			this.lblBuild.Name = "lblBuild";
			this.lblBuild.Size = new Size(360, 18);
			this.lblBuild.TabIndex = 2;
			this.lblEdition.Location = new Point(12, 94);
			this.lblEdition.Name = "lblEdition";
			this.lblEdition.Size = new Size(360, 18);
			this.lblEdition.TabIndex = 3;
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(297, 126);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnOK;
			this.ClientSize = new Size(384, 161);
			this.Controls.Add(this.lblProductName);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblBuild);
			this.Controls.Add(this.lblEdition);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
		}
	}
}
