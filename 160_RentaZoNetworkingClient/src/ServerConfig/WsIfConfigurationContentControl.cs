/*
 * A WinForms panel for editing web-service interface settings: the displayed base address and
 * protocol, an IP allow-list, an API key and an advanced fault-handling flag. The host pushes
 * values in through the properties. User edits raise StateChanged so the host can read the values
 * back. RefreshControlStates enables the IP entry controls only when connections are limited, and
 * the key controls only when the key checkbox is on. It then shows or clears a warning on the key
 * box. That warning reads isWsApiEnabled and usingHttps, whose setters do not recheck it, so set
 * IsWsApiEnabled and UsingHttps before anything that calls RefreshControlStates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using Bridarix.Utils.Net;
using Bridarix.Utils.WsApi;
using Bridarix.Utils.Utils;
using Bridarix.Utils;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using RentaZo.Common;
using IPHelper = RentaZo.Common.IPHelper;

namespace RentaZo.Networking.Client.ServerConfig
{
    public partial class WsIfConfigurationContentControl : UserControl
    {

        /// <summary>
        /// Raised after user edits: adding or removing an IP, checkbox and radio changes, and a new
        /// or pasted key. Handlers get no arguments and must read the properties back.
        /// </summary>
        public delegate void StateChangedHandler();
        public event StateChangedHandler StateChanged;
        /// <summary>
        /// Written only by the UsingHttps setter and read by validateApiKeyIsOverHttps. While it is
        /// false, an enabled key under an enabled WS API gets the HTTP warning.
        /// </summary>
        private bool usingHttps = false;

        private bool isWsApiEnabled;

        [System.ComponentModel.Browsable( false )]
        [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
        public string BaseAddress
        {
            get
            {
                return lblBaseAddress.Text;
            }
            set
            {
                // The getter returns the label text after both TrimStart calls, so it need not
                // equal the string that was assigned.
                lblBaseAddress.Text = value
                    .TrimStart( "http://", StringComparison.InvariantCultureIgnoreCase )
                    .TrimStart( "https://", StringComparison.InvariantCultureIgnoreCase );
            }
        }

        [System.ComponentModel.Browsable( false )]
        [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
        public bool IsAdvancedFaultHandlingEnabled { get { return cbAdvancedFaultHandling.Checked; } set { cbAdvancedFaultHandling.Checked = value; } }

        [System.ComponentModel.Browsable( false )]
        [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
        public bool IsAllConnectionsEnabled
        {
            get
            {
                return rbEnableAllConn.Checked;
            }
            set
            {
                // Each Checked change raises CheckedChanged, which runs RefreshControlStates and
                // StateChanged. A host assignment that flips the value therefore fires
                // StateChanged too, while the explicit call below covers an unchanged value where
                // no event fires.
                rbEnableAllConn.Checked = value;
                rbLimitConn.Checked = !value;
                RefreshControlStates();
            }
        }

        [System.ComponentModel.Browsable( false )]
        [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
        public bool IsWsApiEnabled
        {
            get
            {
                return isWsApiEnabled;
            }
            set
            {
                isWsApiEnabled = value;
                // Only the status label changes here. The HTTPS warning is not recomputed until
                // RefreshControlStates runs.
                string enabledDescription = value
                    ? RentaZoResourceManager.Instance.GetString( "WsIfConfig.WsApiEnabled" )
                    : RentaZoResourceManager.Instance.GetString( "WsIfConfig.WsApiDisabled" );
                lblWsApiStatus.Text = enabledDescription;
            }
        }

        private ToolTip tp = new ToolTip();

        public WsIfConfigurationContentControl()
        {
            InitializeComponent();

            // The same ToolTip instance also serves the hover list built in
            // lbIpAddress_MouseHover.
            tp.SetToolTip( lblWsApiStatus, RentaZoResourceManager.Instance.GetString( "WsIfConfig.WsApiStatusToolTip" ) );

            // Runs after InitializeComponent so every control exists, and its texts replace the
            // designer's.
            ControlLocalizer.SetAllTexts( Assembly.GetExecutingAssembly(), this );
        }

        [System.ComponentModel.Browsable( false )]
        [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
        public bool IsLocal
        {
            set
            {
                // There is no getter. False disables this control and, through it, every child.
                this.Enabled = value;
            }
        }

        [System.ComponentModel.Browsable( false )]
        [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
        public IEnumerable<string> IpAddressItems
        {
            get
            {
                // Reads the live list on each enumeration. The foreach casts each item to string,
                // which holds because this control adds strings only.
                foreach ( string item in lbIpAddress.Items )
                    yield return item;
            }
            set
            {
                // Replaces the list wholesale and, unlike btnAdd_Click, does not reject
                // duplicates.
                lbIpAddress.Items.Clear();
                foreach ( string ip in value )
                    lbIpAddress.Items.Add( ip );
            }
        }

        public void RefreshControlStates()
        {
            bool enabled;
            // The list, both buttons and all four octet boxes are usable only while "limit
            // connections" is selected.
            btnAdd.Enabled = btnRemove.Enabled = lbIpAddress.Enabled = enabled = rbLimitConn.Checked;
            tbIpPart1.Enabled = tbIpPart2.Enabled = tbIpPart3.Enabled = tbIpPart4.Enabled = rbLimitConn.Checked;

            // The generate and paste links and the key box follow the checkbox, and then the HTTP
            // warning is recomputed from the new state.
            lnkGenerateApiKey.Enabled = lnkPasteApiKey.Enabled = tbApiKey.Enabled = enabled = cbEnableApiKey.Checked;
            validateApiKeyIsOverHttps();
        }

        [System.ComponentModel.Browsable( false )]
        [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
        public bool UsingHttps
        {
            set
            {
                // The resource string is a format whose {0} becomes "HTTPS" or "HTTP". The warning
                // is not rechecked here.
                lblProtocol.Text = string.Format( RentaZoResourceManager.Instance.GetString( "WsIfConfig.ProtocolDescription" ), value ? "HTTPS" : "HTTP" );
                usingHttps = value;
            }
        }

        [System.ComponentModel.Browsable( false )]
        [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
        public bool IsApiKeyGroupEnabled 
        { 
            get 
            { 
                return gbApiKey.Enabled; 
            } 
            set 
            { 
                // Disabling the group turns off all its children at once, regardless of what
                // RefreshControlStates set on them.
                gbApiKey.Enabled = value; 
            } 
        }

        [System.ComponentModel.Browsable( false )]
        [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
        public bool IsApiKeyEnabled
        {
            get
            {
                return cbEnableApiKey.Checked;
            }
            set
            {
                cbEnableApiKey.Checked = value;
            }
        }

        [System.ComponentModel.Browsable( false )]
        [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
        public string ApiKey
        {
            get
            {
                return tbApiKey.Text;
            }
            set
            {
                // Null is stored as an empty string, so the getter returns empty rather than null
                // after this setter.
                if ( value == null )
                    tbApiKey.Text = string.Empty;
                else
                    tbApiKey.Text = value;
            }
        }

        protected override void OnSizeChanged( EventArgs e )
        {
            base.OnSizeChanged( e );

            // Only direct children and their children are narrowed. For example, a child at X 3
            // with width 520 inside a 400-wide parent has 523 > 400, so it becomes 400 - 3 - 10 =
            // 387.
            foreach ( Control ctrl in this.Controls )
            {
                ctrl.Width = ( ctrl.Location.X + ctrl.Width ) > this.Width ? this.Width - 10 : ctrl.Width;

                foreach ( Control child in ctrl.Controls )
                    child.Width = ( child.Location.X + child.Width ) <= ctrl.Width ? child.Width : ctrl.Width - child.Location.X - 10;
            }
        }

        private void btnAdd_Click( object sender, EventArgs e )
        {
            if ( !validateIP() )
            {
                // Falls back to built-in English text when no resource manager instance exists.
                string errMsg = Bridarix.Utils.Application.ResourceMgr.Instance == null ? "Invalid IP address format." : Bridarix.Utils.Application.ResourceMgr.Instance.GetStringFromDefaultSource( "WsIfConfig.InvalidIPAddressFormat" );
                System.Windows.Forms.MessageBox.Show( this.ParentForm, errMsg, AppDefines.AppName );
                return;
            }

            string ipAddress = getIpAddressFromControl();
            foreach ( string addr in lbIpAddress.Items )
                if ( addr == ipAddress )
                {
                    string errMsg = Bridarix.Utils.Application.ResourceMgr.Instance == null ? "This IP address is already in the list." : Bridarix.Utils.Application.ResourceMgr.Instance.GetStringFromDefaultSource( "WsIfConfig.IpIsPartOfList" );
                    System.Windows.Forms.MessageBox.Show( this.ParentForm, errMsg, AppDefines.AppName );
                    return;
                }

            lbIpAddress.Items.Add( ipAddress );

            if ( StateChanged != null )
                this.StateChanged();
        }

        private string getIpAddressFromControl()
        {
            // Joins the boxes as typed, without normalization. For example, "192", "168", "1" and
            // "*" give "192.168.1.*".
            return string.Format( "{0}.{1}.{2}.{3}", this.tbIpPart1.Text, this.tbIpPart2.Text, this.tbIpPart3.Text, this.tbIpPart4.Text );
        }

        private bool validateIP()
        {
            string[] parts = { this.tbIpPart1.Text, this.tbIpPart2.Text, this.tbIpPart3.Text, this.tbIpPart4.Text };
            return IPHelper.ValidateIPParts( parts, true );
        }

        private void btnRemove_Click( object sender, EventArgs e )
        {
            if ( this.lbIpAddress.Items.Count == 0 )
                return;

            // Removing from the highest selected index down keeps the lower indices still to be
            // removed valid. Selected 1 and 3 remove 3 first, then 1.
            for ( int i = this.lbIpAddress.SelectedIndices.Count - 1; i >= 0; i-- )
                this.lbIpAddress.Items.RemoveAt( this.lbIpAddress.SelectedIndices[i] );

            // Raised whenever the list is non-empty, even if nothing was selected and removed.
            if ( StateChanged != null )
                this.StateChanged();
        }

        private void cbAdvancedFaultHandling_CheckedChanged( object sender, EventArgs e )
        {
            if ( StateChanged != null )
                this.StateChanged();
        }

        private void rbEnableAllConn_CheckedChanged( object sender, EventArgs e )
        {
            // Switching radios fires this handler and rbLimitConn_CheckedChanged, so
            // RefreshControlStates and StateChanged each run twice.
            RefreshControlStates();
            if ( StateChanged != null )
                this.StateChanged();
        }

        private void rbLimitConn_CheckedChanged( object sender, EventArgs e )
        {
            RefreshControlStates();
            if ( StateChanged != null )
                this.StateChanged();
        }

        private void cbEnableApiKey_CheckedChanged( object sender, EventArgs e )
        {
            RefreshControlStates();
            // Runs after RefreshControlStates so the warning already sees the new checkbox state.
            // Turning the key on with an empty box fills in a generated key, and this also happens
            // when IsApiKeyEnabled is set to true from code.
            if ( cbEnableApiKey.Checked && string.IsNullOrEmpty( this.ApiKey ) )
                this.tbApiKey.Text = ApiKeyhelper.GenerateApiKey();
            if ( StateChanged != null )
                this.StateChanged();
        }

        private void lnkGenerateNewApiKey_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            // The key is replaced and StateChanged raised only when the dialog returns OK. The
            // form is disposed either way.
            using ( ApiKeyChangeConfirmForm apiKeyChangeConfirmForm = new ApiKeyChangeConfirmForm() )
            if ( apiKeyChangeConfirmForm.ShowDialog() == DialogResult.OK )
            {
                tbApiKey.Text = apiKeyChangeConfirmForm.ApiKey;
                
                if (StateChanged != null)
                    this.StateChanged();
            }
        }

        private void lnkPasteApiKey_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            using ( PasteApiKeyConfirmForm pasteApiKeyConfirmForm = new PasteApiKeyConfirmForm() )
            if ( pasteApiKeyConfirmForm.ShowDialog() == DialogResult.OK )
            {
                tbApiKey.Text = pasteApiKeyConfirmForm.ApiKey;

                if ( StateChanged != null )
                    this.StateChanged();
            }

        }

        private void lbIpAddress_MouseHover( object sender, EventArgs e )
        {
            // Rebuilt on each hover so the tooltip lists every entry, one per line, including
            // those scrolled out of the 56-pixel-high list.
            StringBuilder sb = new StringBuilder();
            foreach ( var item in lbIpAddress.Items )
                sb.AppendLine( item.ToString() );
            tp.SetToolTip( lbIpAddress, sb.ToString() );
        }

        private void tbIp_KeyPress( object sender, KeyPressEventArgs e )
        {
            // Digits, '*' and control characters such as backspace pass through. Text pasted into
            // a box does not go through this filter, so validateIP remains the check at Add time.
            if ( Char.IsControl( e.KeyChar ) || Char.IsDigit( e.KeyChar ) || e.KeyChar == '*' )
                return;

            e.Handled = true;
            // Every other key is swallowed, including the dot. A dot moves focus to the next octet
            // box and does nothing in the fourth.
            if ( e.KeyChar == '.' )
            {
                TextBox tb = null;
                if ( sender == this.tbIpPart1 )
                    tb = this.tbIpPart2;
                else if ( sender == this.tbIpPart2 )
                    tb = this.tbIpPart3;
                else if ( sender == this.tbIpPart3 )
                    tb = this.tbIpPart4;

                if ( tb != null )
                    tb.Focus();
            }
        }

        private void validateApiKeyIsOverHttps()
        {
            // The warning shows only when the WS API and the key are both enabled over plain HTTP.
            // Otherwise Clear removes every error this provider holds, and in this control only
            // tbApiKey ever gets one.
            if ( IsWsApiEnabled && IsApiKeyEnabled && !usingHttps )
            {
                errorProvider.SetError( tbApiKey, RentaZoResourceManager.Instance.GetString( "WsIfConfig.ApiKeyOverHttpWarning.Tooltip" ) );
            }
            else
            {
			    errorProvider.Clear();
            }
        }
    }
}
