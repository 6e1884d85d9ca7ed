/*
 * Presents XML quality assurance check options as check boxes on a settings page. onInit loads the
 * global options object and copies each flag into its box. Each box's CheckedChanged handler
 * copies the new state back into that object and marks the page changed. onApply then writes the
 * object in binary form to a fixed file under the common application data folder, and the options
 * field links these three steps.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using ConfigPageBase2 = RentaZo.Controls.ConfigPageBase2;

namespace RentaZo.Project
{
	[RentaZoLocalized]
	public class XmlSegmentInfoProviderGlobalOptioningControl : ConfigPageBase2
	{
        /// <summary>
        /// Stays null until onInit; the change handlers test it, so any toggle before loading is
        /// ignored.
        /// </summary>
        private XmlSegmentInfoProviderOptions options;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        public System.Windows.Forms.CheckBox cb02002;
        public System.Windows.Forms.CheckBox cb02003;
        public System.Windows.Forms.CheckBox cb02005;
        public System.Windows.Forms.CheckBox cb02006;
        public System.Windows.Forms.CheckBox cbSegmentChangeCheck;
        private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
        public CheckBox cb02011;

		public XmlSegmentInfoProviderGlobalOptioningControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            RentaZo.Common.Localizer.ControlLocalizer.Instance.
                SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

        #region ConfigPageBase2 members

        protected override bool onInit()
        {
            options = XmlSegmentInfoProviderOptions.getDeserializedGlobal();
            // Setting Checked raises CheckedChanged when the value differs, and because options is
            // already assigned here, that handler writes the same value back and calls setChanged.
            cb02002.Checked = options.O02002;
            cb02003.Checked = options.O02003;
            cb02005.Checked = options.O02005;
            cb02006.Checked = options.O02006;
            cb02011.Checked = options.O02011;
            cbSegmentChangeCheck.Checked = options.CheckDuringTrans;

            return true;
        }

        protected override bool onApply()
        {
            // For example, with common application data at C:\ProgramData, the file becomes
            // C:\ProgramData\RentaZo\Configuration\XmlSegmentInfoProviderOptions.bin; the parts
            // are joined with literal backslashes.
            string folder = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\RentaZo\\Configuration";
            string configFile = folder + "\\XmlSegmentInfoProviderOptions.bin";
            options.serializeBinary(configFile);

            return true;
        }

        #endregion

        /// <summary>
        /// Each handler maps one box to the options property with the matching number, and
        /// cbSegmentChangeCheck maps to CheckDuringTrans.
        /// </summary>
        private void cb02002_CheckedChanged(object sender, EventArgs e)
        {
            if (options != null)
            {
                options.O02002 = cb02002.Checked;
                setChanged();
            }
        }

        private void cb02003_CheckedChanged(object sender, EventArgs e)
        {
            if (options != null)
            {
                options.O02003 = cb02003.Checked;
                setChanged();
            }
        }

        private void cb02005_CheckedChanged(object sender, EventArgs e)
        {
            if (options != null)
            {
                options.O02005 = cb02005.Checked;
                setChanged();
            }
        }

        private void cb02006_CheckedChanged(object sender, EventArgs e)
        {
            if (options != null)
            {
                options.O02006 = cb02006.Checked;
                setChanged();
            }
        }

        private void cbSegmentChangeCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (options != null)
            {
                options.CheckDuringTrans = cbSegmentChangeCheck.Checked;
                setChanged();
            }
        }

		private void XmlSegmentInfoProviderGlobalOptioningControl_Load(object sender, EventArgs e)
        {
		}

        private void cb02011_CheckedChanged(object sender, EventArgs e)
        {
            if (options != null)
            {
                options.O02011 = cb02011.Checked;
                setChanged();
            }
        }

        #region Windows Form Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.cb02002 = new System.Windows.Forms.CheckBox();
            this.cb02003 = new System.Windows.Forms.CheckBox();
            this.cb02005 = new System.Windows.Forms.CheckBox();
            this.cb02006 = new System.Windows.Forms.CheckBox();
            this.cbSegmentChangeCheck = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cb02011 = new System.Windows.Forms.CheckBox();
            this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cb02002
            // 
            this.cb02002.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.cb02002.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.cb02002.Location = new System.Drawing.Point(8, 20);
            this.cb02002.Name = "cb02002";
            this.cb02002.Size = new System.Drawing.Size(404, 20);
            this.cb02002.TabIndex = 0;
            this.cb02002.Text = "02010: Check for &well-formedness against source";
            this.cb02002.UseVisualStyleBackColor = true;
            this.cb02002.CheckedChanged += new System.EventHandler(this.cb02002_CheckedChanged);
            // 
            // cb02003
            // 
            this.cb02003.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.cb02003.Location = new System.Drawing.Point(8, 44);
            this.cb02003.Name = "cb02003";
            this.cb02003.Size = new System.Drawing.Size(404, 20);
            this.cb02003.TabIndex = 1;
            this.cb02003.Text = "02003: Check for &overlapping paired tags";
            this.cb02003.UseVisualStyleBackColor = true;
            this.cb02003.CheckedChanged += new System.EventHandler(this.cb02003_CheckedChanged);
            // 
            // cb02005
            // 
            this.cb02005.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.cb02005.Location = new System.Drawing.Point(8, 68);
            this.cb02005.Name = "cb02005";
            this.cb02005.Size = new System.Drawing.Size(404, 20);
            this.cb02005.TabIndex = 2;
            this.cb02005.Text = "02005: Check for Unicode characters with no defined &entity";
            this.cb02005.UseVisualStyleBackColor = true;
            this.cb02005.CheckedChanged += new System.EventHandler(this.cb02005_CheckedChanged);
            // 
            // cb02006
            // 
            this.cb02006.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.cb02006.Location = new System.Drawing.Point(8, 92);
            this.cb02006.Name = "cb02006";
            this.cb02006.Size = new System.Drawing.Size(404, 20);
            this.cb02006.TabIndex = 3;
            this.cb02006.Text = "02006: Check for Unicode characters with &more than one defined entity";
            this.cb02006.UseVisualStyleBackColor = true;
            this.cb02006.CheckedChanged += new System.EventHandler(this.cb02006_CheckedChanged);
            // 
            // cbSegmentChangeCheck
            // 
            this.cbSegmentChangeCheck.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.cbSegmentChangeCheck.Location = new System.Drawing.Point(8, 159);
            this.cbSegmentChangeCheck.Name = "cbSegmentChangeCheck";
            this.cbSegmentChangeCheck.Size = new System.Drawing.Size(404, 20);
            this.cbSegmentChangeCheck.TabIndex = 4;
            this.cbSegmentChangeCheck.Text = "Check as you &translate";
            this.cbSegmentChangeCheck.UseVisualStyleBackColor = true;
            this.cbSegmentChangeCheck.CheckedChanged += new System.EventHandler(this.cbSegmentChangeCheck_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.cb02011);
            this.groupBox1.Controls.Add(this.horizontalLine1);
            this.groupBox1.Controls.Add(this.cb02002);
            this.groupBox1.Controls.Add(this.cbSegmentChangeCheck);
            this.groupBox1.Controls.Add(this.cb02003);
            this.groupBox1.Controls.Add(this.cb02006);
            this.groupBox1.Controls.Add(this.cb02005);
            this.groupBox1.Location = new System.Drawing.Point(4, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(416, 185);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "XML quality assurance checks";
            // 
            // cb02011
            // 
            this.cb02011.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.cb02011.Location = new System.Drawing.Point(8, 116);
            this.cb02011.Name = "cb02011";
            this.cb02011.Size = new System.Drawing.Size(404, 20);
            this.cb02011.TabIndex = 6;
            this.cb02011.Text = "02011: Check for mi&ssing or extra tags on the target side";
            this.cb02011.UseVisualStyleBackColor = true;
            this.cb02011.CheckedChanged += new System.EventHandler(this.cb02011_CheckedChanged);
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.horizontalLine1.Location = new System.Drawing.Point(6, 145);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(400, 8);
            this.horizontalLine1.TabIndex = 5;
            // 
            // XmlSegmentInfoProviderGlobalOptioningControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.MinimumSize = new System.Drawing.Size(425, 162);
            this.Name = "XmlSegmentInfoProviderGlobalOptioningControl";
            this.Size = new System.Drawing.Size(425, 204);
            this.Load += new System.EventHandler(this.XmlSegmentInfoProviderGlobalOptioningControl_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
    }
}
