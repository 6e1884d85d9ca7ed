/*
 * A WinForms control that lets the user turn anonymous usage-data collection on or off and writes
 * that choice back through a server config manager. Init reads the stored state, caches it and
 * checks the matching radio button. Later button changes update the cached state and raise
 * SettingsChanged. ApplyChanges stores a new config built from the cached state. Init must run
 * before ApplyChanges, because the manager field is set only there. The two links open web pages
 * in the default handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common.Telemetry.Configuration;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Utils.Gui.CommonControls;
using System.Diagnostics;

namespace RentaZo.Networking.Client.ServerConfig
{
	public class UsageDataConfigControl: UserControl
	{
		public event EventHandler SettingsChanged;

		private IServerMainConfigManager serverConfigManager;
		private TelemetryCollectionEnabledState enabledState;
		/// <summary>
		/// Set to true while Init sets the buttons from code, so that rb_CheckedChanged ignores
		/// those changes and SettingsChanged is not raised for them.
		/// </summary>
		private bool initializing;

		private IContainer components;
		private GroupBox groupBox1;
		private TableLayoutPanel tableLayoutPanel1;
		private Label label1;
		private Panel panel1;
		private RadioButton rbDisable;
		private RadioButton rbEnable;
		private LinkLabelEx lnkLearnMore;
		private LinkLabelEx lnkSeePrivacyPolicy;

		public UsageDataConfigControl()
		{
			InitializeComponent();

			if ( DesignHelper.IsDesigning() )
				return;

			ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );
		}

		public void Init( IServerMainConfigManager serverConfigManager )
		{
			this.serverConfigManager = serverConfigManager;

			this.initializing = true;

			this.enabledState = TelemetryCollectionEnabledStateHelper.ToTelemetryCollectionEnabledState(
				this.serverConfigManager.GetTelemetryCollectionConfig().EnabledState );
			switch ( this.enabledState )
			{
				case TelemetryCollectionEnabledState.Enabled:
					this.rbEnable.Checked = true;
					break;

				case TelemetryCollectionEnabledState.Disabled:
					this.rbDisable.Checked = true;
					break;

				// When the stored state is the enum's default value, both buttons are cleared, so
				// no choice is shown until the user picks one.
				case default( TelemetryCollectionEnabledState ):
					this.rbEnable.Checked = false;
					this.rbDisable.Checked = false;
					break;
			}

			this.initializing = false;
		}

		public void ApplyChanges()
		{
			this.serverConfigManager.SetTelemetryCollectionConfig( new TelemetryCollectionConfig
			{
				EnabledState = TelemetryCollectionEnabledStateHelper.Serialize( this.enabledState ),
			} );
		}
		
		private void rb_CheckedChanged( object sender, EventArgs e )
		{
			if ( this.initializing )
				return;

			// Both buttons share this handler, and one click fires it for the button being
			// unchecked and for the one being checked. The state is therefore read from rbEnable
			// alone, and SettingsChanged can be raised twice for a single click.
			this.enabledState = this.rbEnable.Checked ? TelemetryCollectionEnabledState.Enabled : TelemetryCollectionEnabledState.Disabled;
			this.SettingsChanged?.Invoke( sender, e );
		}

		private void lnkLearnMore_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			Process.Start( "https://www.product-vendor.example/services/customer-insights-program" );
		}

		private void lnkSeePrivacyPolicy_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			Process.Start( "https://www.product-vendor.example/legal/privacy-policy" );
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && this.components != null )
				this.components.Dispose();

			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager( typeof( UsageDataConfigControl ) );
			this.groupBox1 = new GroupBox();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.label1 = new Label();
			this.panel1 = new Panel();
			this.lnkLearnMore = new LinkLabelEx();
			this.rbDisable = new RadioButton();
			this.rbEnable = new RadioButton();
			this.lnkSeePrivacyPolicy = new LinkLabelEx();
			this.groupBox1.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add( this.tableLayoutPanel1 );
			this.groupBox1.Dock = DockStyle.Top;
			this.groupBox1.Location = new Point( 0, 0 );
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size( 515, 208 );
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Sending anonymous usage data";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 100F ) );
			this.tableLayoutPanel1.Controls.Add( this.label1, 0, 0 );
			this.tableLayoutPanel1.Controls.Add( this.lnkLearnMore, 0, 3 );
			this.tableLayoutPanel1.Controls.Add( this.lnkSeePrivacyPolicy, 0, 1 );
			this.tableLayoutPanel1.Controls.Add( this.panel1, 0, 2 );
			this.tableLayoutPanel1.Dock = DockStyle.Fill;
			this.tableLayoutPanel1.Location = new Point( 3, 16 );
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add( new RowStyle() );
			this.tableLayoutPanel1.RowStyles.Add( new RowStyle( SizeType.Absolute, 20F ) );
			this.tableLayoutPanel1.RowStyles.Add( new RowStyle() );
			this.tableLayoutPanel1.RowStyles.Add( new RowStyle( SizeType.Absolute, 20F ) );
			this.tableLayoutPanel1.RowStyles.Add( new RowStyle( SizeType.Absolute, 20F ) );
			this.tableLayoutPanel1.Size = new Size( 509, 189 );
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point( 5, 8 );
			this.label1.Margin = new Padding( 5, 8, 5, 8 );
			this.label1.Name = "label1";
			this.label1.Size = new Size( 481, 39 );
			this.label1.TabIndex = 0;
			this.label1.Text = resources.GetString( "label1.Text" );
			// 
			// panel1
			// 
			this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.panel1.Controls.Add( this.rbDisable );
			this.panel1.Controls.Add( this.rbEnable );
			this.panel1.Location = new Point( 3, 78 );
			this.panel1.Margin = new Padding( 3, 3, 3, 0 );
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size( 503, 66 );
			this.panel1.TabIndex = 1;
			// 
			// lnkLearnMore
			// 
			this.lnkLearnMore.ActiveLinkColor = Color.FromArgb( 0, 0, 192 );
			this.lnkLearnMore.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.lnkLearnMore.AutoSize = true;
			this.lnkLearnMore.Font = new Font( "Verdana", 8.25F );
			this.lnkLearnMore.ForeColor = Color.FromArgb( 0, 0, 192 );
			this.lnkLearnMore.LinkArea = new LinkArea( 0, 39 );
			this.lnkLearnMore.LinkBehavior = LinkBehavior.NeverUnderline;
			this.lnkLearnMore.LinkColor = Color.FromArgb( 0, 0, 192 );
			this.lnkLearnMore.Location = new Point( 3, 171 );
			this.lnkLearnMore.Name = "lnkLearnMore";
			this.lnkLearnMore.Size = new Size( 230, 18 );
			this.lnkLearnMore.TabIndex = 2;
			this.lnkLearnMore.TabStop = true;
			this.lnkLearnMore.Text = "Learn more about analytics and privacy";
			this.lnkLearnMore.UseCompatibleTextRendering = true;
			this.lnkLearnMore.VisitedLinkColor = Color.FromArgb( 0, 0, 192 );
			this.lnkLearnMore.LinkClicked += new LinkLabelLinkClickedEventHandler( this.lnkLearnMore_LinkClicked );
			// 
			// rbDisable
			// 
			this.rbDisable.AutoSize = true;
			this.rbDisable.Location = new Point( 3, 39 );
			this.rbDisable.Name = "rbDisable";
			this.rbDisable.Size = new Size( 276, 17 );
			this.rbDisable.TabIndex = 1;
			this.rbDisable.Text = "Disable anonymous usage data sharing on this server";
			this.rbDisable.UseVisualStyleBackColor = true;
			this.rbDisable.CheckedChanged += new EventHandler( this.rb_CheckedChanged );
			// 
			// rbEnable
			// 
			this.rbEnable.AutoSize = true;
			this.rbEnable.Location = new Point( 3, 8 );
			this.rbEnable.Name = "rbEnable";
			this.rbEnable.Size = new Size( 274, 17 );
			this.rbEnable.TabIndex = 0;
			this.rbEnable.Text = "Enable anonymous usage data sharing on this server";
			this.rbEnable.UseVisualStyleBackColor = true;
			this.rbEnable.CheckedChanged += new EventHandler( this.rb_CheckedChanged );
			// 
			// lnkSeePrivacyPolicy
			// 
			this.lnkSeePrivacyPolicy.ActiveLinkColor = Color.FromArgb( 0, 0, 192 );
			this.lnkSeePrivacyPolicy.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.lnkSeePrivacyPolicy.AutoSize = true;
			this.lnkSeePrivacyPolicy.Font = new Font( "Verdana", 8.25F );
			this.lnkSeePrivacyPolicy.ForeColor = Color.FromArgb( 0, 0, 192 );
			this.lnkSeePrivacyPolicy.LinkArea = new LinkArea( 0, 61 );
			this.lnkSeePrivacyPolicy.LinkBehavior = LinkBehavior.NeverUnderline;
			this.lnkSeePrivacyPolicy.LinkColor = Color.FromArgb( 0, 0, 192 );
			this.lnkSeePrivacyPolicy.Location = new Point( 3, 57 );
			this.lnkSeePrivacyPolicy.Name = "lnkSeePrivacyPolicy";
			this.lnkSeePrivacyPolicy.Size = new Size( 361, 18 );
			this.lnkSeePrivacyPolicy.TabIndex = 3;
			this.lnkSeePrivacyPolicy.TabStop = true;
			this.lnkSeePrivacyPolicy.Text = "By enabling usage data sharing, you accept our privacy policy.";
			this.lnkSeePrivacyPolicy.UseCompatibleTextRendering = true;
			this.lnkSeePrivacyPolicy.VisitedLinkColor = Color.FromArgb( 0, 0, 192 );
			this.lnkSeePrivacyPolicy.LinkClicked += new LinkLabelLinkClickedEventHandler( this.lnkSeePrivacyPolicy_LinkClicked );
			// 
			// UsageDataConfigControl
			// 
			this.AutoScaleDimensions = new SizeF( 6F, 13F );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add( this.groupBox1 );
			this.Name = "UsageDataConfigControl";
			this.Size = new Size( 515, 262 );
			this.groupBox1.ResumeLayout( false );
			this.tableLayoutPanel1.ResumeLayout( false );
			this.tableLayoutPanel1.PerformLayout();
			this.panel1.ResumeLayout( false );
			this.panel1.PerformLayout();
			this.ResumeLayout( false );
		}
	}
}
