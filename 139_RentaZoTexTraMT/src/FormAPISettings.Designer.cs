using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.TexTraMT
{
    public partial class FormAPISettings
    {
        System.ComponentModel.IContainer components;
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }


        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAPISettings));
            ButtonSave = new Button();
            ButtonClose = new Button();
            ToolTip = new ToolTip(components);
            buttonURLみんなの自動翻訳 = new Button();
            label8 = new Label();
            button_proxy_manual_setting = new Button();
            ButtonPassword = new Button();
            ButtonFromFileApiSetting = new Button();
            linkLabel1 = new LinkLabel();
            Label1 = new Label();
            TextBoxUserName = new TextBox();
            Label2 = new Label();
            TextBoxKey = new TextBox();
            Label3 = new Label();
            TextBoxSecret = new TextBox();
            TextBoxProxyPassword = new TextBox();
            Label10 = new Label();
            TextBoxProxyPort = new TextBox();
            TextBoxProxyURL = new TextBox();
            TextBoxProxyID = new TextBox();
            Label7 = new Label();
            Label6 = new Label();
            Label11 = new Label();
            PanelSettings = new Panel();
            groupBox1 = new GroupBox();
            radioButtonProxyYes = new RadioButton();
            radioButtonProxyNo = new RadioButton();
            panelProxySettings = new Panel();
            pictureBoxWait = new PictureBox();
            numericUpDownAPIConnectionNumber = new NumericUpDown();
            ComboBoxProtocol = new ComboBox();
            TextBoxServerURL = new TextBox();
            label5 = new Label();
            link_minna = new LinkLabel();
            Label4 = new Label();
            ButtonHelp = new ButtonHelp();
            linkHelp = new LinkHelp();
            PanelSettings.SuspendLayout();
            groupBox1.SuspendLayout();
            panelProxySettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxWait).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownAPIConnectionNumber).BeginInit();
            SuspendLayout();
            // 
            // ButtonSave
            // 
            resources.ApplyResources(ButtonSave, "ButtonSave");
            ButtonSave.Name = "ButtonSave";
            ToolTip.SetToolTip(ButtonSave, resources.GetString("ButtonSave.ToolTip"));
            ButtonSave.UseVisualStyleBackColor = true;
            ButtonSave.Click += ButtonSave_Click;
            // 
            // ButtonClose
            // 
            resources.ApplyResources(ButtonClose, "ButtonClose");
            ButtonClose.Name = "ButtonClose";
            ToolTip.SetToolTip(ButtonClose, resources.GetString("ButtonClose.ToolTip"));
            ButtonClose.UseVisualStyleBackColor = true;
            ButtonClose.Click += ButtonClose_Click;
            // 
            // buttonURLみんなの自動翻訳
            // 
            resources.ApplyResources(buttonURLみんなの自動翻訳, "buttonURLみんなの自動翻訳");
            buttonURLみんなの自動翻訳.Name = "buttonURLみんなの自動翻訳";
            ToolTip.SetToolTip(buttonURLみんなの自動翻訳, resources.GetString("buttonURLみんなの自動翻訳.ToolTip"));
            buttonURLみんなの自動翻訳.UseVisualStyleBackColor = true;
            buttonURLみんなの自動翻訳.Click += buttonURL_Minhon_Click;
            // 
            // label8
            // 
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            ToolTip.SetToolTip(label8, resources.GetString("label8.ToolTip"));
            // 
            // button_proxy_manual_setting
            // 
            resources.ApplyResources(button_proxy_manual_setting, "button_proxy_manual_setting");
            button_proxy_manual_setting.Name = "button_proxy_manual_setting";
            ToolTip.SetToolTip(button_proxy_manual_setting, resources.GetString("button_proxy_manual_setting.ToolTip"));
            button_proxy_manual_setting.UseVisualStyleBackColor = true;
            button_proxy_manual_setting.Click += button_proxy_manual_setting_Click;
            // 
            // ButtonPassword
            // 
            resources.ApplyResources(ButtonPassword, "ButtonPassword");
            ButtonPassword.Name = "ButtonPassword";
            ToolTip.SetToolTip(ButtonPassword, resources.GetString("ButtonPassword.ToolTip"));
            ButtonPassword.UseVisualStyleBackColor = true;
            ButtonPassword.Click += ButtonPassword_Click;
            // 
            // ButtonFromFileApiSetting
            // 
            resources.ApplyResources(ButtonFromFileApiSetting, "ButtonFromFileApiSetting");
            ButtonFromFileApiSetting.Name = "ButtonFromFileApiSetting";
            ToolTip.SetToolTip(ButtonFromFileApiSetting, resources.GetString("ButtonFromFileApiSetting.ToolTip"));
            ButtonFromFileApiSetting.UseVisualStyleBackColor = true;
            ButtonFromFileApiSetting.Click += ButtonFromFileApiSetting_Click;
            // 
            // linkLabel1
            // 
            resources.ApplyResources(linkLabel1, "linkLabel1");
            linkLabel1.Name = "linkLabel1";
            linkLabel1.TabStop = true;
            ToolTip.SetToolTip(linkLabel1, resources.GetString("linkLabel1.ToolTip"));
            linkLabel1.Click += ButtonPassword_Click;
            // 
            // Label1
            // 
            resources.ApplyResources(Label1, "Label1");
            Label1.Name = "Label1";
            ToolTip.SetToolTip(Label1, resources.GetString("Label1.ToolTip"));
            // 
            // TextBoxUserName
            // 
            resources.ApplyResources(TextBoxUserName, "TextBoxUserName");
            TextBoxUserName.Name = "TextBoxUserName";
            ToolTip.SetToolTip(TextBoxUserName, resources.GetString("TextBoxUserName.ToolTip"));
            // 
            // Label2
            // 
            resources.ApplyResources(Label2, "Label2");
            Label2.Name = "Label2";
            ToolTip.SetToolTip(Label2, resources.GetString("Label2.ToolTip"));
            // 
            // TextBoxKey
            // 
            resources.ApplyResources(TextBoxKey, "TextBoxKey");
            TextBoxKey.Name = "TextBoxKey";
            ToolTip.SetToolTip(TextBoxKey, resources.GetString("TextBoxKey.ToolTip"));
            // 
            // Label3
            // 
            resources.ApplyResources(Label3, "Label3");
            Label3.Name = "Label3";
            ToolTip.SetToolTip(Label3, resources.GetString("Label3.ToolTip"));
            // 
            // TextBoxSecret
            // 
            resources.ApplyResources(TextBoxSecret, "TextBoxSecret");
            TextBoxSecret.Name = "TextBoxSecret";
            ToolTip.SetToolTip(TextBoxSecret, resources.GetString("TextBoxSecret.ToolTip"));
            // 
            // TextBoxProxyPassword
            // 
            resources.ApplyResources(TextBoxProxyPassword, "TextBoxProxyPassword");
            TextBoxProxyPassword.Name = "TextBoxProxyPassword";
            ToolTip.SetToolTip(TextBoxProxyPassword, resources.GetString("TextBoxProxyPassword.ToolTip"));
            // 
            // Label10
            // 
            resources.ApplyResources(Label10, "Label10");
            Label10.Name = "Label10";
            ToolTip.SetToolTip(Label10, resources.GetString("Label10.ToolTip"));
            // 
            // TextBoxProxyPort
            // 
            resources.ApplyResources(TextBoxProxyPort, "TextBoxProxyPort");
            TextBoxProxyPort.Name = "TextBoxProxyPort";
            ToolTip.SetToolTip(TextBoxProxyPort, resources.GetString("TextBoxProxyPort.ToolTip"));
            // 
            // TextBoxProxyURL
            // 
            resources.ApplyResources(TextBoxProxyURL, "TextBoxProxyURL");
            TextBoxProxyURL.Name = "TextBoxProxyURL";
            ToolTip.SetToolTip(TextBoxProxyURL, resources.GetString("TextBoxProxyURL.ToolTip"));
            // 
            // TextBoxProxyID
            // 
            resources.ApplyResources(TextBoxProxyID, "TextBoxProxyID");
            TextBoxProxyID.Name = "TextBoxProxyID";
            ToolTip.SetToolTip(TextBoxProxyID, resources.GetString("TextBoxProxyID.ToolTip"));
            // 
            // Label7
            // 
            resources.ApplyResources(Label7, "Label7");
            Label7.Name = "Label7";
            ToolTip.SetToolTip(Label7, resources.GetString("Label7.ToolTip"));
            // 
            // Label6
            // 
            resources.ApplyResources(Label6, "Label6");
            Label6.Name = "Label6";
            ToolTip.SetToolTip(Label6, resources.GetString("Label6.ToolTip"));
            // 
            // Label11
            // 
            resources.ApplyResources(Label11, "Label11");
            Label11.Name = "Label11";
            ToolTip.SetToolTip(Label11, resources.GetString("Label11.ToolTip"));
            // 
            // PanelSettings
            // 
            resources.ApplyResources(PanelSettings, "PanelSettings");
            PanelSettings.Controls.Add(groupBox1);
            PanelSettings.Controls.Add(linkLabel1);
            PanelSettings.Controls.Add(pictureBoxWait);
            PanelSettings.Controls.Add(button_proxy_manual_setting);
            PanelSettings.Controls.Add(numericUpDownAPIConnectionNumber);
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
            ToolTip.SetToolTip(PanelSettings, resources.GetString("PanelSettings.ToolTip"));
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(radioButtonProxyYes);
            groupBox1.Controls.Add(radioButtonProxyNo);
            groupBox1.Controls.Add(panelProxySettings);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            ToolTip.SetToolTip(groupBox1, resources.GetString("groupBox1.ToolTip"));
            // 
            // radioButtonProxyYes
            // 
            resources.ApplyResources(radioButtonProxyYes, "radioButtonProxyYes");
            radioButtonProxyYes.Name = "radioButtonProxyYes";
            ToolTip.SetToolTip(radioButtonProxyYes, resources.GetString("radioButtonProxyYes.ToolTip"));
            radioButtonProxyYes.UseVisualStyleBackColor = true;
            radioButtonProxyYes.CheckedChanged += radioButtonProxyYes_CheckedChanged;
            // 
            // radioButtonProxyNo
            // 
            resources.ApplyResources(radioButtonProxyNo, "radioButtonProxyNo");
            radioButtonProxyNo.Checked = true;
            radioButtonProxyNo.Name = "radioButtonProxyNo";
            radioButtonProxyNo.TabStop = true;
            ToolTip.SetToolTip(radioButtonProxyNo, resources.GetString("radioButtonProxyNo.ToolTip"));
            radioButtonProxyNo.UseVisualStyleBackColor = true;
            // 
            // panelProxySettings
            // 
            resources.ApplyResources(panelProxySettings, "panelProxySettings");
            panelProxySettings.Controls.Add(TextBoxProxyPassword);
            panelProxySettings.Controls.Add(Label10);
            panelProxySettings.Controls.Add(TextBoxProxyPort);
            panelProxySettings.Controls.Add(TextBoxProxyURL);
            panelProxySettings.Controls.Add(TextBoxProxyID);
            panelProxySettings.Controls.Add(Label7);
            panelProxySettings.Controls.Add(Label6);
            panelProxySettings.Controls.Add(Label11);
            panelProxySettings.Name = "panelProxySettings";
            ToolTip.SetToolTip(panelProxySettings, resources.GetString("panelProxySettings.ToolTip"));
            // 
            // pictureBoxWait
            // 
            resources.ApplyResources(pictureBoxWait, "pictureBoxWait");
            pictureBoxWait.BackColor = Color.Transparent;
            pictureBoxWait.Name = "pictureBoxWait";
            pictureBoxWait.TabStop = false;
            ToolTip.SetToolTip(pictureBoxWait, resources.GetString("pictureBoxWait.ToolTip"));
            // 
            // numericUpDownAPIConnectionNumber
            // 
            resources.ApplyResources(numericUpDownAPIConnectionNumber, "numericUpDownAPIConnectionNumber");
            numericUpDownAPIConnectionNumber.Maximum = new decimal(new int[] { 3, 0, 0, 0 });
            numericUpDownAPIConnectionNumber.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDownAPIConnectionNumber.Name = "numericUpDownAPIConnectionNumber";
            ToolTip.SetToolTip(numericUpDownAPIConnectionNumber, resources.GetString("numericUpDownAPIConnectionNumber.ToolTip"));
            numericUpDownAPIConnectionNumber.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // ComboBoxProtocol
            // 
            resources.ApplyResources(ComboBoxProtocol, "ComboBoxProtocol");
            ComboBoxProtocol.DropDownStyle = ComboBoxStyle.DropDownList;
            ComboBoxProtocol.FormattingEnabled = true;
            ComboBoxProtocol.Items.AddRange(new object[] { resources.GetString("ComboBoxProtocol.Items"), resources.GetString("ComboBoxProtocol.Items1") });
            ComboBoxProtocol.Name = "ComboBoxProtocol";
            ToolTip.SetToolTip(ComboBoxProtocol, resources.GetString("ComboBoxProtocol.ToolTip"));
            // 
            // TextBoxServerURL
            // 
            resources.ApplyResources(TextBoxServerURL, "TextBoxServerURL");
            TextBoxServerURL.Name = "TextBoxServerURL";
            ToolTip.SetToolTip(TextBoxServerURL, resources.GetString("TextBoxServerURL.ToolTip"));
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            ToolTip.SetToolTip(label5, resources.GetString("label5.ToolTip"));
            // 
            // link_minna
            // 
            resources.ApplyResources(link_minna, "link_minna");
            link_minna.Name = "link_minna";
            link_minna.TabStop = true;
            ToolTip.SetToolTip(link_minna, resources.GetString("link_minna.ToolTip"));
            link_minna.LinkClicked += link_minna_LinkClicked;
            // 
            // Label4
            // 
            resources.ApplyResources(Label4, "Label4");
            Label4.Name = "Label4";
            ToolTip.SetToolTip(Label4, resources.GetString("Label4.ToolTip"));
            // 
            // ButtonHelp
            // 
            resources.ApplyResources(ButtonHelp, "ButtonHelp");
            ButtonHelp.LangCode = "";
            ButtonHelp.Name = "ButtonHelp";
            ButtonHelp.Tag = "";
            ToolTip.SetToolTip(ButtonHelp, resources.GetString("ButtonHelp.ToolTip"));
            ButtonHelp.URLKey = "";
            ButtonHelp.UseVisualStyleBackColor = true;
            // 
            // linkHelp
            // 
            resources.ApplyResources(linkHelp, "linkHelp");
            linkHelp.Name = "linkHelp";
            linkHelp.TabStop = true;
            ToolTip.SetToolTip(linkHelp, resources.GetString("linkHelp.ToolTip"));
            linkHelp.URLKey = null;
            // 
            // FormAPISettings
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(linkHelp);
            Controls.Add(ButtonPassword);
            Controls.Add(ButtonFromFileApiSetting);
            Controls.Add(ButtonHelp);
            Controls.Add(PanelSettings);
            Controls.Add(ButtonClose);
            Controls.Add(ButtonSave);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            KeyPreview = true;
            MaximizeBox = false;
            Name = "FormAPISettings";
            ToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            Shown += FormAPISettings_Shown;
            FormClosing += FormAPISettings_FormClosing;
            PanelSettings.ResumeLayout(false);
            PanelSettings.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            panelProxySettings.ResumeLayout(false);
            panelProxySettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxWait).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownAPIConnectionNumber).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        internal Button ButtonSave;
        internal Button ButtonClose;
        internal ToolTip ToolTip;
        internal Label Label1;
        internal TextBox TextBoxUserName;
        internal Label Label2;
        internal TextBox TextBoxKey;
        internal Label Label3;
        internal TextBox TextBoxSecret;
        internal TextBox TextBoxProxyPassword;
        internal Label Label10;
        internal TextBox TextBoxProxyPort;
        internal TextBox TextBoxProxyURL;
        internal TextBox TextBoxProxyID;
        internal Label Label7;
        internal Label Label6;
        internal Label Label11;
        internal Panel PanelSettings;
        internal ButtonHelp ButtonHelp;
        internal Label Label4;
        LinkLabel link_minna;
        internal Label label5;
        internal ComboBox ComboBoxProtocol;
        internal Button buttonURLみんなの自動翻訳;
        internal TextBox TextBoxServerURL;
        NumericUpDown numericUpDownAPIConnectionNumber;
        internal Label label8;
        PictureBox pictureBoxWait;
        internal Button button_proxy_manual_setting;
        internal Button ButtonPassword;
        internal Button ButtonFromFileApiSetting;
        private LinkLabel linkLabel1;
        private GroupBox groupBox1;
        private RadioButton radioButtonProxyNo;
        private Panel panelProxySettings;
        private RadioButton radioButtonProxyYes;
        private LinkHelp linkHelp;
    }
}
