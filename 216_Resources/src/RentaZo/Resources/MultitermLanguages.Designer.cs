namespace RentaZo.Resources {
    /// <summary>
    ///   Typically a 3 letter language code and an additional 2 letter country code if needed to explicitly identify a language
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MultitermLanguages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MultitermLanguages() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RentaZo.Resources.MultitermLanguages", typeof(MultitermLanguages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string afr {
            get {
                return ResourceManager.GetString("afr", resourceCulture);
            }
        }
        
        internal static string alb {
            get {
                return ResourceManager.GetString("alb", resourceCulture);
            }
        }

        internal static string ara {
            get {
                return ResourceManager.GetString("ara", resourceCulture);
            }
        }
        
        internal static string ara_AE {
            get {
                return ResourceManager.GetString("ara_AE", resourceCulture);
            }
        }
        
        internal static string ara_BH {
            get {
                return ResourceManager.GetString("ara_BH", resourceCulture);
            }
        }
        
        internal static string ara_DZ {
            get {
                return ResourceManager.GetString("ara_DZ", resourceCulture);
            }
        }
        
        internal static string ara_EG {
            get {
                return ResourceManager.GetString("ara_EG", resourceCulture);
            }
        }
        
        internal static string ara_IQ {
            get {
                return ResourceManager.GetString("ara_IQ", resourceCulture);
            }
        }
        
        internal static string ara_JO {
            get {
                return ResourceManager.GetString("ara_JO", resourceCulture);
            }
        }
        
        internal static string ara_KW {
            get {
                return ResourceManager.GetString("ara_KW", resourceCulture);
            }
        }
        
        internal static string ara_LB {
            get {
                return ResourceManager.GetString("ara_LB", resourceCulture);
            }
        }
        
        internal static string ara_LY {
            get {
                return ResourceManager.GetString("ara_LY", resourceCulture);
            }
        }
        
        internal static string ara_MA {
            get {
                return ResourceManager.GetString("ara_MA", resourceCulture);
            }
        }
        
        internal static string ara_OM {
            get {
                return ResourceManager.GetString("ara_OM", resourceCulture);
            }
        }
        
        internal static string ara_QA {
            get {
                return ResourceManager.GetString("ara_QA", resourceCulture);
            }
        }
        
        internal static string ara_SA {
            get {
                return ResourceManager.GetString("ara_SA", resourceCulture);
            }
        }
        
        internal static string ara_SY {
            get {
                return ResourceManager.GetString("ara_SY", resourceCulture);
            }
        }
        
        internal static string ara_TN {
            get {
                return ResourceManager.GetString("ara_TN", resourceCulture);
            }
        }

        internal static string ara_YE {
            get {
                return ResourceManager.GetString("ara_YE", resourceCulture);
            }
        }
        
        internal static string arm {
            get {
                return ResourceManager.GetString("arm", resourceCulture);
            }
        }
        
        internal static string aze {
            get {
                return ResourceManager.GetString("aze", resourceCulture);
            }
        }
        
        internal static string baq {
            get {
                return ResourceManager.GetString("baq", resourceCulture);
            }
        }
        
        internal static string bel {
            get {
                return ResourceManager.GetString("bel", resourceCulture);
            }
        }
        
        internal static string ben {
            get {
                return ResourceManager.GetString("ben", resourceCulture);
            }
        }
        
        internal static string boc {
            get {
                return ResourceManager.GetString("boc", resourceCulture);
            }
        }
        
        internal static string bos {
            get {
                return ResourceManager.GetString("bos", resourceCulture);
            }
        }

        internal static string bul {
            get {
                return ResourceManager.GetString("bul", resourceCulture);
            }
        }
        
        internal static string cat {
            get {
                return ResourceManager.GetString("cat", resourceCulture);
            }
        }
        
        internal static string cgl {
            get {
                return ResourceManager.GetString("cgl", resourceCulture);
            }
        }
        
        internal static string cgy {
            get {
                return ResourceManager.GetString("cgy", resourceCulture);
            }
        }
        
        internal static string cze {
            get {
                return ResourceManager.GetString("cze", resourceCulture);
            }
        }
        
        internal static string dan {
            get {
                return ResourceManager.GetString("dan", resourceCulture);
            }
        }

        internal static string dut {
            get {
                return ResourceManager.GetString("dut", resourceCulture);
            }
        }
        
        internal static string dut_BE {
            get {
                return ResourceManager.GetString("dut_BE", resourceCulture);
            }
        }
        
        internal static string dut_NL {
            get {
                return ResourceManager.GetString("dut_NL", resourceCulture);
            }
        }

        internal static string eng {
            get {
                return ResourceManager.GetString("eng", resourceCulture);
            }
        }
        
        internal static string eng_AU {
            get {
                return ResourceManager.GetString("eng_AU", resourceCulture);
            }
        }
        
        internal static string eng_BZ {
            get {
                return ResourceManager.GetString("eng_BZ", resourceCulture);
            }
        }
        
        internal static string eng_CA {
            get {
                return ResourceManager.GetString("eng_CA", resourceCulture);
            }
        }
        
        internal static string eng_CB {
            get {
                return ResourceManager.GetString("eng_CB", resourceCulture);
            }
        }
        
        internal static string eng_GB {
            get {
                return ResourceManager.GetString("eng_GB", resourceCulture);
            }
        }

        internal static string eng_IE {
            get {
                return ResourceManager.GetString("eng_IE", resourceCulture);
            }
        }
        
        internal static string eng_JM {
            get {
                return ResourceManager.GetString("eng_JM", resourceCulture);
            }
        }
        
        internal static string eng_NZ {
            get {
                return ResourceManager.GetString("eng_NZ", resourceCulture);
            }
        }
        
        internal static string eng_TT {
            get {
                return ResourceManager.GetString("eng_TT", resourceCulture);
            }
        }

        internal static string eng_US {
            get {
                return ResourceManager.GetString("eng_US", resourceCulture);
            }
        }
        
        internal static string eng_ZA {
            get {
                return ResourceManager.GetString("eng_ZA", resourceCulture);
            }
        }
        
        internal static string est {
            get {
                return ResourceManager.GetString("est", resourceCulture);
            }
        }
        
        internal static string fao {
            get {
                return ResourceManager.GetString("fao", resourceCulture);
            }
        }

        internal static string fas {
            get {
                return ResourceManager.GetString("fas", resourceCulture);
            }
        }
        
        internal static string fin {
            get {
                return ResourceManager.GetString("fin", resourceCulture);
            }
        }
        
        internal static string fre {
            get {
                return ResourceManager.GetString("fre", resourceCulture);
            }
        }
        
        internal static string fre_BE {
            get {
                return ResourceManager.GetString("fre_BE", resourceCulture);
            }
        }
        
        internal static string fre_CA {
            get {
                return ResourceManager.GetString("fre_CA", resourceCulture);
            }
        }
        
        internal static string fre_CH {
            get {
                return ResourceManager.GetString("fre_CH", resourceCulture);
            }
        }

        internal static string fre_FR {
            get {
                return ResourceManager.GetString("fre_FR", resourceCulture);
            }
        }
        
        internal static string fre_LU {
            get {
                return ResourceManager.GetString("fre_LU", resourceCulture);
            }
        }
        
        internal static string ger {
            get {
                return ResourceManager.GetString("ger", resourceCulture);
            }
        }
        
        internal static string ger_AT {
            get {
                return ResourceManager.GetString("ger_AT", resourceCulture);
            }
        }
        
        internal static string ger_CH {
            get {
                return ResourceManager.GetString("ger_CH", resourceCulture);
            }
        }
        
        internal static string ger_DE {
            get {
                return ResourceManager.GetString("ger_DE", resourceCulture);
            }
        }

        internal static string ger_LI {
            get {
                return ResourceManager.GetString("ger_LI", resourceCulture);
            }
        }
        
        internal static string ger_LU {
            get {
                return ResourceManager.GetString("ger_LU", resourceCulture);
            }
        }
        
        internal static string gla {
            get {
                return ResourceManager.GetString("gla", resourceCulture);
            }
        }
        
        internal static string gle {
            get {
                return ResourceManager.GetString("gle", resourceCulture);
            }
        }
        
        internal static string glg {
            get {
                return ResourceManager.GetString("glg", resourceCulture);
            }
        }
        
        internal static string gre {
            get {
                return ResourceManager.GetString("gre", resourceCulture);
            }
        }
        
        internal static string guj {
            get {
                return ResourceManager.GetString("guj", resourceCulture);
            }
        }

        internal static string heb {
            get {
                return ResourceManager.GetString("heb", resourceCulture);
            }
        }
        
        internal static string hin {
            get {
                return ResourceManager.GetString("hin", resourceCulture);
            }
        }
        
        internal static string hrv {
            get {
                return ResourceManager.GetString("hrv", resourceCulture);
            }
        }
        
        internal static string hun {
            get {
                return ResourceManager.GetString("hun", resourceCulture);
            }
        }
        
        internal static string ice {
            get {
                return ResourceManager.GetString("ice", resourceCulture);
            }
        }
        
        internal static string ind {
            get {
                return ResourceManager.GetString("ind", resourceCulture);
            }
        }

        internal static string ita {
            get {
                return ResourceManager.GetString("ita", resourceCulture);
            }
        }
        
        internal static string ita_CH {
            get {
                return ResourceManager.GetString("ita_CH", resourceCulture);
            }
        }
        
        internal static string ita_IT {
            get {
                return ResourceManager.GetString("ita_IT", resourceCulture);
            }
        }
        
        internal static string jpn {
            get {
                return ResourceManager.GetString("jpn", resourceCulture);
            }
        }
        
        internal static string kaz {
            get {
                return ResourceManager.GetString("kaz", resourceCulture);
            }
        }
        
        internal static string kir {
            get {
                return ResourceManager.GetString("kir", resourceCulture);
            }
        }

        internal static string kor {
            get {
                return ResourceManager.GetString("kor", resourceCulture);
            }
        }
        
        internal static string lav {
            get {
                return ResourceManager.GetString("lav", resourceCulture);
            }
        }
        
        internal static string lit {
            get {
                return ResourceManager.GetString("lit", resourceCulture);
            }
        }
        
        internal static string mac {
            get {
                return ResourceManager.GetString("mac", resourceCulture);
            }
        }
        
        internal static string mar {
            get {
                return ResourceManager.GetString("mar", resourceCulture);
            }
        }
        
        internal static string mlt {
            get {
                return ResourceManager.GetString("mlt", resourceCulture);
            }
        }
        
        internal static string mon {
            get {
                return ResourceManager.GetString("mon", resourceCulture);
            }
        }

        internal static string msa {
            get {
                return ResourceManager.GetString("msa", resourceCulture);
            }
        }
        
        internal static string nnb {
            get {
                return ResourceManager.GetString("nnb", resourceCulture);
            }
        }
        
        internal static string nno {
            get {
                return ResourceManager.GetString("nno", resourceCulture);
            }
        }
        
        internal static string nor {
            get {
                return ResourceManager.GetString("nor", resourceCulture);
            }
        }
        
        internal static string pan {
            get {
                return ResourceManager.GetString("pan", resourceCulture);
            }
        }
        
        internal static string pnb {
            get {
                return ResourceManager.GetString("pnb", resourceCulture);
            }
        }
        
        internal static string pol {
            get {
                return ResourceManager.GetString("pol", resourceCulture);
            }
        }

        internal static string por {
            get {
                return ResourceManager.GetString("por", resourceCulture);
            }
        }
        
        internal static string por_BR {
            get {
                return ResourceManager.GetString("por_BR", resourceCulture);
            }
        }
        
        internal static string por_PT {
            get {
                return ResourceManager.GetString("por_PT", resourceCulture);
            }
        }
        
        internal static string rum {
            get {
                return ResourceManager.GetString("rum", resourceCulture);
            }
        }
        
        internal static string rus {
            get {
                return ResourceManager.GetString("rus", resourceCulture);
            }
        }

        internal static string scc {
            get {
                return ResourceManager.GetString("scc", resourceCulture);
            }
        }
        
        internal static string scr {
            get {
                return ResourceManager.GetString("scr", resourceCulture);
            }
        }
        
        internal static string slo {
            get {
                return ResourceManager.GetString("slo", resourceCulture);
            }
        }
        
        internal static string slv {
            get {
                return ResourceManager.GetString("slv", resourceCulture);
            }
        }
        
        internal static string spa {
            get {
                return ResourceManager.GetString("spa", resourceCulture);
            }
        }
        
        internal static string spa_AR {
            get {
                return ResourceManager.GetString("spa_AR", resourceCulture);
            }
        }
        
        internal static string spa_BO {
            get {
                return ResourceManager.GetString("spa_BO", resourceCulture);
            }
        }

        internal static string spa_CL {
            get {
                return ResourceManager.GetString("spa_CL", resourceCulture);
            }
        }
        
        internal static string spa_CO {
            get {
                return ResourceManager.GetString("spa_CO", resourceCulture);
            }
        }
        
        internal static string spa_CR {
            get {
                return ResourceManager.GetString("spa_CR", resourceCulture);
            }
        }
        
        internal static string spa_DO {
            get {
                return ResourceManager.GetString("spa_DO", resourceCulture);
            }
        }
        
        internal static string spa_ec {
            get {
                return ResourceManager.GetString("spa_ec", resourceCulture);
            }
        }

        internal static string spa_EM {
            get {
                return ResourceManager.GetString("spa_EM", resourceCulture);
            }
        }
        
        internal static string spa_ES {
            get {
                return ResourceManager.GetString("spa_ES", resourceCulture);
            }
        }
        
        internal static string spa_GT {
            get {
                return ResourceManager.GetString("spa_GT", resourceCulture);
            }
        }
        
        internal static string spa_HN {
            get {
                return ResourceManager.GetString("spa_HN", resourceCulture);
            }
        }
        
        internal static string spa_MX {
            get {
                return ResourceManager.GetString("spa_MX", resourceCulture);
            }
        }
        
        internal static string spa_NI {
            get {
                return ResourceManager.GetString("spa_NI", resourceCulture);
            }
        }
        
        internal static string spa_PA {
            get {
                return ResourceManager.GetString("spa_PA", resourceCulture);
            }
        }
        
        internal static string spa_PE {
            get {
                return ResourceManager.GetString("spa_PE", resourceCulture);
            }
        }
        
        internal static string spa_PR {
            get {
                return ResourceManager.GetString("spa_PR", resourceCulture);
            }
        }
        
        internal static string spa_PY {
            get {
                return ResourceManager.GetString("spa_PY", resourceCulture);
            }
        }
        
        internal static string spa_SV {
            get {
                return ResourceManager.GetString("spa_SV", resourceCulture);
            }
        }
        
        internal static string spa_UY {
            get {
                return ResourceManager.GetString("spa_UY", resourceCulture);
            }
        }
        
        internal static string spa_VE {
            get {
                return ResourceManager.GetString("spa_VE", resourceCulture);
            }
        }
        
        internal static string spa_M9 {
            get {
                return ResourceManager.GetString("spa_M9", resourceCulture);
            }
        }

        internal static string swa {
            get {
                return ResourceManager.GetString("swa", resourceCulture);
            }
        }
        
        internal static string swe {
            get {
                return ResourceManager.GetString("swe", resourceCulture);
            }
        }
        
        internal static string swe_FI {
            get {
                return ResourceManager.GetString("swe_FI", resourceCulture);
            }
        }
        
        internal static string swe_SE {
            get {
                return ResourceManager.GetString("swe_SE", resourceCulture);
            }
        }
        
        internal static string tat {
            get {
                return ResourceManager.GetString("tat", resourceCulture);
            }
        }
        
        internal static string tgl {
            get {
                return ResourceManager.GetString("tgl", resourceCulture);
            }
        }
        
        internal static string tha {
            get {
                return ResourceManager.GetString("tha", resourceCulture);
            }
        }
        
        internal static string tur {
            get {
                return ResourceManager.GetString("tur", resourceCulture);
            }
        }

        internal static string ukr {
            get {
                return ResourceManager.GetString("ukr", resourceCulture);
            }
        }
        
        internal static string urd {
            get {
                return ResourceManager.GetString("urd", resourceCulture);
            }
        }
        
        internal static string vie {
            get {
                return ResourceManager.GetString("vie", resourceCulture);
            }
        }
        
        internal static string wel {
            get {
                return ResourceManager.GetString("wel", resourceCulture);
            }
        }
        
        internal static string zho {
            get {
                return ResourceManager.GetString("zho", resourceCulture);
            }
        }
        
        internal static string zho_CN {
            get {
                return ResourceManager.GetString("zho_CN", resourceCulture);
            }
        }

        internal static string zho_HK {
            get {
                return ResourceManager.GetString("zho_HK", resourceCulture);
            }
        }
        
        internal static string zho_SG {
            get {
                return ResourceManager.GetString("zho_SG", resourceCulture);
            }
        }
        
        internal static string zho_TW {
            get {
                return ResourceManager.GetString("zho_TW", resourceCulture);
            }
        }
    }
}
