using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Bridarix.Utils;
using Bridarix.Utils.GUI;

using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Common.Framework.Modules;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.Common.Framework;
using RentaZo.MTInterfaces;
using RentaZoLocalized = RentaZo.Common.RentaZoLocalizedAttribute;
using UserSettings = RentaZo.Controls.Application.UserSettings;
using IModule = RentaZo.Addins.Common.Framework.IModule;
using IModuleEx = RentaZo.Addins.Common.Framework.IModuleEx;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project
{
	/// <summary>
	/// Summary description for MTInfoControl.
	/// </summary>
	[RentaZoLocalized()]
	public class MTInfoControl : UserControl
	{
		private IPluginDirector director;
		private MTPluginInfo pluginInfo;

		public event EventHandler PreferredChecked = null;

		public MTInfoControl(MTPluginInfo pluginInfo)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();			

			// In the designer no plugin info is passed in, so the constructor stops before
			// anything reads it.
			if (DesignHelper.IsDesigning()) return;

			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			this.pluginInfo = pluginInfo;
			this.director = pluginInfo.Director;
			lblDescription.Text = director.FriendlyName;
			lblCopyright.Text = director.CopyrightText;
			cbEnabled.Checked = pluginInfo.Enabled;
			cbPreferred.Checked = pluginInfo.Director.PluginID == UserSettings.LookupSettings.Instance.MTPreferredPlugin;
			updateRedLabels();
			updatePreferredCheckBoxEnabled();
			// The handlers are attached only after the initial Checked values are set, so loading
			// the row does not change or save settings.
			cbEnabled.CheckedChanged += new EventHandler(cbEnabled_CheckedChanged);
			cbPreferred.CheckedChanged += new EventHandler(cbPreferred_CheckedChanged);

			// The image list starts empty, so the icon just added is always at index 0.
			imageList.Images.Add(director.DisplayIcon);
			imageList.TransparentColor = Color.Magenta;
			pbPluginIcon.Image = imageList.Images[0];
		}

		/// <summary>
		/// Detaching the handler first lets the box be unchecked silently; otherwise the handler's
		/// else branch would check it again at once.
		/// </summary>
		public void ClearPreferredCheckbox()
		{
			this.cbPreferred.CheckedChanged -= new EventHandler(cbPreferred_CheckedChanged);
			this.cbPreferred.Checked = false;
			this.cbPreferred.CheckedChanged += new EventHandler(cbPreferred_CheckedChanged);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			using (Pen myPen = new Pen(Color.LightGray))
			{
				myPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				// Draws a dotted gray line along the bottom pixel row as a separator between
				// stacked rows.
				g.DrawLine(myPen, new Point(0, Height - 1), new Point(Width, Height - 1));
			}
		}

		private void updateRedLabels()
		{
			lblNotActivated.Visible = !(pluginInfo.Director as IModule).IsActivated;
			lblNotConfigured.Visible = !(pluginInfo.Director as IModuleEx).PluginConfigured;
		}

		private void updatePreferredCheckBoxEnabled()
		{
			// Preferred can be chosen only when the plugin is activated, configured and enabled; a
			// box that is already checked stays checked when it is greyed out.
			cbPreferred.Enabled = (pluginInfo.Director as IModule).IsActivated && (pluginInfo.Director as IModuleEx).PluginConfigured && pluginInfo.Enabled;
		}

		private void btnOptions_Click(object sender, System.EventArgs e)
		{
			// The options form may change activation or configuration, so the warnings and the
			// preferred box are refreshed after it closes.
			director.ShowOptionsForm(ParentForm);	
			updateRedLabels();
			updatePreferredCheckBoxEnabled();
		}

		private void cbPreferred_CheckedChanged(object sender, System.EventArgs e)
		{
			if (cbPreferred.Checked)
			{
				// Listeners are told before the new preferred ID is stored and saved.
				if (PreferredChecked != null) 
					PreferredChecked(this, EventArgs.Empty);
				UserSettings.LookupSettings.Instance.MTPreferredPlugin = pluginInfo.Director.PluginID;
				UserSettings.LookupSettings.Instance.Save();
				// No global MT manager is told (210's MTManager is built nowhere): the build's MT reads these settings.
			}
			else	// Clicking on the already checked checkbox will uncheck it, we have to recheck it!
			{
				// The handler is detached so that checking the box again does not run this method
				// a second time.
				this.cbPreferred.CheckedChanged -= new EventHandler(cbPreferred_CheckedChanged);
				this.cbPreferred.Checked = true;
				this.cbPreferred.CheckedChanged += new EventHandler(cbPreferred_CheckedChanged);
			}
		}

		private void cbEnabled_CheckedChanged(object sender, System.EventArgs e)
		{
			pluginInfo.Enabled = cbEnabled.Checked;
			if (cbEnabled.Checked)
			{
				// Enabling removes the ID from the disabled list; disabling adds it, creating the
				// list if it is null and skipping duplicates.
				UserSettings.LookupSettings.Instance.MTDisabledPlugins.Remove(pluginInfo.Director.PluginID);
				(pluginInfo.Director as IModuleEx).PluginEnabled = true;
			}
			else
			{
				// Disabling the preferred plugin only shows a warning; the stored preferred plugin
				// stays as it is.
				if (cbPreferred.Checked)
				{
					string caption = RentaZoResourceManager.Instance.GetString("Project.MTInfoControl.DisablePreferred.Caption");
					string text = RentaZoResourceManager.Instance.GetString("Project.MTInfoControl.DisablePreferred.Text");
					MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				if (UserSettings.LookupSettings.Instance.MTDisabledPlugins == null)
					UserSettings.LookupSettings.Instance.MTDisabledPlugins = new System.Collections.Generic.List<string>();
				if (!UserSettings.LookupSettings.Instance.MTDisabledPlugins.Contains(pluginInfo.Director.PluginID))
					UserSettings.LookupSettings.Instance.MTDisabledPlugins.Add(pluginInfo.Director.PluginID);
				(pluginInfo.Director as IModuleEx).PluginEnabled = false;
			}
			// Both branches share this one save, and the preferred box is then re-evaluated
			// against the new enabled state.
			UserSettings.LookupSettings.Instance.Save();
			updatePreferredCheckBoxEnabled();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pbPluginIcon = new System.Windows.Forms.PictureBox();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.lblDescription = new System.Windows.Forms.Label();
			this.lblCopyright = new System.Windows.Forms.Label();
			this.cbEnabled = new System.Windows.Forms.CheckBox();
			this.btnOptions = new System.Windows.Forms.Button();
			this.lblNotActivated = new System.Windows.Forms.Label();
			this.lblNotConfigured = new System.Windows.Forms.Label();
			this.cbPreferred = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.pbPluginIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// pbPluginIcon
			// 
			this.pbPluginIcon.BackColor = System.Drawing.Color.Transparent;
			this.pbPluginIcon.Location = new System.Drawing.Point(4, 4);
			this.pbPluginIcon.Name = "pbPluginIcon";
			this.pbPluginIcon.Size = new System.Drawing.Size(64, 64);
			this.pbPluginIcon.TabIndex = 0;
			this.pbPluginIcon.TabStop = false;
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList.ImageSize = new System.Drawing.Size(64, 64);
			this.imageList.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// lblDescription
			// 
			this.lblDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblDescription.Location = new System.Drawing.Point(72, 8);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(436, 20);
			this.lblDescription.TabIndex = 1;
			// 
			// lblCopyright
			// 
			this.lblCopyright.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCopyright.Location = new System.Drawing.Point(72, 28);
			this.lblCopyright.Name = "lblCopyright";
			this.lblCopyright.Size = new System.Drawing.Size(300, 20);
			this.lblCopyright.TabIndex = 2;
			// 
			// cbEnabled
			// 
			this.cbEnabled.Location = new System.Drawing.Point(172, 51);
			this.cbEnabled.Name = "cbEnabled";
			this.cbEnabled.Size = new System.Drawing.Size(220, 20);
			this.cbEnabled.TabIndex = 3;
			this.cbEnabled.Text = "&Enable plugin";
			this.cbEnabled.UseVisualStyleBackColor = true;
			// 
			// btnOptions
			// 
			this.btnOptions.BackColor = System.Drawing.SystemColors.Control;
			this.btnOptions.Location = new System.Drawing.Point(72, 52);
			this.btnOptions.Name = "btnOptions";
			this.btnOptions.Size = new System.Drawing.Size(92, 23);
			this.btnOptions.TabIndex = 4;
			this.btnOptions.Text = "O&ptions";
			this.btnOptions.UseVisualStyleBackColor = false;
			this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
			// 
			// lblNotActivated
			// 
			this.lblNotActivated.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblNotActivated.ForeColor = System.Drawing.Color.Red;
			this.lblNotActivated.Location = new System.Drawing.Point(392, 56);
			this.lblNotActivated.Name = "lblNotActivated";
			this.lblNotActivated.Size = new System.Drawing.Size(116, 20);
			this.lblNotActivated.TabIndex = 5;
			this.lblNotActivated.Text = "Not activated";
			this.lblNotActivated.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblNotConfigured
			// 
			this.lblNotConfigured.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblNotConfigured.ForeColor = System.Drawing.Color.Red;
			this.lblNotConfigured.Location = new System.Drawing.Point(372, 40);
			this.lblNotConfigured.Name = "lblNotConfigured";
			this.lblNotConfigured.Size = new System.Drawing.Size(136, 16);
			this.lblNotConfigured.TabIndex = 6;
			this.lblNotConfigured.Text = "Not configured";
			this.lblNotConfigured.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cbPreferred
			// 
			this.cbPreferred.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top)));
			this.cbPreferred.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cbPreferred.Location = new System.Drawing.Point(333, 4);
			this.cbPreferred.Name = "cbPreferred";
			this.cbPreferred.Size = new System.Drawing.Size(180, 24);
			this.cbPreferred.TabIndex = 7;
			this.cbPreferred.Text = "Preferred";
			this.cbPreferred.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cbPreferred.UseVisualStyleBackColor = true;
			// 
			// MTInfoControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(248)))), ((int)(((byte)(227)))));
			this.Controls.Add(this.cbPreferred);
			this.Controls.Add(this.lblNotConfigured);
			this.Controls.Add(this.lblNotActivated);
			this.Controls.Add(this.btnOptions);
			this.Controls.Add(this.cbEnabled);
			this.Controls.Add(this.lblCopyright);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.pbPluginIcon);
			this.Name = "MTInfoControl";
			this.Size = new System.Drawing.Size(513, 80);
			((System.ComponentModel.ISupportInitialize)(this.pbPluginIcon)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private PictureBox pbPluginIcon;
		private ImageList imageList;
		private Label lblDescription;
		private Label lblCopyright;
		private CheckBox cbEnabled;
		private Button btnOptions;
		private Label lblNotActivated;
		private Label lblNotConfigured;
		private CheckBox cbPreferred;
		private System.ComponentModel.IContainer components;
	}
}
