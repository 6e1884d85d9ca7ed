/*
 * Opens the plug-in's help in one of two ways: an online page built from the server URL, or a
 * local HTML page chosen by application language. The local route loads a key-to-URL map from a
 * tab-separated file once per process. It then writes a copy of the language's main.html with
 * every "TexTra.html" replaced by the mapped page's file name, and opens that copy. create_file
 * copies an embedded manual resource to disk in fixed-size chunks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace RentaZo.TexTraMT
{
    public static class ModuleHelp
    {
        /// <summary>
        /// ready_url_table fills both tables together on first use, and they stay for the rest of
        /// the process. A null _table_url means the map is not loaded yet.
        /// </summary>
        private static Dictionary<string, string> _table_url;
        private static Dictionary<string, string[]> _table_help_info;

        /// <summary>
        /// ヘルプを開く
        /// </summary>
        internal static void open_help(CommonInfo.Settings settings)
        {
            // The path is appended directly to the server URL; no separator is added.
            string uri = CommonInfo.get_server_url(settings) + "content/tool/textramemoq/";
            ModuleUtils.start_process(uri);
        }

        /// <summary>
        /// ファイルを吐き出すための処理。
        /// </summary>
        /// <param name="file_name"></param>
        /// <param name="path_export"></param>
        private static void create_file(string file_name, string path_export)
        {
            var assembly = Assembly.GetExecutingAssembly();
            // A resource name is NAME_SPACE, then ".TexTra.manual.", then the file name, so
            // NAME_SPACE must match the assembly's resource prefix.
            var prefix_resource_path = ModuleConstants.NAME_SPACE + ".TexTra.manual.";

            // path_export is concatenated directly, so it must end with a directory separator.
            // FileMode.Create overwrites an existing file.
            using (FileStream fileToSave = new FileStream(path_export + file_name, FileMode.Create, FileAccess.Write))
            {
                using (Stream fileToLoad = assembly.GetManifestResourceStream(prefix_resource_path + file_name))
                {
                    byte[] buffer = new byte[1024];
                    while (true)
                    {
                        // Read returns 0 only at the end of the stream, which ends the 1024-byte
                        // copy loop.
                        int count = fileToLoad.Read(buffer, 0, buffer.Length);
                        if (count == 0)
                        {
                            break;
                        }
                        fileToSave.Write(buffer, 0, count);
                    }
                }
            }
        }

        /// <summary>
        /// ブラウザでヘルプを開く
        /// </summary>
        /// <param name="key">詳細ヘルプボタンを押したときのキー</param>
        /// <param name="path_dir_help">ヘルプが入っているフォルダまでのパス</param>
        /// <param name="path_help_map">ヘルプの位置情報を含むファイルのパス</param>
        /// <param name="langCode">アプリの言語</param>
        internal static void open_help_on_browser(string key, string path_dir_help, string path_help_map, string langCode)
        {

            //アプリの言語に応じて、ヘルプのフォルダを指定する
            ModuleConstants.Language lang_app = CommonInfo.get_app_language(langCode);
            // Folder names come from get_lang_cd, e.g. ja gives "ja\main.html" and cn gives
            // "zh-CN\main.html". path_dir_help must end with a separator.
            string lang_folder_name = ModuleConstants.get_lang_cd(lang_app);//フォルダ名は言語の短縮名になっている
            string file_name = "main.html";
            string path_file_in = path_dir_help + lang_folder_name + @"\" + file_name;

            //表示するページに応じて、ヘルプのURLを取得。取得できない場合はnull
            string url_tgt = get_url(key, path_help_map);
            //一度該当のページを表示するHTMLを、親ヘルプページと同じ場所に吐く
            string file_name_out = "TexTra2.html";//出力用のファイル名変更

            // Replace changes every "main.html" in the whole path, not only the file name.
            string path_file_out = path_file_in.Replace("main.html", file_name_out);
            string text = null;
            using (StreamReader sr = new StreamReader(path_file_in))
            {
                text = sr.ReadToEnd();
                //表示させるファイル名を変更する
                if (!string.IsNullOrWhiteSpace(url_tgt))
                {
                    // E.g. a mapped URL ending in "/page.html" makes the copy reference page.html.
                    // Without a mapping the copy matches main.html.
                    text = text.Replace("TexTra.html", Path.GetFileName(url_tgt));
                }
            }
            using (StreamWriter sw = new StreamWriter(path_file_out))
            {
                sw.Write(text);
            }

            //対象ページを読み込むHTMLを開く
            ModuleUtils.start_process(path_file_out);
        }

        /// <summary>
        /// URLテーブルから、keyに対応するURLを返す
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private static string get_url(string key, string path_help_map)
        {
            // A blank key returns null without loading the map.
            if (string.IsNullOrWhiteSpace(key)) return null;
            ready_url_table(path_help_map);
            if (!_table_url.ContainsKey(key)) return null;
            return _table_url[key];
        }

        /// <summary>
        /// URLテーブルとヘルプ情報テーブルを用意する
        /// </summary>
        private static void ready_url_table(string path_help_map)
        {
            // Loads at most once: the first path_help_map passed fixes the tables. A missing file
            // leaves them empty for the rest of the process, with no retry.
            if (_table_url != null) return;
            _table_url = new Dictionary<string, string>();
            _table_help_info = new Dictionary<string, string[]>();

            if (!File.Exists(path_help_map)) return;
            var lines = ModuleText.get_tsv(path_help_map, false, null);
            //keyの行、URLの行に対応した情報をテーブルに更新する。
            //列が足りない行は飛ばす
            foreach (var row in lines)
            {
                try
                {
                    // Column 0 is the key and column 1 the URL, and a repeated key keeps its last
                    // row. A short row throws at row[1] before either table is touched, so neither
                    // table gets a partial entry.
                    _table_url[row[0]] = row[1];
                    _table_help_info[row[0]] = row;
                }
                catch { }
            }
        }
    }
}
