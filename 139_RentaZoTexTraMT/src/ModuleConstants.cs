/*
 * Holds the plug-in's language model and shared constants: a Language enum, lookup tables between
 * it and external code strings, and helpers that turn a Language into codes, localized names,
 * short initials and direction labels. get_lang_cd and get_language_from_cd convert both ways and
 * agree on the hyphenated form. get_lang_from_RentaZo_cd reads table_lang3, which the static
 * constructor fills before any member of the class is used. Fixed arrays steer behaviour
 * elsewhere: LANGUAGE_FOR_ORG pins entries at the top of combos, LANGUAGE_NOT_LIKE_EN drives word
 * spacing, and the private supported lists gate is_supported_language_direction. All state is
 * static and shared across the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TexTraMT
{
    public static class ModuleConstants
    {
        internal static string APPLICATION_NAME = "TexTra RentaZo";
        internal static string URL_MINNNANO_MT = "mt-auto-minhon-mlt.ucri.jgn-x.jp";
        /// <summary>
        /// Strips every ".modules" from the namespace of TexTraPluginDirector. create_file in
        /// ModuleHelp prefixes manifest resource names with this value, so it must match the
        /// assembly's resource root.
        /// </summary>
        internal static string NAME_SPACE = typeof(TexTraPluginDirector).Namespace.Replace(".modules", "");


        /// <summary>
        /// Line-break forms treated as return characters, including the vertical tab (U+000B).
        /// "\r\n" is its own entry alongside the single "\r" and "\n".
        /// </summary>
        internal static List<string> LIST_RETURN_CHAR = new[] { "\r", "\n", "\r\n", "\x0B" }.ToList();

        /*
         * 内部処理からの言語の扱い
         */

        public enum Language
        {
            /// <summary>
            /// none (-1) marks an unknown or unset language. get_lang_cd returns an empty string
            /// for it, and the lookups below return it when nothing matches.
            /// </summary>
            none = -1,
            ja = 0,
            en = 1,
            /// <summary>
            /// Values from cn onward follow en implicitly (cn = 2, tw = 3 and so on), so inserting
            /// a member here renumbers every later one. get_lang_cd writes cn and tw as zh-CN and
            /// zh-TW.
            /// </summary>
            cn,
            tw,
            ko,
            de,
            fr,
            id,
            tl,
            es,
            vi,
            my,
            th,
            pt,
            /// <summary>
            /// get_lang_cd turns the underscore into a hyphen ("pt-br"), and get_language_from_cd
            /// maps "pt-BR" or "pt-br" back to this value.
            /// </summary>
            pt_br,
            ar,
            it,
            ru,
            km,
            mn,
            ne
        }

        /// <summary>
        /// Filled once in the static constructor. Dictionary.Add throws on a repeated key, so each
        /// rentaZo code may appear only once, though several codes may map to the same language.
        /// </summary>
        public static Dictionary<string, Language> table_lang3 = new Dictionary<string, Language>();

        public static List<Language> list_lang_org_not_supported = new List<Language>() { Language.th };

        /// <summary>
        /// set_lang_list_for_combo pins these at the top of language combos in enum order ja, en,
        /// cn, tw. They are the same members as LANGUAGE_MAIN.
        /// </summary>
        internal static Language[] LANGUAGE_FOR_ORG = { Language.ja, Language.en, Language.cn, Language.tw };

        /// <summary>
        /// The languages always offered: the language settings screen keeps them on and its reset offers only them (the
        /// ones listed first in the combo boxes).
        /// </summary>
        internal static Language[] LANGUAGE_MAIN = { Language.ja, Language.en, Language.cn, Language.tw };

        /// <summary>
        /// need_space_like_english returns false only for these four, so get_delimiter_by_language
        /// joins them with no space. Every other value, none included, gets a single space.
        /// </summary>
        public static Language[] LANGUAGE_NOT_LIKE_EN = { Language.ja, Language.tw, Language.cn, Language.ko };

        /// <summary>
        /// 実際にサポートされている言語方向のリスト
        /// </summary>
        private static List<Language> _list_supported_language_main = new[] { Language.ja, Language.en }.ToList();

        /// <summary>
        /// Holds every enum value, none included. Because is_supported_language_direction checks
        /// none first, this list only rejects integers cast to Language that lie outside the enum.
        /// </summary>
        private static List<Language> _list_supported_language_sub = Enum.GetValues(typeof(Language)).OfType<Language>().ToList();


        /*
         * ユーティリティ機能の汎用翻訳を利用する際に使用するテーブル
         */
        public static Dictionary<string, string> table_dic_汎用 = new Dictionary<string, string>()
        {
            {"ja-en","ld.ja-en"},
            {"en-ja","ld.en-ja"},
            { "ja-zh-CN","er.ja-zh-CN"},
            { "zh-CN-ja","er.zh-CN-ja"},
            { "ja-ko","kj.ja-ko"},
            { "ko-ja","kj.ko-ja"},
        };

        /// <summary>
        /// 大量の文を処理しないといけないケース(TM登録など)で使用する定数
        /// </summary>
        internal static string str_long = "nIZ8CqhO0h!lw+=X!Jqe!H$q4.xnc$N/pz-3zew8g5-SE_wYuVrGoGqA2jieS&cUdyp0ftop%IyFGXJbKAA_Z8v#2dPl0.VuSv_Y/aRy#j$-T#zNUCCghwZ$AurFUtzTo%XyXa@Ls*99j=!9LqadPgEy7eZx@6oB5g%M9_dVXY8KNrkt1hlo7Hw&Nx@IY-tvul2ort=/G2mxPVj&ItUpS$93dnuubZZ/66bZwNR%!n@NZ@SmPfJ%gYbFa=.7o&ND$LTEE.!%oC0J.DEuYvvEi*DYXX.xniBF@7hN/drnY3lgXMrGHKPYmwA@gaY!uCsbPVYQu=5J@w8dl0abUvc6rA3rFRiXrvr*EdsuRaLwzlKR?R+V#Q$+!rP6iQmFp_uI!!1ESSDR?=L+Lo6$jEeH$QH0krB+EhS*fJVqqQ_i2J9BW7b=VGzZ7$%cNFtHX&Zc2MTjm4z!-mr7L70d0T-Ice=$yaH?A%ycV3w#zB&hFcrSkB3bJvgj7G8Vgew2ZwTD/hJ1DK6bT@aNekXkfg=X*QwcG4=Oe+g3*/2XxAn30pe63Y_K0G.KYztu4Teblg7+IR7BkP34bAIWNInpMAI/KWS0EXT3jwfRv8tv?KJ*mEn_PNBWTyUeNxRTml2Lsyx6r8ChD1v!K#9jB2SNoU47GKa$FjLeq+3BoCtynoswu6M=soQ--UZPocG&&n&NOkGMQsrN8/xY6.ZHJp-+A6F+WIy-s+Klo9cLoAnn@yo.&gVw-%o/+/.LGULOpN!gbA3yBcI1c&+?G3N-!HuO!+Tgdu$?!L=yddOSKY.0.Rjk2R4bQVCG*3g?xnbW7rUE=2lu2+z-ynBSwr#vmMMZ2%GFMdKN&ZCiD9F&2il+xjik-=rEKXtrPe!fVytY89#XLE4+kdmhbq+#ERsp6+2K9fwdJSTZ?VSxTv&n2Qb1jVrZSvj#UgoYUVB3W.bOs=KNVzV6.P31cfVe_cHx63P95uCEOL+TvOPRBGsXf#?Cc&/C7EpVnwT5jLm9!V3@dMrU2Ssonvpx_Wb@DWx_mnLspFib4KaoTr!ne3hCsgtWmzR7WaTh0s$wp*D=$NCaI$8R%u+K3V&?/v#R_EL6i0NmrY&p9Mas6Hdd!2UY4xTlNM1vp+b2.f3sijWl.1$-Ig2imx-$rY4%n#ULTgTwxsHbRVX=%%LYf!hZh-ne@yrM$@oW2qejp/pva.%$b37pkg&B$8_eJIb.ZXjhhASMcpA+pMGJ4IyuaUd__pmcdj.idSY*=nPXf0viN*OF=&iMH52P&DhXXkI%OZ?wK+0Fj7+f=4ik%tr*CD!g9LNy&E5Vba0$$K==q2NKFmygBORBn/av?ltI_ZISBZIbPEo7W.%TOZrmSQno.npnxj6JP9aA3VX9qH!Xu=&J%g--0ZwbGiV$0ft5CSo.%HWquC0#xs_OcU#5=$Q8N%G14+pT$mAugFIRt5=6EO2o1XelVpeaN0GpjF&4RDcuvebo?og4J/tPnk%ZF+YEWTIL@YdDez&uOSbsj4TACv6n16i+3V3A8hr%AH#8Z+GX/uEiGs93y%Umy1/EC+mRfoBz!U-rBLbbig*./oYOoCF2IF_TKk_L7SLlIfZ.p5D*#9M@!0TeTyp&fCy#w%daVq1yEkSOE599CqFbr3ULU!T@KMCbH9puayCFdccGu_mEL/acwCASBZ%jOUagQscKs*El*MSBvUiR9Pb5rHpl2B8OFfC-Wk+/R/N6__=LXvuy2ocZCbFvsLXOcB/h-YmUSUCvG1BfhC!BWn&oDXiYKBzI7tzG$1Tw-$@%_zU3BmV5eU.kt3KDw*?Sxo4@q7yu-&$!IyUE-S1Cv&7h9mb+Zd%.FNtELCGHvjILNl1xHJnSeSfyUa+GJk%fcR=UiI%KhB=xe=b-Wx8pkgvxK9+CKTG9z&wl.maJyEn?+O3FY+CM@e#1CQL/aZ?SD-YJud8#GxcrRt-Bn!&=#KYV1GZu6wf32fm0XLInF?$dmZEqIP4Zc1PjgeQDPzsZ";

        /// <summary>
        /// Keys are rentaZo language codes and are matched case-sensitively. Both "fil" and "tgl" map
        /// to tl. No code maps to pt_br, so get_lang_from_RentaZo_cd never returns it.
        /// </summary>
        static ModuleConstants()
        {
            //MemoQの言語コードとの対応表
            table_lang3.Add("jpn", Language.ja);
            table_lang3.Add("eng", Language.en);
            table_lang3.Add("zho-CN", Language.cn);
            table_lang3.Add("zho-TW", Language.tw);
            table_lang3.Add("kor", Language.ko);
            table_lang3.Add("ger", Language.de);
            table_lang3.Add("fre", Language.fr);
            table_lang3.Add("ind", Language.id);
            table_lang3.Add("fil", Language.tl);
            table_lang3.Add("tgl", Language.tl);
            table_lang3.Add("spa", Language.es);
            table_lang3.Add("vie", Language.vi);
            table_lang3.Add("mya", Language.my);
            table_lang3.Add("tha", Language.th);
            table_lang3.Add("por", Language.pt);
            table_lang3.Add("ita", Language.it);
            table_lang3.Add("rus", Language.ru);
            table_lang3.Add("ara", Language.ar);
            table_lang3.Add("khm", Language.km);
            table_lang3.Add("khk", Language.mn);
            table_lang3.Add("nep", Language.ne);
        }

        /// <summary>
        /// 言語から言語コードを返す
        /// </summary>
        /// <param name="lang"></param>
        /// <returns></returns>
        public static string get_lang_cd(Language lang)
        {
            if (lang == Language.none) return "";
            // cn and tw are special-cased because their enum names are not their codes. Every
            // other name is returned as spelled, e.g. en gives "en".
            if (lang == Language.cn) return "zh-CN";
            if (lang == Language.tw) return "zh-TW";
            // Enum.GetName returns null for a value outside the enum, and the Contains call would
            // then throw, so callers must pass a defined value.
            string lang_cd = Enum.GetName(typeof(Language), lang);
            // Only pt_br contains an underscore, giving "pt-br". get_language_from_cd accepts that
            // lowercase region as well.
            if (lang_cd.Contains("_"))
            {
                lang_cd = lang_cd.Replace("_", "-");
            }
            return lang_cd;
        }

        /// <summary>
        /// 言語コードから言語を返す。該当しない場合はnone
        /// </summary>
        /// <param name="lang_cd"></param>
        /// <returns></returns>
        public static Language get_language_from_cd(string lang_cd)
        {
            if (string.IsNullOrWhiteSpace(lang_cd)) return Language.none;
            // Lower-casing first makes every form case-insensitive. Trace: "zh-TW" becomes
            // "zh-tw", loses "zh-" to leave "tw", and parses to tw.
            string cd = lang_cd.ToLower();
            if (cd.IndexOf("zh-") == 0)
            {
                // Replace drops every "zh-", not only the leading one. For "zh-CN" what remains is
                // the single part "cn", which skips the two-part branch.
                cd = cd.Replace("zh-", "");
            }
            string[] parts = cd.Split('-');
            // A two-part code is rebuilt with an underscore: "pt-br" becomes "pt_BR", which the
            // case-insensitive parse matches to pt_br. "en-US" becomes "en_US", fails to parse and
            // yields none.
            if (parts.Length == 2)
            {
                cd = parts[0] + "_" + parts[1].ToUpper();
            }
            Language lang = Language.none;
            // Enum.TryParse also accepts numeric text, so "0" returns ja. The true argument makes
            // the name match ignore case.
            if (Enum.TryParse(cd, true, out lang)) return lang;
            return Language.none;
        }

        /// <summary>
        /// 言語の表示名を返す
        /// </summary>
        /// <param name="lang"></param>
        /// <returns></returns>
        public static string get_lang_name(Language lang)
        {
            // Each defined language maps to its own localized resource string. none and any
            // undefined value fall through to the default mes_0017.
            switch (lang)
            {
                case Language.ja: return Properties.Resources.mes_0005;
                case Language.en: return Properties.Resources.mes_0006;
                case Language.cn: return Properties.Resources.mes_0009;
                case Language.tw: return Properties.Resources.mes_0008;
                case Language.ko: return Properties.Resources.mes_0010;
                case Language.fr: return Properties.Resources.mes_0051;
                case Language.de: return Properties.Resources.mes_0052;
                case Language.id: return Properties.Resources.mes_0053;
                case Language.tl: return Properties.Resources.mes_0054;
                case Language.es: return Properties.Resources.mes_0055;
                case Language.vi: return Properties.Resources.mes_0056;
                case Language.my: return Properties.Resources.mes_0057;
                case Language.th: return Properties.Resources.mes_0058;
                case Language.pt: return Properties.Resources.mes_0059;
                case Language.pt_br: return Properties.Resources.mes_0060;
                case Language.ar: return Properties.Resources.mes_0061;
                case Language.it: return Properties.Resources.mes_0062;
                case Language.ru: return Properties.Resources.mes_0063;
                case Language.km: return Properties.Resources.mes_0064;
                case Language.mn: return Properties.Resources.mes_0065;
                case Language.ne: return Properties.Resources.mes_0066;
                default: return Properties.Resources.mes_0017;
            }
        }

        /// <summary>
        /// 言語の略称を返す
        /// </summary>
        /// <param name="lang"></param>
        /// <returns></returns>
        public static string get_language_initial(Language lang)
        {
            // Same shape as get_lang_name but returns the short-form resources.
            // get_language_direction builds its labels from these.
            switch (lang)
            {
                case Language.ja: return Properties.Resources.mes_0011;
                case Language.en: return Properties.Resources.mes_0012;
                case Language.cn: return Properties.Resources.mes_0015;
                case Language.tw: return Properties.Resources.mes_0014;
                case Language.ko: return Properties.Resources.mes_0016;
                case Language.fr: return Properties.Resources.mes_0071;
                case Language.de: return Properties.Resources.mes_0072;
                case Language.id: return Properties.Resources.mes_0073;
                case Language.tl: return Properties.Resources.mes_0074;
                case Language.es: return Properties.Resources.mes_0075;
                case Language.vi: return Properties.Resources.mes_0076;
                case Language.my: return Properties.Resources.mes_0077;
                case Language.th: return Properties.Resources.mes_0078;
                case Language.pt: return Properties.Resources.mes_0079;
                case Language.pt_br: return Properties.Resources.mes_0080;
                case Language.ar: return Properties.Resources.mes_0091;
                case Language.it: return Properties.Resources.mes_0092;
                case Language.ru: return Properties.Resources.mes_0093;
                case Language.km: return Properties.Resources.mes_0094;
                case Language.mn: return Properties.Resources.mes_0095;
                case Language.ne: return Properties.Resources.mes_0096;
                default: return Properties.Resources.mes_0017;
            }
        }

        /// <summary>
        /// 言語方向を表す文字列を返す
        /// </summary>
        /// <param name="lang1"></param>
        /// <param name="lang2"></param>
        /// <param name="connecter"></param>
        /// <returns></returns>
        public static string get_language_direction(Language lang1, Language lang2, string connecter = null)
        {
            // Both initials are looked up before the none checks. For none the default resource
            // comes back and is then overwritten with ★.
            string initial1 = get_language_initial(lang1);
            string initial2 = get_language_initial(lang2);
            // When both sides are none, the whole label is message 17 rather than "★ → ★".
            if (lang1 == Language.none && lang2 == Language.none) return ModuleUtils.get_message(17);
            if (lang1 == Language.none) initial1 = "★";
            if (lang2 == Language.none) initial2 = "★";
            // Only null selects the default " → "; an empty string joins the initials with nothing
            // between them. E.g. (ja, en) with no connector gives the ja initial, " → ", then the
            // en initial. (none, en) gives "★ → " followed by the en initial.
            connecter = connecter != null ? connecter : " → ";
            return initial1 + connecter + initial2;
        }

        /// <summary>
        /// サポートされている言語方向かどうか
        /// </summary>
        /// <param name="lang1"></param>
        /// <param name="lang2"></param>
        /// <returns></returns>
        public static bool is_supported_language_direction(Language lang1, Language lang2)
        {
            // Three gates in order: neither side may be none, at least one side must be ja or en,
            // and both must be in the full enum list. E.g. (ja, fr) and (en, ja) pass, while (ko,
            // fr) fails the second gate.
            if (lang1 == Language.none || lang2 == Language.none) return false;
            var list_main = _list_supported_language_main;
            if (!list_main.Contains(lang1) && !list_main.Contains(lang2)) return false;
            var list_sub = _list_supported_language_sub;
            if (!list_sub.Contains(lang1) || !list_sub.Contains(lang2)) return false;
            return true;
        }

        /// <summary>
        /// 英語のように単語間にスペースが必要な言語かどうか
        /// </summary>
        /// <param name="lang"></param>
        /// <returns></returns>
        public static bool need_space_like_english(Language lang)
        {
            return !LANGUAGE_NOT_LIKE_EN.Contains(lang);
        }

        /// <summary>
        /// 言語に応じた区切り文字を返す
        /// </summary>
        /// <param name="lang"></param>
        /// <returns></returns>
        public static string get_delimiter_by_language(Language lang)
        {
            if (!need_space_like_english(lang)) return "";
            return " ";
        }

        /// <summary>
        /// MemoQの言語コードから言語を返す。該当しない場合はnone
        /// </summary>
        /// <param name="cd"></param>
        /// <returns></returns>
        public static Language get_lang_from_RentaZo_cd(string cd)
        {
            // Dictionary.ContainsKey throws ArgumentNullException on null, so cd must not be null.
            // An unknown code such as "xyz" returns none.
            if (!table_lang3.ContainsKey(cd)) return Language.none;
            return table_lang3[cd];
        }

        public enum OutputTarget
        {
            /// <summary>
            /// Both (3) equals Lang1 | Lang2 numerically, so a bitwise test against Lang1 or Lang2
            /// is also true for Both.
            /// </summary>
            Lang1 = 1,
            Lang2 = 2,
            Both = 3,
        }
    }
}
