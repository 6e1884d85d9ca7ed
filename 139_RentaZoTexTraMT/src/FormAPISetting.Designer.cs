using Microsoft.VisualBasic.CompilerServices;

namespace RentaZo.TexTraMT
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class FormAPI設定 : System.Windows.Forms.Form
    {
        // Form は、Dispose をオーバーライドしてコンポーネント一覧を消去します。
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private System.ComponentModel.IContainer components;

        // 'メモ:以下のプロシージャは Windows フォーム デザイナーで必要です
        // 変更するには、Windows フォーム デザイナーを使用してください。  
        // コード エディターでは、絶対に変更しないでください。
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAPI設定));
            ButtonSave = new System.Windows.Forms.Button();
            ButtonSave.Click += new System.EventHandler(ButtonSave_Click);
            ButtonClose = new System.Windows.Forms.Button();
            ButtonClose.Click += new System.EventHandler(ButtonClose_Click);
            ToolTip = new System.Windows.Forms.ToolTip(components);
            buttonURLみんなの自動翻訳 = new System.Windows.Forms.Button();
            buttonURLみんなの自動翻訳.Click += new System.EventHandler(buttonURLみんなの自動翻訳_Click);
            label8 = new System.Windows.Forms.Label();
            buttonプロキシ手動設定 = new System.Windows.Forms.Button();
            buttonプロキシ手動設定.Click += new System.EventHandler(buttonプロキシ手動設定_Click);
            ButtonPassword = new System.Windows.Forms.Button();
            ButtonPassword.Click += new System.EventHandler(ButtonPassword_Click);
            ButtonFromFileApiSetting = new System.Windows.Forms.Button();
            ButtonFromFileApiSetting.Click += new System.EventHandler(ButtonFromFileApiSetting_Click);
            linkLabel1 = new System.Windows.Forms.LinkLabel();
            linkLabel1.Click += new System.EventHandler(ButtonPassword_Click);
            Label1 = new System.Windows.Forms.Label();
            TextBoxUserName = new System.Windows.Forms.TextBox();
            Label2 = new System.Windows.Forms.Label();
            TextBoxKey = new System.Windows.Forms.TextBox();
            Label3 = new System.Windows.Forms.Label();
            TextBoxSecret = new System.Windows.Forms.TextBox();
            TextBoxProxyPassword = new System.Windows.Forms.TextBox();
            Label10 = new System.Windows.Forms.Label();
            TextBoxProxyPort = new System.Windows.Forms.TextBox();
            TextBoxProxyURL = new System.Windows.Forms.TextBox();
            TextBoxProxyID = new System.Windows.Forms.TextBox();
            Label7 = new System.Windows.Forms.Label();
            Label6 = new System.Windows.Forms.Label();
            Label11 = new System.Windows.Forms.Label();
            PanelSettings = new System.Windows.Forms.Panel();
            groupBox1 = new System.Windows.Forms.GroupBox();
            radioButtonProxyYes = new System.Windows.Forms.RadioButton();
            radioButtonProxyNo = new System.Windows.Forms.RadioButton();
            panelProxySettings = new System.Windows.Forms.Panel();
            pictureBoxWait = new System.Windows.Forms.PictureBox();
            numericUpDownAPI同時接続数 = new System.Windows.Forms.NumericUpDown();
            ComboBoxProtocol = new System.Windows.Forms.ComboBox();
            TextBoxServerURL = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            link_minna = new System.Windows.Forms.LinkLabel();
            Label4 = new System.Windows.Forms.Label();
            ButtonHelp = new ButtonHelp();
            linkHelp = new LinkHelp();
            PanelSettings.SuspendLayout();
            groupBox1.SuspendLayout();
            panelProxySettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxWait).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownAPI同時接続数).BeginInit();
            SuspendLayout();
            // 
            // ButtonSave
            // 
            resources.ApplyResources(ButtonSave, "ButtonSave");
            ButtonSave.Name = "ButtonSave";
            ButtonSave.UseVisualStyleBackColor = true;
            // 
            // ButtonClose
            // 
            resources.ApplyResources(ButtonClose, "ButtonClose");
            ButtonClose.Name = "ButtonClose";
            ButtonClose.UseVisualStyleBackColor = true;
            // 
            // buttonURLみんなの自動翻訳
            // 
            resources.ApplyResources(buttonURLみんなの自動翻訳, "buttonURLみんなの自動翻訳");
            buttonURLみんなの自動翻訳.Name = "buttonURLみんなの自動翻訳";
            ToolTip.SetToolTip(buttonURLみんなの自動翻訳, resources.GetString("buttonURLみんなの自動翻訳.ToolTip"));
            buttonURLみんなの自動翻訳.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            ToolTip.SetToolTip(label8, resources.GetString("label8.ToolTip"));
            // 
            // buttonプロキシ手動設定
            // 
            resources.ApplyResources(buttonプロキシ手動設定, "buttonプロキシ手動設定");
            buttonプロキシ手動設定.Name = "buttonプロキシ手動設定";
            ToolTip.SetToolTip(buttonプロキシ手動設定, resources.GetString("buttonプロキシ手動設定.ToolTip"));
            buttonプロキシ手動設定.UseVisualStyleBackColor = true;
            // 
            // ButtonPassword
            // 
            resources.ApplyResources(ButtonPassword, "ButtonPassword");
            ButtonPassword.Name = "ButtonPassword";
            ToolTip.SetToolTip(ButtonPassword, resources.GetString("ButtonPassword.ToolTip"));
            ButtonPassword.UseVisualStyleBackColor = true;
            // 
            // ButtonFromFileApiSetting
            // 
            resources.ApplyResources(ButtonFromFileApiSetting, "ButtonFromFileApiSetting");
            ButtonFromFileApiSetting.Name = "ButtonFromFileApiSetting";
            ToolTip.SetToolTip(ButtonFromFileApiSetting, resources.GetString("ButtonFromFileApiSetting.ToolTip"));
            ButtonFromFileApiSetting.UseVisualStyleBackColor = true;
            // 
            // linkLabel1
            // 
            resources.ApplyResources(linkLabel1, "linkLabel1");
            linkLabel1.Name = "linkLabel1";
            linkLabel1.TabStop = true;
            ToolTip.SetToolTip(linkLabel1, resources.GetString("linkLabel1.ToolTip"));
            // 
            // Label1
            // 
            resources.ApplyResources(Label1, "Label1");
            Label1.Name = "Label1";
            // 
            // TextBoxUserName
            // 
            resources.ApplyResources(TextBoxUserName, "TextBoxUserName");
            TextBoxUserName.Name = "TextBoxUserName";
            // 
            // Label2
            // 
            resources.ApplyResources(Label2, "Label2");
            Label2.Name = "Label2";
            // 
            // TextBoxKey
            // 
            resources.ApplyResources(TextBoxKey, "TextBoxKey");
            TextBoxKey.Name = "TextBoxKey";
            // 
            // Label3
            // 
            resources.ApplyResources(Label3, "Label3");
            Label3.Name = "Label3";
            // 
            // TextBoxSecret
            // 
            resources.ApplyResources(TextBoxSecret, "TextBoxSecret");
            TextBoxSecret.Name = "TextBoxSecret";
            // 
            // TextBoxProxyPassword
            // 
            resources.ApplyResources(TextBoxProxyPassword, "TextBoxProxyPassword");
            TextBoxProxyPassword.Name = "TextBoxProxyPassword";
            // 
            // Label10
            // 
            resources.ApplyResources(Label10, "Label10");
            Label10.Name = "Label10";
            // 
            // TextBoxProxyPort
            // 
            resources.ApplyResources(TextBoxProxyPort, "TextBoxProxyPort");
            TextBoxProxyPort.Name = "TextBoxProxyPort";
            // 
            // TextBoxProxyURL
            // 
            resources.ApplyResources(TextBoxProxyURL, "TextBoxProxyURL");
            TextBoxProxyURL.Name = "TextBoxProxyURL";
            // 
            // TextBoxProxyID
            // 
            resources.ApplyResources(TextBoxProxyID, "TextBoxProxyID");
            TextBoxProxyID.Name = "TextBoxProxyID";
            // 
            // Label7
            // 
            resources.ApplyResources(Label7, "Label7");
            Label7.Name = "Label7";
            // 
            // Label6
            // 
            resources.ApplyResources(Label6, "Label6");
            Label6.Name = "Label6";
            // 
            // Label11
            // 
            resources.ApplyResources(Label11, "Label11");
            Label11.Name = "Label11";
            // 
            // PanelSettings
            // 
            resources.ApplyResources(PanelSettings, "PanelSettings");
            PanelSettings.Controls.Add(groupBox1);
            PanelSettings.Controls.Add(linkLabel1);
            PanelSettings.Controls.Add(pictureBoxWait);
            PanelSettings.Controls.Add(buttonプロキシ手動設定);
            PanelSettings.Controls.Add(numericUpDownAPI同時接続数);
            PanelSettings.Controls.Add(label8);
            PanelSettings.Controls.Add(ComboBoxProtocol);
            PanelSettings.Controls.Add(buttonURLみんなの自動翻訳);
            PanelSettings.Controls.Add(TextBoxServerURL);
            PanelSettings.Controls.Add(label5);
            PanelSettings.Controls.Add(link_minna);
            PanelSettings.Controls.Add(TextBoxSecret);
            PanelSettings.Controls.Add(TextBoxKey);
            PanelSettings.Controls.Add(TextBoxUserName);
            PanelSettings.Controls.Add(Label3);
            PanelSettings.Controls.Add(Label2);
            PanelSettings.Controls.Add(Label1);
            PanelSettings.Controls.Add(Label4);
            PanelSettings.Name = "PanelSettings";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(radioButtonProxyYes);
            groupBox1.Controls.Add(radioButtonProxyNo);
            groupBox1.Controls.Add(panelProxySettings);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // radioButtonProxyYes
            // 
            resources.ApplyResources(radioButtonProxyYes, "radioButtonProxyYes");
            radioButtonProxyYes.Name = "radioButtonProxyYes";
            radioButtonProxyYes.UseVisualStyleBackColor = true;
            radioButtonProxyYes.CheckedChanged += new System.EventHandler(radioButtonProxyYes_CheckedChanged);
            // 
            // radioButtonProxyNo
            // 
            resources.ApplyResources(radioButtonProxyNo, "radioButtonProxyNo");
            radioButtonProxyNo.Checked = true;
            radioButtonProxyNo.Name = "radioButtonProxyNo";
            radioButtonProxyNo.TabStop = true;
            radioButtonProxyNo.UseVisualStyleBackColor = true;
            // 
            // panelProxySettings
            // 
            panelProxySettings.Controls.Add(TextBoxProxyPassword);
            panelProxySettings.Controls.Add(Label10);
            panelProxySettings.Controls.Add(TextBoxProxyPort);
            panelProxySettings.Controls.Add(TextBoxProxyURL);
            panelProxySettings.Controls.Add(TextBoxProxyID);
            panelProxySettings.Controls.Add(Label7);
            panelProxySettings.Controls.Add(Label6);
            panelProxySettings.Controls.Add(Label11);
            resources.ApplyResources(panelProxySettings, "panelProxySettings");
            panelProxySettings.Name = "panelProxySettings";
            // 
            // pictureBoxWait
            // 
            pictureBoxWait.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(pictureBoxWait, "pictureBoxWait");
            pictureBoxWait.Name = "pictureBoxWait";
            pictureBoxWait.TabStop = false;
            // 
            // numericUpDownAPI同時接続数
            // 
            resources.ApplyResources(numericUpDownAPI同時接続数, "numericUpDownAPI同時接続数");
            numericUpDownAPI同時接続数.Maximum = new decimal(new int[] { 3, 0, 0, 0 });
            numericUpDownAPI同時接続数.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDownAPI同時接続数.Name = "numericUpDownAPI同時接続数";
            numericUpDownAPI同時接続数.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // ComboBoxProtocol
            // 
            ComboBoxProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            ComboBoxProtocol.FormattingEnabled = true;
            ComboBoxProtocol.Items.AddRange(new object[] { resources.GetString("ComboBoxProtocol.Items"), resources.GetString("ComboBoxProtocol.Items1") });
            resources.ApplyResources(ComboBoxProtocol, "ComboBoxProtocol");
            ComboBoxProtocol.Name = "ComboBoxProtocol";
            // 
            // TextBoxServerURL
            // 
            resources.ApplyResources(TextBoxServerURL, "TextBoxServerURL");
            TextBoxServerURL.Name = "TextBoxServerURL";
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // link_minna
            // 
            resources.ApplyResources(link_minna, "link_minna");
            link_minna.Name = "link_minna";
            link_minna.TabStop = true;
            link_minna.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(link_minna_LinkClicked);
            // 
            // Label4
            // 
            resources.ApplyResources(Label4, "Label4");
            Label4.Name = "Label4";
            // 
            // ButtonHelp
            // 
            resources.ApplyResources(ButtonHelp, "ButtonHelp");
            ButtonHelp.LangCode = "";
            ButtonHelp.Name = "ButtonHelp";
            ButtonHelp.Tag = "";
            ButtonHelp.URLKey = "";
            ButtonHelp.UseVisualStyleBackColor = true;
            // 
            // linkHelp
            // 
            resources.ApplyResources(linkHelp, "linkHelp");
            linkHelp.Name = "linkHelp";
            linkHelp.TabStop = true;
            linkHelp.URLKey = null;
            // 
            // FormAPI設定
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(linkHelp);
            Controls.Add(ButtonPassword);
            Controls.Add(ButtonFromFileApiSetting);
            Controls.Add(ButtonHelp);
            Controls.Add(PanelSettings);
            Controls.Add(ButtonClose);
            Controls.Add(ButtonSave);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            KeyPreview = true;
            MaximizeBox = false;
            Name = "FormAPI設定";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(FormAPI設定_FormClosing);
            Shown += new System.EventHandler(FormAPI設定_Shown);
            PanelSettings.ResumeLayout(false);
            PanelSettings.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            panelProxySettings.ResumeLayout(false);
            panelProxySettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxWait).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownAPI同時接続数).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        internal System.Windows.Forms.Button ButtonSave;
        internal System.Windows.Forms.Button ButtonClose;
        internal System.Windows.Forms.ToolTip ToolTip;
        internal System.Windows.Forms.Label Label1;
        internal System.Windows.Forms.TextBox TextBoxUserName;
        internal System.Windows.Forms.Label Label2;
        internal System.Windows.Forms.TextBox TextBoxKey;
        internal System.Windows.Forms.Label Label3;
        internal System.Windows.Forms.TextBox TextBoxSecret;
        internal System.Windows.Forms.TextBox TextBoxProxyPassword;
        internal System.Windows.Forms.Label Label10;
        internal System.Windows.Forms.TextBox TextBoxProxyPort;
        internal System.Windows.Forms.TextBox TextBoxProxyURL;
        internal System.Windows.Forms.TextBox TextBoxProxyID;
        internal System.Windows.Forms.Label Label7;
        internal System.Windows.Forms.Label Label6;
        internal System.Windows.Forms.Label Label11;
        internal System.Windows.Forms.Panel PanelSettings;
        internal ButtonHelp ButtonHelp;
        internal System.Windows.Forms.Label Label4;
        private System.Windows.Forms.LinkLabel link_minna;
        internal System.Windows.Forms.Label label5;
        internal System.Windows.Forms.ComboBox ComboBoxProtocol;
        internal System.Windows.Forms.Button buttonURLみんなの自動翻訳;
        internal System.Windows.Forms.TextBox TextBoxServerURL;
        private System.Windows.Forms.NumericUpDown numericUpDownAPI同時接続数;
        internal System.Windows.Forms.Label label8;
        private System.Windows.Forms.PictureBox pictureBoxWait;
        internal System.Windows.Forms.Button buttonプロキシ手動設定;
        internal System.Windows.Forms.Button ButtonPassword;
        internal System.Windows.Forms.Button ButtonFromFileApiSetting;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButtonProxyNo;
        private System.Windows.Forms.Panel panelProxySettings;
        private System.Windows.Forms.RadioButton radioButtonProxyYes;
        private LinkHelp linkHelp;
    }
}
