/*
 * Options page that lists each installed terminology plugin and turns plugin lookups in the
 * translation grid on or off. onInit fills the table with one TBInfoControl per director and loads
 * the checkbox from LookupSettings. onApply writes the checkbox back and saves. Ticking the box
 * marks the page changed, and every resize stretches the rows to the table's width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Settings;
using RentaZo.Termbase.TBAddin;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project
{
    [DesignerCategory( "UserControl" )]
    public class TBAddinSettingsControl : ConfigPageBase2
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox cbUseTBAddin;
        private TableLayoutPanel tableLayout;
        private Label lbInstalled;
        private Panel panelInfos;

        public TBAddinSettingsControl()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );
        }

        protected override bool onInit()
        {
            tableLayout.Padding = new Padding( 0, 0, 1, 0 );
            // The designer's row styles are cleared so each added row gets a matching absolute
            // style below.
            tableLayout.RowStyles.Clear();

            foreach ( var info in TBAddinManager.Instance.Directors )
            {
                var control = new TBInfoControl( info );
                tableLayout.Controls.Add( control );
                // Row height includes vertical margins: a control 60 high with margins 3 and 3
                // gets a 66-pixel row.
                tableLayout.RowStyles.Add( new RowStyle( SizeType.Absolute, control.Height + control.Margin.Top + control.Margin.Bottom ) );
            }
            // Rows take the table width right away, without waiting for a resize.
            resizesItems();
            
            cbUseTBAddin.Checked = LookupSettings.Instance.TBAddinGridLookup;
            return true;
        }

        protected override bool onApply()
        {
            LookupSettings.Instance.TBAddinGridLookup = cbUseTBAddin.Checked;
            LookupSettings.Instance.Save();
            return true;
        }

        private void cbUseTBAddin_CheckedChanged( object sender, EventArgs e )
        {
            // Tells the page base that there is something to apply.
            setChanged();
        }

        protected override void OnResize( EventArgs e )
        {
            base.OnResize( e );
            resizesItems();
        }

        private void resizesItems()
        {
            // Guards against a resize arriving while tableLayout is still null.
            if ( tableLayout != null )
            {
                // Every child of tableLayout is a TBInfoControl added in onInit; the designer adds
                // none.
                foreach ( TBInfoControl c in tableLayout.Controls )
                {
                    c.Width = tableLayout.ClientRectangle.Width;
                }
            }
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if ( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.cbUseTBAddin = new System.Windows.Forms.CheckBox();
            this.tableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.lbInstalled = new System.Windows.Forms.Label();
            this.panelInfos = new System.Windows.Forms.Panel();
            this.panelInfos.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbUseTBAddin
            // 
            this.cbUseTBAddin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbUseTBAddin.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.cbUseTBAddin.Location = new System.Drawing.Point( 4, 4 );
            this.cbUseTBAddin.Name = "cbUseTBAddin";
            this.cbUseTBAddin.Size = new System.Drawing.Size( 432, 20 );
            this.cbUseTBAddin.TabIndex = 0;
            this.cbUseTBAddin.Text = "Perform terminology plugin lookups while working in the translation grid";
            this.cbUseTBAddin.UseVisualStyleBackColor = true;
            this.cbUseTBAddin.CheckedChanged += new System.EventHandler( this.cbUseTBAddin_CheckedChanged );
            // 
            // tableLayout
            // 
            this.tableLayout.AutoScroll = true;
            this.tableLayout.BackColor = System.Drawing.Color.White;
            this.tableLayout.ColumnCount = 1;
            this.tableLayout.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tableLayout.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 20F ) );
            this.tableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayout.Location = new System.Drawing.Point( 0, 0 );
            this.tableLayout.Name = "tableLayout";
            this.tableLayout.RowCount = 1;
            this.tableLayout.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tableLayout.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 117F ) );
            this.tableLayout.Size = new System.Drawing.Size( 430, 138 );
            this.tableLayout.TabIndex = 1;
            // 
            // lbInstalled
            // 
            this.lbInstalled.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbInstalled.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.lbInstalled.Location = new System.Drawing.Point( 4, 32 );
            this.lbInstalled.Name = "lbInstalled";
            this.lbInstalled.Size = new System.Drawing.Size( 432, 20 );
            this.lbInstalled.TabIndex = 2;
            this.lbInstalled.Text = "Installed terminology plugins";
            // 
            // panelInfos
            // 
            this.panelInfos.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelInfos.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelInfos.Controls.Add( this.tableLayout );
            this.panelInfos.Location = new System.Drawing.Point( 4, 52 );
            this.panelInfos.Name = "panelInfos";
            this.panelInfos.Size = new System.Drawing.Size( 432, 140 );
            this.panelInfos.TabIndex = 3;
            // 
            // TBAddinSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.panelInfos );
            this.Controls.Add( this.lbInstalled );
            this.Controls.Add( this.cbUseTBAddin );
            this.Name = "TBAddinSettingsControl";
            this.Size = new System.Drawing.Size( 440, 200 );
            this.panelInfos.ResumeLayout( false );
            this.ResumeLayout( false );

        }
    }
}
