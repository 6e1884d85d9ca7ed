/*
 * Lets the user edit the server-wide security settings: account lockout and self-service password
 * reset. Init must run before ApplyChanges, because it creates the remote config manager that
 * ApplyChanges writes through, and it fills the controls from the server's current SecurityConfig.
 * The designer wires every checkbox and number box to onChanged, so any edit, including the value
 * changes Init makes, can raise SettingsChanged.
 */
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerConfig;
using Bridarix.Utils;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Networking.Client.ServerConfig
{
    public partial class SecuritySettingsControl : UserControl
	{
        private IServerMainConfigManager serverConfigManager;
		private ISecurityManager securityManager;

		public event EventHandler SettingsChanged;

		public SecuritySettingsControl()
		{
			InitializeComponent();

			if ( DesignHelper.IsDesigning() )
				return;

			Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts( Assembly.GetExecutingAssembly(), this );
		}

		private void onChanged( object sender, EventArgs e )
		{
			// The three lockout number boxes are usable only while lockout is enabled; this is
			// recomputed on every change.
			this.numLockoutDuration.Enabled = this.numLockoutThreshold.Enabled = this.numResetLockoutCounter.Enabled = this.cbEnableAccountLockout.Checked;
			if ( SettingsChanged != null )
				SettingsChanged( this, null );
		}

		// No property parameters because all settings are global.
		public void Init( string serverURL )
		{
			serverConfigManager = RemotingObjectFactory.GetServerMainConfigManager( serverURL );
			securityManager = RemotingObjectFactory.GetSecurityManager( serverURL, RemotingGuiBehavior.Default );
			SecurityConfig cfg = serverConfigManager.GetSecurityConfig();

			cbEnableAccountLockout.Checked = cfg.EnableAccountLockout;

			this.cbPasswordReset.Checked = cfg.EnableRequestingForgottenPasswordReset;

			setNumUpDownValueRespectingMinMax( this.numLockoutDuration, cfg.AccountLockoutDuration );
			setNumUpDownValueRespectingMinMax( this.numLockoutThreshold, cfg.AccountLockoutThreshold );
			setNumUpDownValueRespectingMinMax( this.numResetLockoutCounter, cfg.ResetAccountLockoutAfter );
		}

		private static void setNumUpDownValueRespectingMinMax( NumericUpDown numControl, int value)
		{
			// Clamps into the control's range, since assigning a Value outside Minimum..Maximum
			// throws. Example: a stored threshold of 1 becomes Max(Min(1, Maximum), 3) = 3, and
			// ApplyChanges would then save 3.
			numControl.Value = Math.Max( Math.Min( (decimal)value, numControl.Maximum ), numControl.Minimum );
		}

		internal void ApplyChanges()
		{
			// Builds a full new config from the current control values, so every setting is
			// written together.
			this.serverConfigManager.SetSecurityConfig(
				new SecurityConfig()
				{
					EnableAccountLockout = this.cbEnableAccountLockout.Checked,
					AccountLockoutThreshold = (int)this.numLockoutThreshold.Value,
					AccountLockoutDuration = (int)this.numLockoutDuration.Value,
					ResetAccountLockoutAfter = (int)this.numResetLockoutCounter.Value,
					EnableRequestingForgottenPasswordReset = this.cbPasswordReset.Checked
				}
			);
		}
	}
}
