/*
 * Converts between row lists and tab-separated text, reads and writes TSV files, and provides
 * string helpers: trimming, Chinese simplified/traditional conversion through the Windows
 * LCMapString API, a character-alignment match rate, iterated SHA-256 hashing, and user-scoped
 * protection via DPAPIHelper. create_TSV and output_tsv produce plain tab/newline text, which
 * get_tsv_unescaped reads back, while get_tsv_escaped handles quoted fields that may span lines.
 * get_match_rate recurses over start positions and shares two static memo tables that live only
 * for one top-level call. File errors are reported with message boxes rather than thrown.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace RentaZo.TexTraMT
{
    static class ModuleText
    {
        //----------------------------------------------------------------------------------
        // Constants
        //----------------------------------------------------------------------------------
        private const int LOCALE_SYSTEM_DEFAULT = 2048;
        /// <summary>
        /// Mapping flags passed as dwMapFlags to LCMapString; convert_to_hankan picks one of the
        /// two per call.
        /// </summary>
        private const int LCMAP_SIMPLIFIED_CHINESE = 0x2000000;
        private const int LCMAP_TRADITIONAL_CHINESE = 0x4000000;

        /// <summary>
        /// Used only by convert_to_hankan; the mapped text is written into the lpDestStr buffer
        /// that the caller passes in.
        /// </summary>
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern void LCMapString(int Locale, int dwMapFlags, string lpSrcStr, int cchSrc, string lpDestStr, int cchDest);

        //----------------------------------------------------------------------------------
        // Variables
        //----------------------------------------------------------------------------------
        private static Dictionary<Point, double> _table_match_rate = new Dictionary<Point, double>();
        /// <summary>
        /// Memo tables for get_match_rate, keyed by the pair of start indexes (text1, text2) of a
        /// recursive call: one holds the rate, the other the matched index pairs. The key does not
        /// include the texts, so entries mean something only inside one top-level call, and the
        /// depth-0 call clears both before returning.
        /// </summary>
        private static Dictionary<Point, List<Point>> _table_match_list = new Dictionary<Point, List<Point>>();

        //----------------------------------------------------------------------------------
        // Functions
        //----------------------------------------------------------------------------------
        public static string create_TSV(List<string[]> list_datas, bool remove_tab = false)
        {
            // Copies each array into a list so the list-based overload does all the formatting.
            var list_txt = new List<List<string>>();
            foreach (var strings in list_datas)
            {
                list_txt.Add(new List<string>(strings));
            }
            return create_TSV(list_txt, remove_tab);
        }

        /// <summary>
        /// Joins each record's fields with tabs and the records with "\n", and ends with a trailing
        /// "\n". No quoting is applied, so the result matches what get_tsv_unescaped reads.
        /// Example: [["a","b"],["c"]] gives "a\tb\nc\n". An empty outer list gives "", and a record
        /// with no fields still produces an empty line.
        /// </summary>
        public static string create_TSV(List<List<string>> list_datas, bool remove_tab = false)
        {
            var list_txt = new List<string>();
            foreach (var list_data in list_datas)
            {
                // 各アイテムをすべてタブで連結して１レコード分の文字列を作成する。
                var list_r = new List<string>();
                foreach (var _data in list_data)
                {
                    string data = _data;
                    // With remove_tab, tab characters inside a field are deleted so they cannot be
                    // read back as column separators; output_tsv relies on this.
                    if (remove_tab) data = Strings.Replace(data, "\t", "", 1, -1, CompareMethod.Binary);
                    list_r.Add(data);
                }

                // リストに追加する。
                list_txt.Add(string.Join("\t", list_r.ToArray()));
            }

            if (ModuleUtils.is_empty(list_txt))
            {
                return "";
            }

            else
            {
                return string.Join("\n", list_txt.ToArray()) + "\n";
            }
        }

        /// <summary>
        /// エラー時は空リストで null を返さない
        /// </summary>
        public static List<string[]> get_tsv(string file_path, bool escape = false, Encoding encode = null)
        {
            try
            {
                // Defaults to UTF-8, and File.ReadAllText still honours a byte-order mark if one
                // is present.
                if (encode == null) encode = Encoding.UTF8;
                var str_tsv = File.ReadAllText(file_path, encode);
                // escape selects the quote-aware, multi-line parser; otherwise each line is split
                // on its tabs as it stands.
                return escape ? get_tsv_escaped(str_tsv) : get_tsv_unescaped(str_tsv);
            }
            catch (Exception ex)
            {
                // Failures are not rethrown: the user sees message 901 plus the exception text,
                // and the caller gets an empty list that looks the same as an empty file.
                _ = Interaction.MsgBox(ModuleUtils.get_message(901) + "\r\n" + ex.Message, MsgBoxStyle.OkOnly);
                return new List<string[]>();
            }
        }

        /// <summary>
        /// Parses TSV in which fields are wrapped in double quotes and separated by
        /// quote-tab-quote, so a field may hold line breaks and tabs. Physical lines are buffered
        /// in tmp_str until a record is complete, then the record is split on its separators.
        /// </summary>
        public static List<string[]> get_tsv_escaped(string str_tsv)
        {
            var list_tsv = new List<string[]>();

            // エスケープされた文字列は複数行に渡ることがあるので、改めて行を再構成する。
            var tmp_str = new StringBuilder();
            // Splits on "\n" only; a trailing "\r" is removed from each line before the quote
            // counts below.
            foreach (string _line in str_tsv.Split("\n"[0]))
            {
                string line = Regex.Replace(_line, "\\r$", "");
                // The line is buffered before the blank test, so a blank line adds nothing to the
                // buffer and does not close an open record.
                tmp_str.Append(line);

                // 空行はスキップ
                if (string.IsNullOrWhiteSpace(line)) continue;

                // ダブルクォーテーションが奇数個なら次の行に跨っているはず
                int cnt_quote_head, cnt_quote_tail;
                {
                    string is_matched(Match match) => match.Success ? match.Value : "";

                    // Example: a line of quote, a, quote has head 1 and tail 1 and completes at
                    // once. A line of quote, x has tail 0, so it is held with "\r\n", and a next
                    // line of y, quote (tail 1) completes the record quote, x, CRLF, y, quote.
                    cnt_quote_head = is_matched(Regex.Match(tmp_str.ToString(), "^\"+")).Length;
                    cnt_quote_tail = is_matched(Regex.Match(line, "\"+$")).Length;
                }
                // The record held so far is complete only when the leading run of quotes of its
                // first line and the trailing run of quotes of this line both have odd length.
                // Otherwise "\r\n" is held after the line and the next line continues the record.
                if (cnt_quote_head % 2 == 0 || cnt_quote_tail % 2 == 0)
                {
                    tmp_str.Append("\r\n");
                }

                // 行頭と行尾のダブルクォーテーションを消す。
                // エスケープされたタブを行間のタブ区切り文字と区別し分けるため、いったんタブ区切り文字にする。
                // それからリストに入れる。
                else
                {
                    // 行を成形する。
                    string record = tmp_str.ToString();
                    // The buffer is cleared before parsing so the next physical line starts a new
                    // record.
                    tmp_str.Clear();

                    var items = new List<string>();
                    // Only the record's very first and very last quote are removed here; the
                    // quotes around inner separators stay and are matched by the split pattern.
                    string tmp_line = Regex.Replace(record, "^\"", "");
                    tmp_line = Regex.Replace(tmp_line, "\"$", "");
                    // Because the pattern has a capture group, Regex.Split keeps each separator
                    // run in the result, between the field texts. Example: after trimming, a"\t"b
                    // splits into a, "\t", b, and the loop below yields the fields a and b.
                    var buff = new List<string>(Regex.Split(tmp_line, "(\"+\\t\"+)"));
                    var decoded_buff = new StringBuilder();
                    foreach (var item in buff)
                    {
                        // A piece counts as a separator when a quote-tab-quote remains after
                        // doubled quotes are deleted; it flushes the field gathered so far. Other
                        // pieces are appended to the current field unchanged, so doubled quotes
                        // inside a field stay as they are.
                        if (Regex.Match(Regex.Replace(item, "\"\"", ""), "\"\\t\"").Success)
                        {
                            items.Add(decoded_buff.ToString());
                            decoded_buff.Clear();
                        }
                        else
                        {
                            decoded_buff.Append(item);
                        }
                    }
                    // The text after the last separator is added only when it is non-empty.
                    if (decoded_buff.Length > 0)
                    {
                        items.Add(decoded_buff.ToString());
                    }

                    // リストに追加する
                    if (!ModuleUtils.is_empty(items)) list_tsv.Add(items.ToArray());
                }
            }
            return list_tsv;
        }

        /// <summary>
        /// Reads plain TSV: splits on "\n", drops a trailing "\r", skips blank or whitespace-only
        /// lines and splits each remaining line on every tab, with no quote handling. Empty fields
        /// are kept, so a\t\tb gives three fields, and whitespace-only input returns an empty list.
        /// </summary>
        public static List<string[]> get_tsv_unescaped(string str_tsv)
        {
            var list_tsv = new List<string[]>();
            if (string.IsNullOrWhiteSpace(str_tsv)) return list_tsv;
            var list_lines = str_tsv.Split("\n"[0]);
            foreach (var _line in list_lines)
            {
                var line = Regex.Replace(_line, "\\r$", "");
                if (!string.IsNullOrWhiteSpace(line)) list_tsv.Add(Regex.Split(line, "\\t"));
            }
            return list_tsv;
        }

        /// <summary>
        /// Overwrites the file (append is false) with UTF-8 text built by create_TSV, with tabs
        /// removed from fields so each field stays in its column. Returns false after showing
        /// message 902 when opening or writing fails.
        /// </summary>
        public static bool output_tsv(string path_save, List<List<string>> list_datas)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(path_save, false, Encoding.UTF8))
                {
                    sw.Write(create_TSV(list_datas, remove_tab: true));
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                _ = Interaction.MsgBox(ModuleUtils.get_message(902) + "\r\n\r\n" + ex.Message, MsgBoxStyle.OkOnly);
                return false;
            }
            return true;
        }

        public static string trim(string str)
        {
            // Null and empty input both return an empty string, so callers never receive null.
            if (string.IsNullOrEmpty(str)) return "";
            var ret = Regex.Replace(str, "^\\s+", "");   // 前後の空白を除去する。
            ret = Regex.Replace(ret, "\\s+$", "");
            return ret;
        }

        public static string convert_to_hantai(string str)
        {
            return convert_to_hankan(str, true);
        }

        public static string convert_to_kantai(string str)
        {
            return convert_to_hankan(str, false);
        }

        public static string convert_to_hankan(string str, bool to_hantai)
        {
            // The output buffer has the input's length and starts as spaces, so the result always
            // has the input's length. to_hantai true selects the traditional flag and false the
            // simplified one.
            var str_out = new string(' ', str.Length);
            int cnv = to_hantai ? LCMAP_TRADITIONAL_CHINESE : LCMAP_SIMPLIFIED_CHINESE;
            LCMapString(LOCALE_SYSTEM_DEFAULT, cnv, str, str.Length, str_out, str_out.Length);
            return str_out;
        }

        /// <summary>
        /// Scores how well two strings align: matched character pairs divided by the longer length.
        /// It fills list_match with (index in text1, index in text2) pairs in increasing order.
        /// From the current positions it finds the next text1 character that occurs later in text2
        /// and the next text2 character that occurs later in text1. If both give the same text1
        /// index the pair is taken greedily; otherwise it recurses past each candidate and keeps
        /// the better branch. Identical strings, including two empty ones, return 1.0 with every
        /// index paired, and an empty string against a non-empty one returns 0.
        /// </summary>
        public static double get_match_rate(string text1, string text2, ref List<Point> list_match, int ind_start1 = 0, int ind_start2 = 0, int depth = 0)
        {
            list_match = new List<Point>();
            if (text1 == text2)
            {
                for (int k = 0, loopTo = text1.Length - 1; k <= loopTo; k++)
                    list_match.Add(new Point(k, k));
                return 1.0d;
            }

            var col1 = text1.Length;
            var col2 = text2.Length;

            // 再帰ツリーの検索済み領域については再検索しない
            Point table_id = new Point(ind_start1, ind_start2);
            // The parent stores each branch result under that branch's start pair, so a later
            // branch that reaches the same start pair reuses the stored rate and list instead of
            // recursing again.
            if (_table_match_rate.ContainsKey(table_id))
            {
                list_match = _table_match_list[table_id];
                return _table_match_rate[table_id];
            }
            int i_init = ind_start1;
            int j_init = ind_start2;

            int i = i_init;
            int j = j_init;
            Dictionary<Point, double> dicTableMatchRate = _table_match_rate;
            Dictionary<Point, List<Point>> dicTableMatchList = _table_match_list;
            while (i < col1 & j < col2)
            {
                // text2 の中で次に一致する文字位置を検索する。
                int i_into1 = i;
                int j_into2 = -1;
                string matched_txt1 = null;
                // Scans text1 from i for the first character that also appears in text2 at or
                // after j, and ends with j_into2 == -1 when none does.
                while (i_into1 < col1 && j_into2 == -1)
                {
                    matched_txt1 = text1[i_into1].ToString();
                    j_into2 = text2.IndexOf(matched_txt1, j);  // 検索かかる範囲は検索済みに影響ナシ
                    if (j_into2 == -1)
                        i_into1 += 1;
                }

                // text1 の中で次に一致する文字位置を検索する。
                int j_into2_2 = j;
                int i_into1_2 = -1;
                string matched_txt2 = null;
                while (j_into2_2 < col2 && i_into1_2 == -1)
                {
                    matched_txt2 = text2[j_into2_2].ToString();
                    i_into1_2 = text1.IndexOf(matched_txt2, i);  // 検索かかる範囲は検索済みに影響ナシ
                    if (i_into1_2 == -1)
                        j_into2_2 += 1;
                }

                // text1、text2 双方の中に一致文字が無くなったら、強制終了する。
                if (j_into2 == -1 && i_into1_2 == -1)
                {
                    break;
                }

                // text1、text2 双方の一致文字が交差する位置でなければ分岐して、再帰処理を続ける。

                else if (i_into1 == i_into1_2)
                {
                    // Both searches agree on the same text1 character, so the pair is taken
                    // without branching and both cursors move past it.
                    list_match.Add(new Point(i_into1, j_into2));
                    i = i_into1 + 1;
                    j = j_into2 + 1;
                }
                else
                {
                    // Branch 1 continues after the pair found from text1, and branch 2 after the
                    // pair found from text2; each result is stored in the memo under its start
                    // pair.
                    var list_matched1 = default(List<Point>);
                    var match_rate1 = 0.0d;
                    {
                        var ind = new Point(i_into1 + 1, j_into2 + 1);
                        match_rate1 = get_match_rate(text1, text2, ref list_matched1, i_into1 + 1, j_into2 + 1, depth + 1);
                        dicTableMatchRate[ind] = match_rate1;
                        dicTableMatchList[ind] = list_matched1;
                    }
                    var list_matched2 = default(List<Point>);
                    var match_rate2 = 0.0d;
                    {
                        Point ind = new Point(i_into1_2 + 1, j_into2_2 + 1);
                        match_rate2 = get_match_rate(text1, text2, ref list_matched2, i_into1_2 + 1, j_into2_2 + 1, depth + 1);
                        dicTableMatchRate[ind] = match_rate2;
                        dicTableMatchList[ind] = list_matched2;
                    }
                    // Example: text1 "ab" and text2 "ba". From (0,0) the text1 search gives the
                    // pair (0,1) and the text2 search gives (1,0). Both branches start past the
                    // end of one string and return 0, so the tie keeps (0,1), and the top call
                    // returns 1 / 2 = 0.5.
                    bool is_m1_larger = match_rate1 >= match_rate2;
                    list_match.Add(is_m1_larger ? new Point(i_into1, j_into2) : new Point(i_into1_2, j_into2_2));

                    // ２分岐のうちスコアの大きいほうのみ処理を続ける。
                    // スコアが同じ時は、どっちにしても変わりなので、text1 側を採用することにする。
                    list_match.AddRange(is_m1_larger ? list_matched1 : list_matched2);
                    // The chosen sub-list already covers the rest of both strings, so the loop
                    // stops after a branch.
                    break;
                }
            }

            // 親まで戻ったら、記憶領域を開放する。
            if (depth == 0)
            {
                // Clearing at depth 0 keeps keys left from one pair of texts out of the next
                // top-level call.
                dicTableMatchRate.Clear();
                dicTableMatchList.Clear();
            }

            // Dividing by the longer length keeps the rate within 0..1, because at most the
            // shorter length can be paired. Sub-calls use the same divisor, so comparing branch
            // rates compares their match counts.
            return list_match.Count / (double)(col1 >= col2 ? col1 : col2);
        }

        /// <summary>
        /// Hashes the UTF-8 bytes with SHA-256 and writes each byte as uppercase hex without zero
        /// padding, so 0x0A becomes A. It then hashes that text again cnt more times, so the
        /// default of 10 applies 11 rounds and cnt 0 applies one.
        /// </summary>
        public static string get_hash(string str, int cnt = 10)
        {
            var enc = new SHA256CryptoServiceProvider();
            var buf = Encoding.UTF8.GetBytes(str);
            var hash_value = enc.ComputeHash(buf);
            enc.Clear();
            var data = new StringBuilder();
            foreach (var b in hash_value)
            {
                data.Append(b.ToString("X"));
            }
            string ret = data.ToString();
            ret = cnt == 0 ? ret : get_hash(ret, cnt - 1);
            return ret;
        }

        public static bool try_hash(string str, string hash)
        {
            // Recomputes with the default round count, so the stored hash must come from
            // get_hash(str) with cnt 10 for the two to compare equal.
            var value = get_hash(str);
            return value == hash;
        }

        // Missing from the first commit (no part holds them): the protection of the stored API and proxy settings that
        // the other version of the API settings screen (FormAPISetting.cs) reads and writes, written from its calls:
        // the user's data protection (138's DPAPIHelper).
        public static string encrypt(string str)
        {
            // Delegates to DPAPIHelper with the User store option, and decrypt passes the same
            // option.
            return RentaZo.Addins.Common.Utils.DPAPIHelper.Encrypt(str, RentaZo.Addins.Common.Utils.DPAPIHelper.Store.User);
        }

        public static string decrypt(string str)
        {
            return RentaZo.Addins.Common.Utils.DPAPIHelper.Decrypt(str, RentaZo.Addins.Common.Utils.DPAPIHelper.Store.User);
        }
    }
}
