/*
 * Shared UI and utility helpers: list emptiness checks, message boxes for server responses and
 * exceptions, reuse of an already open form, choosing the screen under a point, and lookup of
 * numbered message texts. get_message turns a numeric code into a four-digit key and fills {0},
 * {1}, … placeholders. The string-argument overload tries LocalizationHelper first, and the
 * int-argument overload reads only the resource file. Most other methods here use get_message for
 * their message box text.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RentaZo.TexTraMT
{
    static class ModuleUtils
    {
        public static bool is_empty(IList list)
        {
            // Treats null the same as a list with no items.
            return list == null || list.Count == 0;
        }

        /// <summary>
        /// 失敗時のメッセージのみを指定して、サーバーからのエラーを表示する。
        /// </summary>
        internal static bool show_error_message_from_server(string mes_fail, ServerAccessor.APIResponseBean response)
        {
            // Passes null for the success text, so only failures produce a message box, and the
            // outcome is judged from the response itself.
            return show_error_message_from_server(null, mes_fail, response, null, null);
        }

        /// <summary>
        /// IS_OK が null のときは response の is_error から判定される。
        /// </summary>
        internal static bool show_error_message_from_server(string mes_ok, string mes_fail, ServerAccessor.APIResponseBean response, bool? is_ok = null, List<string> list_ignore_err_code = null)
        {
            // もし文字列なしのときが来たら、その時は空文字に直す。
            {
                bool empty(string s) => string.IsNullOrWhiteSpace(s);

                void initialize(ref string s)
                {
                    if (empty(s)) s = "";
                }

                // Whitespace-only texts become empty, so the later blank checks skip the message
                // box instead of showing an empty one.
                initialize(ref mes_ok);
                initialize(ref mes_fail);
            }

            string error_message = response.error_message;
            if (string.IsNullOrWhiteSpace(error_message)) error_message = "";
            // Without is_ok, a nonblank code other than "0" that is not in list_ignore_err_code
            // marks failure. Its text is code_message, or error_message for code "100", with
            // message 1001 when that is empty. In every other case, ignored codes included, the
            // result is the inverse of response.is_error. Example: code "5" with ignore list ["5"]
            // and is_error false returns true.
            if (is_ok == null)
            {
                if (!string.IsNullOrWhiteSpace(response.code) && response.code != "0")
                {
                    if (ModuleUtils.is_empty(list_ignore_err_code) || !list_ignore_err_code.Contains(response.code))
                    {
                        error_message = response.code_message;
                        if (response.code == "100") error_message = response.error_message;
                        if (string.IsNullOrEmpty(error_message)) error_message = ModuleUtils.get_message(1001); // 不明なエラーです。
                        is_ok = false;
                    }
                }
                if (is_ok == null) is_ok = !response.is_error;
            }

            // An is_ok passed by the caller is used as is, and the detail shown is then
            // response.error_message.
            if (is_ok.Value)
            {
                if (!string.IsNullOrWhiteSpace(mes_ok)) _ = Interaction.MsgBox(mes_ok, MsgBoxStyle.Information);
                return true;  // 正常パス。バリューが0のまま帰されることも起こりうるが、0は正常値なのでエラーにはしない。
            }
            else
            {
                // The failure text joins mes_fail, message 1002 and the server detail, and is
                // shown only when mes_fail is not blank; the return value is false either way.
                if (!string.IsNullOrWhiteSpace(mes_fail)) _ = Interaction.MsgBox(mes_fail + "\r\n\r\n" + ModuleUtils.get_message(1002) + "\r\n" + error_message, MsgBoxStyle.Critical);
                return false;
            }
        }

        internal static void show_error_message_exception(Exception ex, string msg_caption = null)
        {
            string buf = "";
            if (!string.IsNullOrWhiteSpace(msg_caption)) buf += msg_caption + "\r\n\r\n";
            // One critical box shows the optional caption, the exception message and its stack
            // trace; nothing is rethrown.
            buf += ex.Message + "\r\n\r\n" + ex.StackTrace;
            _ = Interaction.MsgBox(buf, MsgBoxStyle.Critical);
        }

        public static bool is_design_mode()
        {
            // True only when the current AppDomain's friendly name equals "DefaultDomain".
            return AppDomain.CurrentDomain.FriendlyName == "DefaultDomain";
        }

        public static System.Windows.Forms.Form open_form(Type type_form)
        {
            // Application.OpenForms is indexed by the form's Name property, so the form is found
            // only when its Name equals the type name. An open form is restored, shown, activated
            // and returned; when none is open, null is returned and no form is created.
            var frm = Application.OpenForms[type_form.Name];
            if (frm != null)
            {
                frm.WindowState = FormWindowState.Normal;
                frm.Visible = true;
                frm.Activate();
                return frm;
            }
            return null;
        }

        public static Screen get_target_screen(Point base_pos)
        {
            Screen screen_core = null;
            // The first screen in Screen.AllScreens whose bounds contain the point is used; when
            // none does, the first entry of AllScreens is returned.
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.Bounds.Contains(base_pos))
                {
                    screen_core = screen;
                    break;
                }
            }

            // もし該当する screen が見つからなければ、メインに指示を出す。
            return screen_core == null ? Screen.AllScreens[0] : screen_core;
        }

        public static string get_Company()
        {
            // Requires an AssemblyCompanyAttribute on the executing assembly, because Company is
            // read from the cast result without a null check.
            var css = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCompanyAttribute));
            return css.Company;
        }

        /// <summary>
        /// コードに割り当てられたメッセージを返す。
        /// コード番号は mes_6001 などの番号で指定できる。
        /// メッセージは resources のメッセージが採られるほかメッセージ中で {0} があれば args(0) の番号のメッセージが埋め込まれる。
        /// </summary>
        public static string get_message(int code, params int[] args)
        {
            string t1;
            t1 = code.ToString();
            // Pads the code to four digits: 901 gives "0000901".Substring(3, 4) = "0901". Codes
            // are expected in 0..9999.
            t1 = ("0000" + t1).Substring(t1.Length, 4);
            string t2;
            // This overload reads only the resource file and never consults LocalizationHelper.
            t2 = RentaZo.TexTraMT.Properties.Resources.ResourceManager.GetString("mes_" + t1);
            if (string.IsNullOrWhiteSpace(t2))
                return "";
            else
            {
                int ind = 0;
                foreach (int arg in args)
                {
                    string t3;
                    t3 = arg.ToString();
                    t3 = ("0000" + t3).Substring(t3.Length, 4);
                    // Each int argument is itself a message code, and its resource text replaces
                    // the placeholder {index}. When that resource is absent, GetString returns
                    // null and string.Replace removes the placeholder.
                    t2 = t2.Replace("{" + ind + "}", RentaZo.TexTraMT.Properties.Resources.ResourceManager.GetString("mes_" + t3));
                    ind += 1;
                }
                return t2;
            }
        }

        /// <summary>
        /// メッセージは resources のメッセージが採られるほかメッセージ中で {0} があれば ARGS(0) の値が埋め込まれる。
        /// </summary>
        public static string get_message(int code, params string[] args)
        {
            string t1;
            t1 = code.ToString();
            t1 = ("0000" + t1).Substring(t1.Length, 4);

            // The lookup uses the bare four-digit key. An empty result, or one equal to
            // "MTPlugin.TexTraMT." plus the key, is treated as not found, and the "mes_" resource
            // is used instead.
            string locale_message = LocalizationHelper.Instance.GetResourceString(t1);
            // When the localized text is used, args are substituted into it as well.
            if (!string.IsNullOrEmpty(locale_message) && locale_message != $"MTPlugin.TexTraMT.{t1}")
            {
                for (int i = 0; i < args.Length; i++)
                {
                    locale_message = locale_message.Replace("{" + i + "}", args[i]);
                }
                return locale_message;
            }

            string t2;
            t2 = RentaZo.TexTraMT.Properties.Resources.ResourceManager.GetString("mes_" + t1);

            if (string.IsNullOrWhiteSpace(t2))
            {
                return "";
            }
            else
            {
                for (int i = 0; i < args.Length; i++)
                {
                    t2 = t2.Replace("{" + i + "}", args[i]);
                }
                return t2;
            }
        }

        public static string get_message(int code)
        {
            // A call such as get_message(901) binds to this overload rather than the int params
            // one, so single-code lookups go through the localized path.
            return get_message(code, new string[] { });
        }

        public static bool validateUrl(string url)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                // Only absolute http or https URIs pass; relative paths and file or ftp URIs
                // return false.
                return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
            }
            return false;
        }

        public static void start_process(string str_start)
        {
            try
            {
                Process.Start(str_start);
            }
            catch (Exception ex)
            {
                // The exception is rethrown after the message 1003 box, so callers still see the
                // failure.
                _ = Interaction.MsgBox(ModuleUtils.get_message(1003) + "\n\n" + ex.Message + "\n\n" + str_start, MsgBoxStyle.OkOnly);
                throw;
            }
        }
    }
}
