/*
 * Lets the user edit the translation API credentials, server address, protocol, connection count
 * and proxy values held in a shared settings object, and saves them only after a connection check
 * passes. On Shown, the stored encrypted values are decrypted into the boxes and the proxy boxes
 * are snapshotted. FormClosing compares the boxes with the stored values and that snapshot, and
 * asks about unsaved edits. Save validates the input, copies it into the settings, rebuilds
 * ServerAccessor's connection queue for these settings, and runs the online check on a worker
 * thread, reloading the settings if the check fails. A second path imports a tab-separated
 * property file straight into the settings and closes without the change prompt.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using global::System.Threading.Tasks;

namespace RentaZo.TexTraMT
{
    public partial class FormAPI設定
    {
        /// <summary>
        /// Masked text put in the password box when a proxy password is stored. set_proxy_password
        /// leaves the stored password alone while the box still holds exactly this text.
        /// </summary>
        private const string DUMMY_PASSWORD = "******";
        private readonly global::RentaZo.TexTraMT.CommonInfo.Settings _settings;
        /// <summary>
        /// Set true only after a successful save, just before the form closes, so the caller can
        /// read it once the dialog returns.
        /// </summary>
        public bool is_saved = false;
        /// <summary>
        /// Set by the file import so that FormClosing skips the unsaved-changes prompt.
        /// </summary>
        private bool _dont_check_changed;
        /// <summary>
        /// Proxy box texts captured by keep_proxy_parameters, in the order URL, port, ID, password.
        /// changed_settings reads them by those indexes.
        /// </summary>
        private System.Collections.Generic.List<string> _proxy_init = new System.Collections.Generic.List<string>();

        /// <summary>
        /// InitializeComponent must run first because it creates the ButtonHelp and linkHelp
        /// controls configured below.
        /// </summary>
        internal FormAPI設定(global::RentaZo.TexTraMT.CommonInfo.Settings settings, string langCode)
        {
            _settings = settings;
            InitializeComponent();
            ButtonHelp.LangCode = langCode;
            ButtonHelp.set_settings(_settings);
            linkHelp.set_settings(_settings);
        }

        private void FormAPI設定_Shown(object sender, System.EventArgs e)
        {
            TextBoxUserName.Text = dec(_settings.API_USER);
            TextBoxKey.Text = dec(_settings.API_KEY);
            TextBoxSecret.Text = dec(_settings.API_SECRET);
            TextBoxServerURL.Text = dec(_settings.API_server_url);
            ComboBoxProtocol.Text = dec(_settings.API_protocol);
            numericUpDownAPI同時接続数.Value = _settings.API_conection_number;
            // Proxy use is inferred from a non-blank stored proxy address. When it is blank, the
            // proxy boxes keep their empty designer text and the No radio stays checked.
            bool isProxyOn = !string.IsNullOrWhiteSpace(dec(_settings.proxy));
            radioButtonProxyYes.Checked = isProxyOn;
            if (isProxyOn)
            {
                TextBoxProxyURL.Text = dec(_settings.proxy);
                TextBoxProxyPort.Text = dec(_settings.proxy_port);
                TextBoxProxyID.Text = dec(_settings.proxy_id);
                TextBoxProxyPassword.Text = !string.IsNullOrWhiteSpace(dec(_settings.proxy_password)) ? DUMMY_PASSWORD : "";
            }
            // Snapshot taken after the boxes are filled, so an untouched form compares equal in
            // changed_settings.
            keep_proxy_parameters();

            TextBoxUserName.Focus();
        }

        private void keep_proxy_parameters()
        {
            var ps = _proxy_init;
            ps.Clear();
            ps.Add(TextBoxProxyURL.Text);
            ps.Add(TextBoxProxyPort.Text);
            ps.Add(TextBoxProxyID.Text);
            ps.Add(TextBoxProxyPassword.Text);
        }

        private void FormAPI設定_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (!_dont_check_changed && changed_settings())
            {
                // OkCancel (1) OR AbortRetryIgnore (2) gives the YesNoCancel (3) style, which is
                // why Yes is tested. Cancel keeps the form open. Yes starts a save and keeps the
                // form open, since the save closes it on success. No lets it close without saving.
                var ret = Interaction.MsgBox(ModuleUtils.get_message(301), MsgBoxStyle.OkCancel | MsgBoxStyle.AbortRetryIgnore | MsgBoxStyle.Information, ModuleUtils.get_message(1229));
                if (ret == MsgBoxResult.Cancel)
                {
                    e.Cancel = true;
                }
                else if (ret == MsgBoxResult.Yes)
                {
                    ButtonSave.PerformClick();
                    e.Cancel = true;
                }
            }
        }

        private void ButtonSave_Click(object sender, System.EventArgs e)
        {
            check_and_save_api_settings();
        }

        private async void check_and_save_api_settings()
        {
            ServerAccessor.APIResponseBean res_bean;
            string mes_0307, mes_0308;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            string err_mes = null;
            // The checks stop at the first failure, so a blank user name reports only message 302
            // even if other boxes are blank too.
            if (string.IsNullOrWhiteSpace(TextBoxUserName.Text))
            {
                err_mes = ModuleUtils.get_message(1, 302);
            }
            else if (string.IsNullOrWhiteSpace(TextBoxKey.Text))
            {
                err_mes = ModuleUtils.get_message(1, 303);
            }
            else if (string.IsNullOrWhiteSpace(TextBoxSecret.Text))
            {
                err_mes = ModuleUtils.get_message(1, 304);
            }
            else if (string.IsNullOrWhiteSpace(TextBoxServerURL.Text))
            {
                err_mes = ModuleUtils.get_message(1, 305);
            }
            else if (!global::System.Text.RegularExpressions.Regex.IsMatch(ModuleText.trim(TextBoxProxyPort.Text), @"^\d*$"))
            {
                err_mes = ModuleUtils.get_message(2, 306, 3);
            }
            else
            {
                lock_保存中();
                // The settings are saved before the form values are copied in, so the stored state
                // still holds the previous values when Reload runs after a failed check.
                _settings.Save();
                set_settings();
                res_bean = null;
                // Messages are fetched on the UI thread before the worker runs. The lambda only
                // assigns err_mes, which is read after the await.
                mes_0307 = ModuleUtils.get_message(307);
                mes_0308 = ModuleUtils.get_message(308);
                await Task.Run(() =>
                {
                    if (!global::RentaZo.TexTraMT.CommonInfo.is_online(_settings, res_bean))
                    {
                        // しなかった場合は設定を戻す
                        _settings.Reload();
                        // Rebuilds the queue entry from the reloaded connection count, because
                        // set_settings already replaced it with one sized from the new value.
                        ServerAccessor._que_api_connect[_settings] = new System.Collections.Concurrent.BlockingCollection<int>(_settings.API_conection_number);
                        err_mes = mes_0307;
                        if (res_bean is object)
                        {
                            err_mes += "\r\n\r\n" + mes_0308 + "\r\n" + res_bean.error_message;
                        }
                    }
                });
            }

            // An empty err_mes means every validation passed and the online check succeeded.
            bool res = string.IsNullOrWhiteSpace(err_mes);
            if (!res)
            {
                Interaction.MsgBox(err_mes, MsgBoxStyle.Exclamation, ModuleUtils.get_message(2301));
            }
            unlock_保存後(res);
        }

        // 設定一覧から変更チェック
        private bool changed_settings()
        {
            // Stored values are decrypted and trimmed, but box text is compared as typed, so an
            // added trailing space counts as a change. The proxy fields are compared with the
            // snapshot instead, because the password box may hold the mask rather than the real
            // value.
            return dec(_settings.API_USER) != TextBoxUserName.Text
                || dec(_settings.API_KEY) != TextBoxKey.Text
                || dec(_settings.API_SECRET) != TextBoxSecret.Text
                || dec(_settings.API_server_url) != TextBoxServerURL.Text
                || dec(_settings.API_protocol) != ComboBoxProtocol.Text
                || _settings.API_conection_number != numericUpDownAPI同時接続数.Value
                || _proxy_init[0] != TextBoxProxyURL.Text
                || _proxy_init[1] != TextBoxProxyPort.Text
                || _proxy_init[2] != TextBoxProxyID.Text
                || _proxy_init[3] != TextBoxProxyPassword.Text
               ;
        }

        // 設定一覧へ反映
        private void set_settings()
        {
            // コネクション数制御で使ってる変数のkeyを削除
            ServerAccessor._que_api_connect.Remove(_settings);

            // 再設定
            _settings.API_USER = enc(TextBoxUserName.Text);
            _settings.API_KEY = enc(TextBoxKey.Text);
            _settings.API_SECRET = enc(TextBoxSecret.Text);
            _settings.API_server_url = enc(TextBoxServerURL.Text);
            _settings.API_protocol = enc(ComboBoxProtocol.Text);
            // Fits in int because the designer limits the control to 1–3.
            _settings.API_conection_number = (int) numericUpDownAPI同時接続数.Value;
            if (radioButtonProxyYes.Checked)
            {
                _settings.proxy = enc(TextBoxProxyURL.Text);
                _settings.proxy_port = enc(TextBoxProxyPort.Text);
                _settings.proxy_id = enc(TextBoxProxyID.Text);
                // Clearing the proxy box blanks it and stores an encrypted empty string. Leaving
                // the mask keeps the old password.
                set_proxy_password();
            }
            else
            {
                // Proxy off clears all four proxy values, so Shown later treats the proxy as
                // unused.
                _settings.proxy = "";
                _settings.proxy_port = "";
                _settings.proxy_id = "";
                _settings.proxy_password = "";
            }

            // コネクション数すべて返却したコレクション作成
            ServerAccessor._que_api_connect[_settings] = new System.Collections.Concurrent.BlockingCollection<int>(_settings.API_conection_number);
        }

        // プロキシパスワードが新規に入力された場合のみ設定する
        private void set_proxy_password()
        {
            // The text is trimmed before it is compared with the mask, so the mask with
            // surrounding spaces still counts as unchanged.
            string pwd = ModuleText.trim(TextBoxProxyPassword.Text);
            if (pwd != DUMMY_PASSWORD)
                _settings.proxy_password = enc(pwd);
        }

        private void ButtonClose_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        //----- プロパティファイルからコピー -----//

        private static System.Collections.Generic.List<string> P_KEYS = new System.Collections.Generic.List<string>() { "NAME", "KEY", "SECRET", "Protocol", "ServerURL", "ProxyURL", "ProxyPort", "ProxyID", "ProxyPass", "Param1", };
        /// <summary>
        /// Each name must match its entry in P_KEYS, because read_property_file stores values under
        /// the P_KEYS strings and looks them up by these constants.
        /// </summary>
        private const string P_NAME = "NAME";
        private const string P_KEY = "KEY";
        private const string P_SECRET = "SECRET";
        private const string P_PROT = "Protocol";
        private const string P_ServerURL = "ServerURL";
        private const string P_PURL = "ProxyURL";
        private const string P_PPort = "ProxyPort";
        private const string P_PID = "ProxyID";
        private const string P_PPass = "ProxyPass";
        private const string P_Param1 = "Param1";
        private void ButtonFromFileApiSetting_Click(object sender, System.EventArgs e)
        {
            string path_property = null;
            using (var selectFD = new global::System.Windows.Forms.OpenFileDialog())
            {
                selectFD.Title = ModuleUtils.get_message(312);
                selectFD.Filter = ModuleUtils.get_message(313);
                selectFD.FilterIndex = 0;
                if (selectFD.ShowDialog() == global::System.Windows.Forms.DialogResult.OK)
                {
                    path_property = selectFD.FileName;
                }
            }
            // A cancelled dialog leaves the path null, so the settings are not touched.
            if (path_property == null)
                return;
            read_property_file(path_property, _settings);
            Interaction.MsgBox(ModuleUtils.get_message(314), MsgBoxStyle.Information, ModuleUtils.get_message(1229));
            // The imported values were written directly to the settings and no longer match the
            // boxes, so the change prompt is suppressed for this close.
            _dont_check_changed = true;
            Close();
        }

        // プロパティファイルの読み込みと値の保存
        private static void read_property_file(string path_property, global::RentaZo.TexTraMT.CommonInfo.Settings settings)
        {
            // プロパティファイルから取得した値を入れる辞書
            var dic_p = new System.Collections.Generic.Dictionary<string, string>();

            // ファイル読み込み
            using (var sr = new global::System.IO.StreamReader(path_property))
            {
                // Each line is tried against every key in order. Only text after "KEY<tab>" at the
                // start of the line matches, and the first matching key wins. A key that appears
                // on several lines keeps the last value, and other lines are ignored.
                while (!sr.EndOfStream)
                {
                    string one_line = sr.ReadLine();
                    foreach (string p_key in P_KEYS)
                    {
                        var reg = new global::System.Text.RegularExpressions.Regex("^" + p_key + @"\t(.*)");
                        var m = reg.Match(one_line);
                        if (m.Success)
                        {
                            dic_p[p_key] = ModuleText.decrypt(m.Groups[1].Value);
                            break;
                        }
                    }
                }
            }

            // 取得した値をここではじめて設定する
            var s = settings;
            // Only keys found in the file overwrite settings. Missing keys keep their current
            // values.
            if (dic_p.ContainsKey(P_NAME))
                s.API_USER = ModuleText.decrypt(dic_p[P_NAME]);
            if (dic_p.ContainsKey(P_KEY))
                s.API_KEY = ModuleText.decrypt(dic_p[P_KEY]);
            if (dic_p.ContainsKey(P_SECRET))
                s.API_SECRET = ModuleText.decrypt(dic_p[P_SECRET]);
            if (dic_p.ContainsKey(P_ServerURL))
                s.API_server_url = ModuleText.decrypt(dic_p[P_ServerURL]);
            if (dic_p.ContainsKey(P_PROT))
                s.API_protocol = ModuleText.decrypt(dic_p[P_PROT]);
            if (dic_p.ContainsKey(P_PURL))
                s.proxy = ModuleText.decrypt(dic_p[P_PURL]);
            if (dic_p.ContainsKey(P_PPort))
                s.proxy_port = ModuleText.decrypt(dic_p[P_PPort]);
            if (dic_p.ContainsKey(P_PID))
                s.proxy_id = ModuleText.decrypt(dic_p[P_PID]);
            if (dic_p.ContainsKey(P_PPass))
                s.proxy_password = ModuleText.decrypt(dic_p[P_PPass]);
            if (dic_p.ContainsKey(P_Param1))
                s.API_form_password = ModuleText.decrypt(dic_p[P_Param1]);

            s.Save();
        }

        private void link_minna_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The URL comes from CommonInfo.get_server_url using the current settings, not from
            // the server URL box.
            System.Diagnostics.Process.Start(CommonInfo.get_server_url(_settings));
        }

        private void buttonURLみんなの自動翻訳_Click(object sender, System.EventArgs e)
        {
            TextBoxServerURL.Text = ModuleConstants.URL_MINNNANO_MT;
            // Index 0 is the first of the two protocol items loaded from resources.
            ComboBoxProtocol.SelectedIndex = 0;
        }

        // 保存するまでの間ロックする。
        private void lock_保存中()
        {
            ButtonSave.Enabled = false;
            PanelSettings.Enabled = false;
            // Disabling PanelSettings blocks edits while the worker runs. The wait image is the
            // only progress cue.
            pictureBoxWait.Image = (System.Drawing.Image)global::RentaZo.TexTraMT.Properties.Resources.please_wait;
        }

        // ロックを解除する。処理が成功の場合は保存して、失敗の場合は戻す。
        private void unlock_保存後(bool result)
        {
            // Saving here persists the new values after a successful check. On failure the
            // settings were already reloaded, so nothing is saved.
            if (result)
                _settings.Save();
            // もしFormが破棄されていたら終了
            if (this.IsDisposed)
                return;
            ButtonSave.Enabled = true;
            PanelSettings.Enabled = true;
            pictureBoxWait.Image = null;
            if (result)
            {
                // Refreshing the snapshot makes changed_settings false, so the Close below does
                // not prompt again.
                keep_proxy_parameters();
                Interaction.MsgBox(ModuleUtils.get_message(309), MsgBoxStyle.Information, ModuleUtils.get_message(2300));
                is_saved = true;
                Close();
            }
        }

        private void buttonプロキシ手動設定_Click(object sender, System.EventArgs e)
        {
            // Tag is null at first, so the first click expands. The Tag then alternates between
            // "1" (expanded) and "0" (collapsed).
            bool isOpen = (string)buttonプロキシ手動設定.Tag != "1";
            // The height is the caption height plus the panel's top offset plus 25 pixels, plus
            // the bottom of either the proxy password box or the toggle button.
            this.Height = global::System.Windows.Forms.SystemInformation.CaptionHeight + PanelSettings.Top + 25 + (isOpen ? TextBoxProxyPassword.Bottom : buttonプロキシ手動設定.Bottom);
            buttonプロキシ手動設定.Tag = (isOpen ? "1" : "0");
        }

        /// <summary>
        /// linkLabel1's Click also runs this handler.
        /// </summary>
        private void ButtonPassword_Click(object sender, global::System.EventArgs e)
        {
            var f = new FormAPISettings_Password(false, _settings);
            f.ShowDialog();
        }

        private string enc(string str)
        {
            // Values are trimmed before encryption, so stored values never carry surrounding
            // spaces.
            return ModuleText.encrypt(ModuleText.trim(str));
        }
        private string dec(string str)
        {
            // Blank input returns "" without decrypting, so unset settings load as empty boxes.
            if (string.IsNullOrWhiteSpace(str))
            {
                return "";
            }
            return ModuleText.trim(ModuleText.decrypt(str));
        }

        private void radioButtonProxyYes_CheckedChanged(object sender, global::System.EventArgs e)
        {
            // Keeps the proxy boxes editable only while Yes is checked. The boxes keep their text
            // when disabled.
            panelProxySettings.Enabled = radioButtonProxyYes.Checked;
        }
    }
}
