/*
 * Edits the API account, server and proxy settings held in a shared CommonInfo.Settings object.
 * Shown copies the settings into the controls and takes a snapshot of the proxy boxes. Save
 * validates the input, writes the controls into the settings and checks the connection on a
 * background task, reloading the stored values if that check fails. FormClosing compares the
 * controls with the settings and the snapshot and asks about unsaved changes. Importing a property
 * file writes straight into the settings and closes without that question.
 * ServerAccessor._que_api_connect is keyed by this settings object and is rebuilt whenever the
 * connection count may have changed.
 */
using RentaZo.Addins.Common.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.TexTraMT.Properties;
using Microsoft.VisualBasic;

namespace RentaZo.TexTraMT
{
    using Msg = ModuleUtils;

    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class FormAPISettings : Form
    {
        /// <summary>
        /// Shown in the proxy password box in place of a stored password, so the real value never
        /// reaches the control; set_proxy_password ignores it.
        /// </summary>
        const string DUMMY_PASSWORD = "******";
        readonly CommonInfo.Settings _settings;
        /// <summary>
        /// Becomes true only after a save whose connection check passed; callers can read it once
        /// the dialog has closed.
        /// </summary>
        public bool is_saved;
        /// <summary>
        /// Set after a file import so FormClosing closes the form without asking about unsaved
        /// changes.
        /// </summary>
        bool _dont_check_changed;

        const string P_NAME = "NAME";
        const string P_KEY = "KEY";
        const string P_SECRET = "SECRET";
        const string P_PROT = "Protocol";
        const string P_ServerURL = "ServerURL";
        const string P_PURL = "ProxyURL";
        const string P_PPort = "ProxyPort";
        const string P_PID = "ProxyID";
        const string P_PPass = "ProxyPass";
        const string P_Param1 = "Param1";
        /// <summary>
        /// Used unescaped as regex prefixes by read_property_file; each key is followed by a tab
        /// there, so no key can match another's line.
        /// </summary>
        static List<string> P_KEYS = new List<string> { P_NAME, P_KEY, P_SECRET, P_PROT, P_ServerURL, P_PURL, P_PPort, P_PID, P_PPass, P_Param1 };
        /// <summary>
        /// Proxy box texts in the order URL, port, ID, password; changed_settings reads indexes 0
        /// to 3, so keep_proxy_parameters must have filled it first.
        /// </summary>
        readonly List<string> _proxy_init = new List<string>();

        /// <summary>
        /// The help controls are configured after InitializeComponent because that call creates
        /// them and sets LangCode to an empty string.
        /// </summary>
        internal FormAPISettings(CommonInfo.Settings settings, string langCode)
        {
            _settings = settings;
            InitializeComponent();
            ButtonHelp.LangCode = langCode;
            ButtonHelp.set_settings(_settings);
            linkHelp.set_settings(_settings);
        }

        void FormAPISettings_Shown(object sender, EventArgs e)
        {
            TextBoxUserName.Text = _settings.API_USER;
            TextBoxKey.Text = _settings.API_KEY;
            TextBoxSecret.Text = _settings.API_SECRET;
            TextBoxServerURL.Text = _settings.API_server_url;
            ComboBoxProtocol.Text = _settings.API_protocol;
            numericUpDownAPIConnectionNumber.Value = _settings.API_conection_number;

            // A blank or whitespace-only proxy leaves No checked and the proxy boxes empty; a
            // stored password shows as the dummy text, an empty one as "".
            var b_proxy_url = !string.IsNullOrWhiteSpace(_settings.proxy);
            radioButtonProxyYes.Checked = b_proxy_url;
            if (b_proxy_url)
            {
                TextBoxProxyURL.Text = _settings.proxy;
                TextBoxProxyPort.Text = _settings.proxy_port;
                TextBoxProxyID.Text = _settings.proxy_id;
                TextBoxProxyPassword.Text = string.IsNullOrWhiteSpace(_settings.proxy_password) ? "" : DUMMY_PASSWORD;
            }

            // The snapshot is taken after the boxes are filled, so the closing check compares
            // against what was displayed, including the dummy password.
            keep_proxy_parameters();
            TextBoxUserName.Focus();
        }

        void keep_proxy_parameters()
        {
            var lsi = _proxy_init;
            lsi.Clear();
            lsi.Add(TextBoxProxyURL.Text);
            lsi.Add(TextBoxProxyPort.Text);
            lsi.Add(TextBoxProxyID.Text);
            lsi.Add(TextBoxProxyPassword.Text);
        }

        void FormAPISettings_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (!_dont_check_changed && changed_settings())
            {
                // OkCancel combined with AbortRetryIgnore gives the YesNoCancel value, so the box
                // shows Yes, No and Cancel; No matches no case and the form closes unsaved.
                var ret = Interaction.MsgBox(Msg.get_message(301),
                                MsgBoxStyle.Information | MsgBoxStyle.OkCancel | MsgBoxStyle.AbortRetryIgnore,
                                Msg.get_message(1229));
                switch (ret)
                {
                    case MsgBoxResult.Cancel:
                        e.Cancel = true;
                        return;
                    // Save runs asynchronously and closes the form itself on success, so this
                    // close is cancelled rather than allowed to finish first.
                    case MsgBoxResult.Yes:
                        ButtonSave.PerformClick();
                        e.Cancel = true;
                        return;
                }
            }
        }

        void ButtonSave_Click(object sender, EventArgs e)
        {
            check_and_save_api_settings();
        }

        /// <summary>
        /// Only the first failing check produces a message; user name, key, secret and server URL
        /// are tested in that order before the proxy port.
        /// </summary>
        async void check_and_save_api_settings()
        {
            Cursor.Current = Cursors.WaitCursor;

            string err_mes = null;
            if (string.IsNullOrWhiteSpace(TextBoxUserName.Text))
            {
                err_mes = Msg.get_message(1, 302);
            }
            else if (string.IsNullOrWhiteSpace(TextBoxKey.Text))
            {
                err_mes = Msg.get_message(1, 303);
            }
            else if (string.IsNullOrWhiteSpace(TextBoxSecret.Text))
            {
                err_mes = Msg.get_message(1, 304);
            }
            else if (string.IsNullOrWhiteSpace(TextBoxServerURL.Text))
            {
                err_mes = Msg.get_message(1, 305);
            }
            else
            {
                // An empty port passes because \d* matches nothing; "8080" passes and "80a" fails.
                // The port is checked even when No is selected.
                if (!Regex.IsMatch(ModuleText.trim(TextBoxProxyPort.Text), @"^\d*$")) // プロキシのポート番号チェック
                {
                    err_mes = Msg.get_message(2, 306, 3);
                }
                else
                {
                    lock_before_saving();
                    // Saving before set_settings stores the previous values on disk, so Reload in
                    // the failure branch can bring them back.
                    _settings.Save();
                    set_settings();
                    ServerAccessor.APIResponseBean res_bean = null;
                    var mes_0307 = Msg.get_message(307);
                    var mes_0308 = Msg.get_message(308);
                    await Task.Run(() =>
                    {
                        // On failure the settings return to the last saved values and the queue is
                        // rebuilt with the reloaded connection count; the server's error text is
                        // added only when a response object came back.
                        if (!CommonInfo.is_online(_settings, ref res_bean))
                        {
                            _settings.Reload();
                            ServerAccessor._que_api_connect[_settings] = new BlockingCollection<int>(_settings.API_conection_number);
                            err_mes = mes_0307;
                            if (res_bean != null)
                            {
                                err_mes += "\r\n\r\n" + mes_0308 + "\r\n" + res_bean.error_message;
                            }
                        }
                    });
                }
            }

            // Save runs again in unlock_after_saving only when b_ok is true, which persists the
            // values set by set_settings.
            var b_ok = string.IsNullOrWhiteSpace(err_mes);
            if (!b_ok)
                Interaction.MsgBox(err_mes, MsgBoxStyle.Exclamation, Msg.get_message(2301));

            unlock_after_saving(b_ok);
        }

        /// <summary>
        /// Proxy fields are compared with the snapshot, not the settings, because the box may show
        /// the dummy text while the settings hold the real password. Texts are compared untrimmed,
        /// so a trailing space counts as a change.
        /// </summary>
        bool changed_settings()
        {
            return _settings.API_USER != TextBoxUserName.Text ||
             _settings.API_KEY != TextBoxKey.Text ||
             _settings.API_SECRET != TextBoxSecret.Text ||
             _settings.API_server_url != TextBoxServerURL.Text ||
             _settings.API_protocol != ComboBoxProtocol.Text ||
             _settings.API_conection_number != numericUpDownAPIConnectionNumber.Value ||
             _proxy_init[0] != TextBoxProxyURL.Text ||
             _proxy_init[1] != TextBoxProxyPort.Text ||
             _proxy_init[2] != TextBoxProxyID.Text ||
             _proxy_init[3] != TextBoxProxyPassword.Text;
        }

        /// <summary>
        /// The queue entry is removed before the fields change and recreated afterwards with a
        /// capacity equal to the new connection count, for example 3 slots when the spinner reads
        /// 3.
        /// </summary>
        void set_settings()
        {
            ServerAccessor._que_api_connect.Remove(_settings);

            _settings.API_USER = TextBoxUserName.Text;
            _settings.API_KEY = TextBoxKey.Text;
            _settings.API_SECRET = TextBoxSecret.Text;
            _settings.API_server_url = TextBoxServerURL.Text;
            _settings.API_protocol = ComboBoxProtocol.Text;
            _settings.API_conection_number = (int)numericUpDownAPIConnectionNumber.Value;

            if (radioButtonProxyYes.Checked)
            {
                _settings.proxy = TextBoxProxyURL.Text;
                _settings.proxy_port = TextBoxProxyPort.Text;
                _settings.proxy_id = TextBoxProxyID.Text;

                // Only here can the stored password change; choosing No clears all four proxy
                // fields, including the password.
                set_proxy_password();
            }
            else
            {
                _settings.proxy = "";
                _settings.proxy_port = "";
                _settings.proxy_id = "";
                _settings.proxy_password = "";
            }


            ServerAccessor._que_api_connect[_settings] = new BlockingCollection<int>(_settings.API_conection_number);
        }

        void set_proxy_password()
        {
            // An empty box clears the stored password, while leaving the dummy text keeps the
            // stored one unchanged.
            var s_pass = ModuleText.trim(TextBoxProxyPassword.Text);
            if (s_pass != DUMMY_PASSWORD) // ダミーのパスワードは保存しない。
            {
                _settings.proxy_password = s_pass;
            }
        }

        void ButtonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        void ButtonFromFileApiSetting_Click(object sender, EventArgs e)
        {
            string path_property = null;
            // path_property stays null when the dialog is cancelled, and the method then returns
            // without changing anything.
            using (var ofd = new OpenFileDialog() { Title = Msg.get_message(312), Filter = Msg.get_message(313), FilterIndex = 0 })
                if (ofd.ShowDialog() == DialogResult.OK)
                    path_property = ofd.FileName;

            if (path_property == null)
                return;

            // The import saves the settings itself but does not rebuild the connection queue, and
            // it does not set is_saved.
            read_property_file(path_property, _settings);

            Interaction.MsgBox(Msg.get_message(314), MsgBoxStyle.Information, Msg.get_message(1229));
            _dont_check_changed = true;
            Close();
        }

        /// <summary>
        /// Reads lines of the form KEY&lt;tab&gt;value; the key is case-sensitive. A later line
        /// with the same key overwrites an earlier one, lines matching no key are ignored, and
        /// settings whose keys are absent keep their values. For example, "ProxyPort\t8080" sets
        /// proxy_port to "8080". Param1 goes to API_form_password, and the connection count is not
        /// read.
        /// </summary>
        static void read_property_file(string path_property, CommonInfo.Settings settings)
        {
            var dic_p = new Dictionary<string, string>();
            using (var sr = new StreamReader(path_property))
            {
                while (!sr.EndOfStream)
                {
                    string s_row = sr.ReadLine();
                    foreach (string k in P_KEYS)
                    {
                        var regex = new Regex("^" + k + "\t(.*)");
                        var mc = regex.Match(s_row);
                        if (mc.Success)
                        {
                            dic_p[k] = mc.Groups[1].Value;
                            break;
                        }
                    }
                }
            }

            if (dic_p.ContainsKey(P_NAME)) settings.API_USER = dic_p[P_NAME];
            if (dic_p.ContainsKey(P_KEY)) settings.API_KEY = dic_p[P_KEY];
            if (dic_p.ContainsKey(P_SECRET)) settings.API_SECRET = dic_p[P_SECRET];

            if (dic_p.ContainsKey(P_ServerURL)) settings.API_server_url = dic_p[P_ServerURL];
            if (dic_p.ContainsKey(P_PROT)) settings.API_protocol = dic_p[P_PROT];

            if (dic_p.ContainsKey(P_PURL)) settings.proxy = dic_p[P_PURL];
            if (dic_p.ContainsKey(P_PPort)) settings.proxy_port = dic_p[P_PPort];
            if (dic_p.ContainsKey(P_PID)) settings.proxy_id = dic_p[P_PID];
            if (dic_p.ContainsKey(P_PPass)) settings.proxy_password = dic_p[P_PPass];

            if (dic_p.ContainsKey(P_Param1)) settings.API_form_password = dic_p[P_Param1];

            settings.Save();
        }

        void link_minna_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Uses the URL held in the settings, not the unsaved text in TextBoxServerURL.
            ModuleUtils.start_process(CommonInfo.get_server_url(_settings));
        }

        void buttonURL_Minhon_Click(object sender, EventArgs e)
        {
            TextBoxServerURL.Text = ModuleConstants.URL_MINNNANO_MT;
            // Selects the first protocol entry loaded from the form resources.
            ComboBoxProtocol.SelectedIndex = 0;
        }

        void lock_before_saving()
        {
            ButtonSave.Enabled = false;
            PanelSettings.Enabled = false;
            pictureBoxWait.Image = Properties.Resources.please_wait;
        }

        void unlock_after_saving(bool result)
        {
            // Save again so the values that passed the check are stored, also when the form has
            // been closed meanwhile.
            if (result)
                _settings.Save();
            // The user can close the form while the check is awaited; after that its controls are
            // disposed and must not be touched.
            if (IsDisposed)
                return;
            ButtonSave.Enabled = true;
            PanelSettings.Enabled = true;
            pictureBoxWait.Image = null;
            if (result)
            {
                // Refreshing the proxy snapshot stops FormClosing from treating the saved values as
                // unsaved changes.
                keep_proxy_parameters();
                Interaction.MsgBox(Msg.get_message(309), MsgBoxStyle.Information, Msg.get_message(2300));
                is_saved = true;
                Close();
            }
        }

        void button_proxy_manual_setting_Click(object sender, EventArgs e)
        {
            // Tag "1" means the form is expanded; on the first click Tag is null, so the form
            // expands. The new height is the caption height, plus the panel's top, plus 25, plus
            // the bottom of either the password box or this button.
            var b_expand = (string)button_proxy_manual_setting.Tag != "1";
            Height = SystemInformation.CaptionHeight + PanelSettings.Top + 25 + (b_expand ? TextBoxProxyPassword.Bottom : button_proxy_manual_setting.Bottom);
            button_proxy_manual_setting.Tag = b_expand ? "1" : "0";
        }

        void ButtonPassword_Click(object sender, EventArgs e)
        {
            // linkLabel1's Click is also wired to this handler, so the link opens the same modal
            // dialog.
            new FormAPISettings_Password(false, _settings).ShowDialog();
        }

        void radioButtonProxyYes_CheckedChanged(object sender, EventArgs e)
        {
            // The proxy boxes can be edited only while Yes is checked; the values they hold are
            // kept when the panel is disabled.
            panelProxySettings.Enabled = radioButtonProxyYes.Checked;
        }
    }
}
