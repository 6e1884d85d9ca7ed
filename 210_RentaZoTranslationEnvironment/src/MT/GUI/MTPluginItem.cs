using System;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.MTInterfaces;
using RentaZo.Networking.Common.Plugins;
using RentaZo.TranslationEnvironment.MT.Plugins;

namespace RentaZo.TranslationEnvironment.MT.GUI {
	public partial class MTPluginItem : UserControl {

		/// <summary>
		/// Set by the constructor overload and checked by the click handlers; Unavailable makes
		/// common_Click ignore clicks.
		/// </summary>
		private enum Mode {
			Local,
			Remote,
			Unavailable,
		}

		public delegate void PluginSettingsChangedDelegate(Plugin plugin, PluginSettings pluginSettings);

		public event PluginSettingsChangedDelegate PluginSettingsChanged;

		public delegate void PluginEnabledChangedDelegate(Plugin plugin, PluginSettings pluginSettings, bool enabled);

		public event PluginEnabledChangedDelegate PluginEnabledChanged;

		/// <summary>
		/// setEnabled also writes this field, so the property setter's early return skips a
		/// repeated event for an unchanged value.
		/// </summary>
		bool pluginEnabled;
		public bool PluginEnabled {
			get {
				return pluginEnabled;
			}
			set {
				if (value == pluginEnabled) return;
				pluginEnabled = value;
				setEnabled(value);
			}
		}

		Mode mode;

		/// <summary>
		/// Icon shown while disabled; stays null when the plugin has no display icon, and the
		/// current image is then kept.
		/// </summary>
		Bitmap grayScaledPluginIcon;

		/// <summary>
		/// Null means not configured yet, which makes the arrow visible while enabled; replaced by
		/// each options dialog result.
		/// </summary>
		PluginSettings pluginSettings;

		IMTPlugin director;

		PluginLoader pluginLoader;

		public Plugin Plugin { get; private set; }

		public MTPluginItem() {
			this.InitializeComponent();

			if (DesignHelper.IsDesigning()) {
				return;
			}

			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Shared setup for the other overloads. It returns early on a null plugin, before any
		/// handler is wired. The PluginEnabledChanged raised here by setEnabled(false) reaches no
		/// one, since nothing can subscribe before construction ends.
		/// </summary>
		public MTPluginItem(Plugin plugin, MTSettingsData.MTSetting pluginSettings) : this() {
			if (plugin == null) return;

			this.Plugin = plugin;

			// Null settings at any step yield null.
			this.pluginSettings = pluginSettings?.PluginSettings?.ToMT();

			this.lbPluginName.Text = plugin.FriendlyName;
			this.lbCopyrightText.Text = plugin.CopyrightText;

			if (plugin.DisplayIcon != null) {
				this.grayScaledPluginIcon = ImageGrayscale.Grayscale(plugin.DisplayIcon as Bitmap);
			}
			
			// Applies the disabled look (gray icon, gray name, hidden arrow) before the handlers
			// are wired.
			this.setEnabled(false);
			this.setEventHandlers();


		}

		public MTPluginItem(Plugin plugin): this(plugin, null) {
			this.cbEnabled.Enabled = false;

			this.mode = Mode.Unavailable;

			this.lbCopyrightText.Text = RentaZoResourceManager.Instance.GetString("MTPluginItem.Missing");
			this.lbCopyrightText.ForeColor = Color.Red;
		}

		public MTPluginItem(Plugin plugin, MTSettingsData.MTSetting pluginSettings, IMTPlugin director) : this(plugin, pluginSettings) {
			this.director = director;
			// The config button opens the director's options form.
			this.configBox.Click += this.ConfigBox_Click_Local;
			this.mode = Mode.Local;
		}

		public MTPluginItem(Plugin plugin, MTSettingsData.MTSetting pluginSettings, PluginLoader pluginLoader) : this(plugin, pluginSettings) {
			this.pluginLoader = pluginLoader;
			// The config button loads the plugin bytes through the loader and edits the settings
			// from them.
			this.configBox.Click += this.ConfigBox_Click_Remote;
			this.mode = Mode.Remote;
		}

		private void setEventHandlers() {
			this.cbEnabled.CheckedChanged += cbEnabled_CheckedChanged;

			// Clicks on the row itself and on these children go through common_Click; the checkbox
			// and the config button keep their own handlers.
			var controlsToOpenPluginSettings = new Control[] { pbPluginIcon, lbCopyrightText, lbPluginName, configArrow, this};

			foreach (var control in controlsToOpenPluginSettings) {
				control.Click += common_Click;
			}

			// Both config handlers are removed because either overload may have added one;
			// removing a delegate that was never added does nothing.
			this.Disposed += (sender, e) => {
				this.configBox.Click -= this.ConfigBox_Click_Local;
				this.configBox.Click -= this.ConfigBox_Click_Remote;
				this.cbEnabled.CheckedChanged -= cbEnabled_CheckedChanged;

				foreach (var control in controlsToOpenPluginSettings) {
					control.Click -= common_Click;
				}
			};
		}

		/// <summary>
		/// WinForms raises MouseLeave when the cursor moves onto a child control, so the hover
		/// image is reset only once the cursor is really outside the row.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e) {
			if (!this.ClientRectangle.Contains(this.PointToClient(Control.MousePosition))) {
				this.configBox.OnMouseLeave();
			}
		}

		protected override void OnMouseEnter(EventArgs e) {
			if(this.ClientRectangle.Contains(this.PointToClient(Control.MousePosition))) {
				this.configBox.OnMouseEnter();
			}
		}

		/// <summary>
		/// The first click on a disabled row enables it; once enabled, a click acts as a press of
		/// the config button.
		/// </summary>
		private void common_Click(object sender, EventArgs e) {
			if (this.mode == Mode.Unavailable) return;

			if (!this.cbEnabled.Checked) {
				this.setEnabled(true);
			} else {
				this.configBox.RaiseOnClick();
			}
		}

		private void cbEnabled_CheckedChanged(object sender, EventArgs e) {
			setEnabled(cbEnabled.Checked);
		}

		/// <summary>
		/// Stores the flag, raises PluginEnabledChanged, syncs the checkbox and restyles the row.
		/// CheckedChanged is detached while Checked is set so the handler does not re-enter here
		/// and raise the event twice.
		/// </summary>
		void setEnabled(bool enabled) {
			this.pluginEnabled = enabled;
			this.PluginEnabledChanged?.Invoke(this.Plugin, this.pluginSettings, enabled);

			if (cbEnabled.Checked != enabled) {
				cbEnabled.CheckedChanged -= this.cbEnabled_CheckedChanged;
				cbEnabled.Checked = enabled;
				cbEnabled.CheckedChanged += this.cbEnabled_CheckedChanged;
			}

			if (enabled) {
				this.configBox.Enabled = true;
				// ConfigBox's EnabledChanged sets the plain image, so the hover image is applied
				// afterwards as the enabled look.
				this.configBox.OnMouseEnter();

				if (this.Plugin.DisplayIcon != null) {
					this.pbPluginIcon.Image = this.Plugin.DisplayIcon;
				}

				this.lbPluginName.ForeColor = Color.Black;
				this.BackColor = Color.White;

				// An enabled plugin with no settings shows the arrow as a prompt to configure.
				if (this.pluginSettings == null) {
					this.configArrow.Visible = true;
				}
			} else {
				this.configBox.Enabled = false;

				if(this.grayScaledPluginIcon != null) {
					this.pbPluginIcon.Image = this.grayScaledPluginIcon;
				}

				this.lbPluginName.ForeColor = Color.FromArgb(127,127,127);
				this.BackColor = Color.FromArgb(250,250,250);

				this.configArrow.Visible = false;
			}
		}

		private void ConfigBox_Click_Local(object sender, EventArgs e) {
			if (this.mode != Mode.Local) {
				throw new InvalidOperationException();
			}
			ShowGDPRWarningForMTHelper.ShowGDPRWarningForMTIfNeeded(this.ParentForm);
			// The form's result overwrites the stored settings; a null result leaves them null,
			// raises no change event and brings the arrow back.
			this.pluginSettings = this.director.ShowOptionsForm(this.ParentForm, this.pluginSettings, null);
			if (this.pluginSettings != null) {
				this.PluginSettingsChanged?.Invoke(this.Plugin, this.pluginSettings);
			}

			this.configArrow.Visible = this.pluginSettings == null;
		}

		void ConfigBox_Click_Remote(object sender, EventArgs e) {
			if (this.mode != Mode.Remote) {
				throw new InvalidOperationException();
			}

			// A null result means loading failed, and an error is logged and shown instead of the
			// options.
			byte[] dll = this.pluginLoader.LoadPlugin(this.Plugin);

			if (dll != null) {
				this.pluginSettings = RemotePluginEditSettingsHelper.ShowPluginOptions(dll, this.ParentForm, this.pluginSettings);
				if (this.pluginSettings != null) {
					this.PluginSettingsChanged?.Invoke(this.Plugin, this.pluginSettings);
				}

				this.configArrow.Visible = this.pluginSettings == null;

				//Set focus back, because clicking on the config button, if succeed, will switch to white mode (writed above).
				//The focus needs to be set back to this control so the for example the icon file is not changed because of MouseEnter and MouseLeave events.
				this.Focus();
			} else {
				var mbCaption = RentaZoResourceManager.Instance.GetString("MTPluginItem.Caption");
				var mbText = RentaZoResourceManager.Instance.GetString("MTPluginItem.FailedToLoadPlugin");
				Log.WriteError(mbText);
				MessageBox.Show(mbText, mbCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Draws a one-pixel light gray line along the bottom edge to separate rows.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);

			Graphics g = e.Graphics;

			Pen p = Pens.LightGray;

			g.DrawLine(p, new Point(0, this.Height - 1), new Point(this.Width, this.Height - 1));
		}

		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			rePosElements();
		}

		/// <summary>
		/// Right-aligns the config button 10 px from the edge and places the arrow 6 px to its
		/// left, both centred vertically. Example: with a 529x65 row, a 20x20 button and a 178x28
		/// arrow, the button goes to (499, 22) and the arrow to (315, 18).
		/// </summary>
		private void rePosElements() {
			int right = 10;

			var cbPosX = this.Width - configBox.Width - right;
			var cbPosY = (this.Height / 2) - (configBox.Height / 2);

			this.configBox.Location = new Point(cbPosX, cbPosY);

			var caPosX = cbPosX - this.configArrow.Width - 6;
			var caPosY = (this.Height / 2) - (configArrow.Height / 2);

			this.configArrow.SetWidth();
			this.configArrow.Location = new Point(caPosX, caPosY);
		}
	};
}
