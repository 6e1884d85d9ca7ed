/*
 * A password dialog that works in one of two modes. In check mode it compares the typed password
 * with the stored hash and reports the outcome through succeeded. In set mode it stores a hash of
 * the typed text, or an empty string, in the shared settings object and saves it. A confirmed
 * reset clears the stored password, and in check mode also the API info. The Shown handler sets
 * the caption and mode-dependent controls.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace RentaZo.TexTraMT
{
	[DesignerGenerated]
	public class FormAPISettings_Password : Form
	{
		private readonly CommonInfo.Settings _settings;

		/// <summary>
		/// True for check mode, false for set mode; fixed by the constructor.
		/// </summary>
		private bool _for_try;

		private IContainer components;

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

		internal Label Label4;

		internal TextBox TextBoxServerURL;

		internal Label label5;

		internal Button buttonURLみんなの自動翻訳;

		internal ComboBox ComboBoxProtocol;

		internal Label label8;

		private NumericUpDown numericUpDownAPI同時接続数;

		internal Button buttonプロキシ手動設定;

		internal Label label9;

		internal TextBox TextBoxPassword;

		internal Button ButtonClose;

		internal Button Button設定;

		internal Button ButtonReset;

		internal ButtonHelp ButtonHelp;

		private LinkLabel linkLabel1;

		/// <summary>
		/// Stays false unless the password matched or a reset was confirmed; callers read it after
		/// the dialog closes.
		/// </summary>
		public bool succeeded { get; set; }

		[DebuggerNonUserCode]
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

		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FormAPISettings_Password));
			ToolTip = new ToolTip(components);
			buttonURLみんなの自動翻訳 = new Button();
			label8 = new Label();
			buttonプロキシ手動設定 = new Button();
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
			numericUpDownAPI同時接続数 = new NumericUpDown();
			ComboBoxProtocol = new ComboBox();
			TextBoxServerURL = new TextBox();
			label5 = new Label();
			Label4 = new Label();
			label9 = new Label();
			TextBoxPassword = new TextBox();
			ButtonClose = new Button();
			Button設定 = new Button();
			ButtonReset = new Button();
			linkLabel1 = new LinkLabel();
			ButtonHelp = new ButtonHelp();
			((ISupportInitialize)numericUpDownAPI同時接続数).BeginInit();
			SuspendLayout();
			resources.ApplyResources(buttonURLみんなの自動翻訳, "buttonURLみんなの自動翻訳");
			buttonURLみんなの自動翻訳.Name = "buttonURLみんなの自動翻訳";
			ToolTip.SetToolTip(buttonURLみんなの自動翻訳, resources.GetString("buttonURLみんなの自動翻訳.ToolTip"));
			resources.ApplyResources(label8, "label8");
			label8.Name = "label8";
			ToolTip.SetToolTip(label8, resources.GetString("label8.ToolTip"));
			resources.ApplyResources(buttonプロキシ手動設定, "buttonプロキシ手動設定");
			buttonプロキシ手動設定.Name = "buttonプロキシ手動設定";
			ToolTip.SetToolTip(buttonプロキシ手動設定, resources.GetString("buttonプロキシ手動設定.ToolTip"));
			resources.ApplyResources(Label1, "Label1");
			Label1.Name = "Label1";
			ToolTip.SetToolTip(Label1, resources.GetString("Label1.ToolTip"));
			resources.ApplyResources(TextBoxUserName, "TextBoxUserName");
			TextBoxUserName.Name = "TextBoxUserName";
			ToolTip.SetToolTip(TextBoxUserName, resources.GetString("TextBoxUserName.ToolTip"));
			resources.ApplyResources(Label2, "Label2");
			Label2.Name = "Label2";
			ToolTip.SetToolTip(Label2, resources.GetString("Label2.ToolTip"));
			resources.ApplyResources(TextBoxKey, "TextBoxKey");
			TextBoxKey.Name = "TextBoxKey";
			ToolTip.SetToolTip(TextBoxKey, resources.GetString("TextBoxKey.ToolTip"));
			resources.ApplyResources(Label3, "Label3");
			Label3.Name = "Label3";
			ToolTip.SetToolTip(Label3, resources.GetString("Label3.ToolTip"));
			resources.ApplyResources(TextBoxSecret, "TextBoxSecret");
			TextBoxSecret.Name = "TextBoxSecret";
			ToolTip.SetToolTip(TextBoxSecret, resources.GetString("TextBoxSecret.ToolTip"));
			resources.ApplyResources(TextBoxProxyPassword, "TextBoxProxyPassword");
			TextBoxProxyPassword.Name = "TextBoxProxyPassword";
			ToolTip.SetToolTip(TextBoxProxyPassword, resources.GetString("TextBoxProxyPassword.ToolTip"));
			resources.ApplyResources(Label10, "Label10");
			Label10.Name = "Label10";
			ToolTip.SetToolTip(Label10, resources.GetString("Label10.ToolTip"));
			resources.ApplyResources(TextBoxProxyPort, "TextBoxProxyPort");
			TextBoxProxyPort.Name = "TextBoxProxyPort";
			ToolTip.SetToolTip(TextBoxProxyPort, resources.GetString("TextBoxProxyPort.ToolTip"));
			resources.ApplyResources(TextBoxProxyURL, "TextBoxProxyURL");
			TextBoxProxyURL.Name = "TextBoxProxyURL";
			ToolTip.SetToolTip(TextBoxProxyURL, resources.GetString("TextBoxProxyURL.ToolTip"));
			resources.ApplyResources(TextBoxProxyID, "TextBoxProxyID");
			TextBoxProxyID.Name = "TextBoxProxyID";
			ToolTip.SetToolTip(TextBoxProxyID, resources.GetString("TextBoxProxyID.ToolTip"));
			resources.ApplyResources(Label7, "Label7");
			Label7.Name = "Label7";
			ToolTip.SetToolTip(Label7, resources.GetString("Label7.ToolTip"));
			resources.ApplyResources(Label6, "Label6");
			Label6.Name = "Label6";
			ToolTip.SetToolTip(Label6, resources.GetString("Label6.ToolTip"));
			resources.ApplyResources(Label11, "Label11");
			Label11.Name = "Label11";
			ToolTip.SetToolTip(Label11, resources.GetString("Label11.ToolTip"));
			resources.ApplyResources(numericUpDownAPI同時接続数, "numericUpDownAPI同時接続数");
			numericUpDownAPI同時接続数.Name = "numericUpDownAPI同時接続数";
			ToolTip.SetToolTip(numericUpDownAPI同時接続数, resources.GetString("numericUpDownAPI同時接続数.ToolTip"));
			resources.ApplyResources(ComboBoxProtocol, "ComboBoxProtocol");
			ComboBoxProtocol.Name = "ComboBoxProtocol";
			ToolTip.SetToolTip(ComboBoxProtocol, resources.GetString("ComboBoxProtocol.ToolTip"));
			resources.ApplyResources(TextBoxServerURL, "TextBoxServerURL");
			TextBoxServerURL.Name = "TextBoxServerURL";
			ToolTip.SetToolTip(TextBoxServerURL, resources.GetString("TextBoxServerURL.ToolTip"));
			resources.ApplyResources(label5, "label5");
			label5.Name = "label5";
			ToolTip.SetToolTip(label5, resources.GetString("label5.ToolTip"));
			resources.ApplyResources(Label4, "Label4");
			Label4.Name = "Label4";
			ToolTip.SetToolTip(Label4, resources.GetString("Label4.ToolTip"));
			resources.ApplyResources(label9, "label9");
			label9.Name = "label9";
			ToolTip.SetToolTip(label9, resources.GetString("label9.ToolTip"));
			resources.ApplyResources(TextBoxPassword, "TextBoxPassword");
			TextBoxPassword.Name = "TextBoxPassword";
			ToolTip.SetToolTip(TextBoxPassword, resources.GetString("TextBoxPassword.ToolTip"));
			resources.ApplyResources(ButtonClose, "ButtonClose");
			ButtonClose.DialogResult = DialogResult.Cancel;
			ButtonClose.Name = "ButtonClose";
			ToolTip.SetToolTip(ButtonClose, resources.GetString("ButtonClose.ToolTip"));
			ButtonClose.UseVisualStyleBackColor = true;
			ButtonClose.Click += ButtonCancel_Click;
			resources.ApplyResources(Button設定, "Button設定");
			Button設定.Name = "Button設定";
			ToolTip.SetToolTip(Button設定, resources.GetString("Button設定.ToolTip"));
			Button設定.UseVisualStyleBackColor = true;
			Button設定.Click += Button_set_Click;
			resources.ApplyResources(ButtonReset, "ButtonReset");
			ButtonReset.Name = "ButtonReset";
			ToolTip.SetToolTip(ButtonReset, resources.GetString("ButtonReset.ToolTip"));
			ButtonReset.UseVisualStyleBackColor = true;
			ButtonReset.Click += ButtonReset_Click;
			resources.ApplyResources(linkLabel1, "linkLabel1");
			linkLabel1.Name = "linkLabel1";
			linkLabel1.TabStop = true;
			ToolTip.SetToolTip(linkLabel1, resources.GetString("linkLabel1.ToolTip"));
			linkLabel1.Click += ButtonReset_Click;
			resources.ApplyResources(ButtonHelp, "ButtonHelp");
			ButtonHelp.LangCode = "";
			ButtonHelp.Name = "ButtonHelp";
			ButtonHelp.Tag = "";
			ToolTip.SetToolTip(ButtonHelp, resources.GetString("ButtonHelp.ToolTip"));
			ButtonHelp.URLKey = "";
			ButtonHelp.UseVisualStyleBackColor = true;
			AcceptButton = Button設定;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Dpi;
			CancelButton = ButtonClose;
			Controls.Add(linkLabel1);
			Controls.Add(ButtonHelp);
			Controls.Add(label9);
			Controls.Add(TextBoxPassword);
			Controls.Add(ButtonClose);
			Controls.Add(Button設定);
			Controls.Add(ButtonReset);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			KeyPreview = true;
			MaximizeBox = false;
			Name = "FormAPISettings_Password";
			ToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			Shown += FormAPISettings_Password_Shown;
			((ISupportInitialize)numericUpDownAPI同時接続数).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		private FormAPISettings_Password()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The way to create a usable dialog, since the private constructor only builds controls.
		/// The settings object is changed in place, not copied.
		/// </summary>
		internal FormAPISettings_Password(bool for_try, CommonInfo.Settings settings) : this()
		{
			_for_try = for_try;
			_settings = settings;
			ButtonHelp.set_settings(_settings);
		}

		private void FormAPISettings_Password_Shown(object sender, EventArgs e)
		{
			bool for_try = _for_try;
			Text = Properties.Resources.mes_2001;
			// The reset button is shown only in check mode.
			ButtonReset.Visible = for_try;
			Button設定.Text = (for_try ? Properties.Resources.mes_2004 : Properties.Resources.mes_2007);
		}

		private void Button_set_Click(object sender, EventArgs e)
		{
			if (_for_try)
			{
				succeeded = ModuleText.try_hash(TextBoxPassword.Text, _settings.API_form_password);
				// On a mismatch the dialog closes anyway with succeeded false.
				if (!succeeded)
				{
					Thread.Sleep(3);
					Interaction.MsgBox(Properties.Resources.mes_2005, MsgBoxStyle.OkOnly, Properties.Resources.mes_1229);
				}
			}
			else
			{
				string text = TextBoxPassword.Text;
				if (string.IsNullOrWhiteSpace(text))
				{
					string caption = Properties.Resources.ResourceManager.GetString("mes_2008");
					string text2 = string.Format(Properties.Resources.ResourceManager.GetString("mes_2009"), Environment.NewLine);
					// Confirming the blank-password warning returns without saving, so the dialog
					// stays open.
					if (DialogResult.OK == MessageBox.Show(this, text2, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation))
					{
						return;
					}
				}
				// Blank input clears the password to an empty string instead of hashing it.
				_settings.API_form_password = (string.IsNullOrWhiteSpace(text) ? "" : ModuleText.get_hash(text, 10));
				_settings.Save();
			}
			Close();
		}

		private void ButtonCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void ButtonReset_Click(object sender, EventArgs e)
		{
			// Any answer but OK leaves the settings untouched and the dialog open.
			if (MsgBoxResult.Ok != Interaction.MsgBox(Properties.Resources.mes_2006, MsgBoxStyle.Question | MsgBoxStyle.OkCancel))
			{
				return;
			}
			_settings.reset_api_password();
			if (_for_try)
			{
				_settings.reset_api_info();
			}
			succeeded = true;
			Close();
		}
	}
}
