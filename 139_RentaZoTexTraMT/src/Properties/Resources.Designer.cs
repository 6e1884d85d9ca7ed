namespace RentaZo.TexTraMT.Properties {
    /// <summary>
    ///   厳密に型指定されたリソース クラス等を検索するための、キーがバインドされたクラスです。
    /// </summary>
    // このクラスは StronlyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定し直して ResGen を
    // 実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RentaZo.TexTraMT.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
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
        
        /// <summary>
        ///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap Help {
            get {
                object obj = ResourceManager.GetObject("Help", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string mes_0001 {
            get {
                return ResourceManager.GetString("mes_0001", resourceCulture);
            }
        }
        
        internal static string mes_0002 {
            get {
                return ResourceManager.GetString("mes_0002", resourceCulture);
            }
        }
        
        internal static string mes_0003 {
            get {
                return ResourceManager.GetString("mes_0003", resourceCulture);
            }
        }
        
        internal static string mes_0004 {
            get {
                return ResourceManager.GetString("mes_0004", resourceCulture);
            }
        }
        
        internal static string mes_0005 {
            get {
                return ResourceManager.GetString("mes_0005", resourceCulture);
            }
        }
        
        internal static string mes_0006 {
            get {
                return ResourceManager.GetString("mes_0006", resourceCulture);
            }
        }
        
        internal static string mes_0007 {
            get {
                return ResourceManager.GetString("mes_0007", resourceCulture);
            }
        }
        
        internal static string mes_0008 {
            get {
                return ResourceManager.GetString("mes_0008", resourceCulture);
            }
        }
        
        internal static string mes_0009 {
            get {
                return ResourceManager.GetString("mes_0009", resourceCulture);
            }
        }
        
        internal static string mes_0010 {
            get {
                return ResourceManager.GetString("mes_0010", resourceCulture);
            }
        }
        
        internal static string mes_0011 {
            get {
                return ResourceManager.GetString("mes_0011", resourceCulture);
            }
        }
        
        internal static string mes_0012 {
            get {
                return ResourceManager.GetString("mes_0012", resourceCulture);
            }
        }
        
        internal static string mes_0013 {
            get {
                return ResourceManager.GetString("mes_0013", resourceCulture);
            }
        }
        
        internal static string mes_0014 {
            get {
                return ResourceManager.GetString("mes_0014", resourceCulture);
            }
        }
        
        internal static string mes_0015 {
            get {
                return ResourceManager.GetString("mes_0015", resourceCulture);
            }
        }
        
        internal static string mes_0016 {
            get {
                return ResourceManager.GetString("mes_0016", resourceCulture);
            }
        }
        
        internal static string mes_0017 {
            get {
                return ResourceManager.GetString("mes_0017", resourceCulture);
            }
        }
        
        internal static string mes_0018 {
            get {
                return ResourceManager.GetString("mes_0018", resourceCulture);
            }
        }
        
        internal static string mes_0019 {
            get {
                return ResourceManager.GetString("mes_0019", resourceCulture);
            }
        }
        
        internal static string mes_0020 {
            get {
                return ResourceManager.GetString("mes_0020", resourceCulture);
            }
        }
        
        internal static string mes_0021 {
            get {
                return ResourceManager.GetString("mes_0021", resourceCulture);
            }
        }
        
        internal static string mes_0022 {
            get {
                return ResourceManager.GetString("mes_0022", resourceCulture);
            }
        }
        
        internal static string mes_0023 {
            get {
                return ResourceManager.GetString("mes_0023", resourceCulture);
            }
        }
        
        internal static string mes_0024 {
            get {
                return ResourceManager.GetString("mes_0024", resourceCulture);
            }
        }
        
        internal static string mes_0025 {
            get {
                return ResourceManager.GetString("mes_0025", resourceCulture);
            }
        }
        
        internal static string mes_0026 {
            get {
                return ResourceManager.GetString("mes_0026", resourceCulture);
            }
        }
        
        internal static string mes_0027 {
            get {
                return ResourceManager.GetString("mes_0027", resourceCulture);
            }
        }
        
        internal static string mes_0028 {
            get {
                return ResourceManager.GetString("mes_0028", resourceCulture);
            }
        }
        
        internal static string mes_0029 {
            get {
                return ResourceManager.GetString("mes_0029", resourceCulture);
            }
        }
        
        internal static string mes_0030 {
            get {
                return ResourceManager.GetString("mes_0030", resourceCulture);
            }
        }
        
        internal static string mes_0031 {
            get {
                return ResourceManager.GetString("mes_0031", resourceCulture);
            }
        }
        
        internal static string mes_0032 {
            get {
                return ResourceManager.GetString("mes_0032", resourceCulture);
            }
        }
        
        internal static string mes_0033 {
            get {
                return ResourceManager.GetString("mes_0033", resourceCulture);
            }
        }
        
        internal static string mes_0034 {
            get {
                return ResourceManager.GetString("mes_0034", resourceCulture);
            }
        }
        
        internal static string mes_0035 {
            get {
                return ResourceManager.GetString("mes_0035", resourceCulture);
            }
        }
        
        internal static string mes_0036 {
            get {
                return ResourceManager.GetString("mes_0036", resourceCulture);
            }
        }
        
        internal static string mes_0037 {
            get {
                return ResourceManager.GetString("mes_0037", resourceCulture);
            }
        }
        
        internal static string mes_0040 {
            get {
                return ResourceManager.GetString("mes_0040", resourceCulture);
            }
        }
        
        internal static string mes_0051 {
            get {
                return ResourceManager.GetString("mes_0051", resourceCulture);
            }
        }
        
        internal static string mes_0052 {
            get {
                return ResourceManager.GetString("mes_0052", resourceCulture);
            }
        }
        
        internal static string mes_0053 {
            get {
                return ResourceManager.GetString("mes_0053", resourceCulture);
            }
        }
        
        internal static string mes_0054 {
            get {
                return ResourceManager.GetString("mes_0054", resourceCulture);
            }
        }
        
        internal static string mes_0055 {
            get {
                return ResourceManager.GetString("mes_0055", resourceCulture);
            }
        }
        
        internal static string mes_0056 {
            get {
                return ResourceManager.GetString("mes_0056", resourceCulture);
            }
        }
        
        internal static string mes_0057 {
            get {
                return ResourceManager.GetString("mes_0057", resourceCulture);
            }
        }
        
        internal static string mes_0058 {
            get {
                return ResourceManager.GetString("mes_0058", resourceCulture);
            }
        }
        
        internal static string mes_0059 {
            get {
                return ResourceManager.GetString("mes_0059", resourceCulture);
            }
        }
        
        internal static string mes_0060 {
            get {
                return ResourceManager.GetString("mes_0060", resourceCulture);
            }
        }
        
        internal static string mes_0061 {
            get {
                return ResourceManager.GetString("mes_0061", resourceCulture);
            }
        }
        
        internal static string mes_0062 {
            get {
                return ResourceManager.GetString("mes_0062", resourceCulture);
            }
        }
        
        internal static string mes_0063 {
            get {
                return ResourceManager.GetString("mes_0063", resourceCulture);
            }
        }
        
        internal static string mes_0064 {
            get {
                return ResourceManager.GetString("mes_0064", resourceCulture);
            }
        }
        
        internal static string mes_0065 {
            get {
                return ResourceManager.GetString("mes_0065", resourceCulture);
            }
        }
        
        internal static string mes_0066 {
            get {
                return ResourceManager.GetString("mes_0066", resourceCulture);
            }
        }
        
        internal static string mes_0071 {
            get {
                return ResourceManager.GetString("mes_0071", resourceCulture);
            }
        }
        
        internal static string mes_0072 {
            get {
                return ResourceManager.GetString("mes_0072", resourceCulture);
            }
        }
        
        internal static string mes_0073 {
            get {
                return ResourceManager.GetString("mes_0073", resourceCulture);
            }
        }
        
        internal static string mes_0074 {
            get {
                return ResourceManager.GetString("mes_0074", resourceCulture);
            }
        }
        
        internal static string mes_0075 {
            get {
                return ResourceManager.GetString("mes_0075", resourceCulture);
            }
        }
        
        internal static string mes_0076 {
            get {
                return ResourceManager.GetString("mes_0076", resourceCulture);
            }
        }
        
        internal static string mes_0077 {
            get {
                return ResourceManager.GetString("mes_0077", resourceCulture);
            }
        }
        
        internal static string mes_0078 {
            get {
                return ResourceManager.GetString("mes_0078", resourceCulture);
            }
        }
        
        internal static string mes_0079 {
            get {
                return ResourceManager.GetString("mes_0079", resourceCulture);
            }
        }
        
        internal static string mes_0080 {
            get {
                return ResourceManager.GetString("mes_0080", resourceCulture);
            }
        }
        
        internal static string mes_0091 {
            get {
                return ResourceManager.GetString("mes_0091", resourceCulture);
            }
        }
        
        internal static string mes_0092 {
            get {
                return ResourceManager.GetString("mes_0092", resourceCulture);
            }
        }
        
        internal static string mes_0093 {
            get {
                return ResourceManager.GetString("mes_0093", resourceCulture);
            }
        }
        
        internal static string mes_0094 {
            get {
                return ResourceManager.GetString("mes_0094", resourceCulture);
            }
        }
        
        internal static string mes_0095 {
            get {
                return ResourceManager.GetString("mes_0095", resourceCulture);
            }
        }
        
        internal static string mes_0096 {
            get {
                return ResourceManager.GetString("mes_0096", resourceCulture);
            }
        }
        
        internal static string mes_0301 {
            get {
                return ResourceManager.GetString("mes_0301", resourceCulture);
            }
        }
        
        internal static string mes_0302 {
            get {
                return ResourceManager.GetString("mes_0302", resourceCulture);
            }
        }
        
        internal static string mes_0303 {
            get {
                return ResourceManager.GetString("mes_0303", resourceCulture);
            }
        }
        
        internal static string mes_0304 {
            get {
                return ResourceManager.GetString("mes_0304", resourceCulture);
            }
        }
        
        internal static string mes_0305 {
            get {
                return ResourceManager.GetString("mes_0305", resourceCulture);
            }
        }
        
        internal static string mes_0306 {
            get {
                return ResourceManager.GetString("mes_0306", resourceCulture);
            }
        }
        
        internal static string mes_0307 {
            get {
                return ResourceManager.GetString("mes_0307", resourceCulture);
            }
        }
        
        internal static string mes_0308 {
            get {
                return ResourceManager.GetString("mes_0308", resourceCulture);
            }
        }
        
        internal static string mes_0309 {
            get {
                return ResourceManager.GetString("mes_0309", resourceCulture);
            }
        }
        
        internal static string mes_0310 {
            get {
                return ResourceManager.GetString("mes_0310", resourceCulture);
            }
        }
        
        internal static string mes_0311 {
            get {
                return ResourceManager.GetString("mes_0311", resourceCulture);
            }
        }
        
        internal static string mes_0312 {
            get {
                return ResourceManager.GetString("mes_0312", resourceCulture);
            }
        }
        
        internal static string mes_0313 {
            get {
                return ResourceManager.GetString("mes_0313", resourceCulture);
            }
        }
        
        internal static string mes_0314 {
            get {
                return ResourceManager.GetString("mes_0314", resourceCulture);
            }
        }
        
        internal static string mes_0401 {
            get {
                return ResourceManager.GetString("mes_0401", resourceCulture);
            }
        }
        
        internal static string mes_0402 {
            get {
                return ResourceManager.GetString("mes_0402", resourceCulture);
            }
        }
        
        internal static string mes_0403 {
            get {
                return ResourceManager.GetString("mes_0403", resourceCulture);
            }
        }
        
        internal static string mes_0404 {
            get {
                return ResourceManager.GetString("mes_0404", resourceCulture);
            }
        }
        
        internal static string mes_0405 {
            get {
                return ResourceManager.GetString("mes_0405", resourceCulture);
            }
        }
        
        internal static string mes_0406 {
            get {
                return ResourceManager.GetString("mes_0406", resourceCulture);
            }
        }
        
        internal static string mes_0407 {
            get {
                return ResourceManager.GetString("mes_0407", resourceCulture);
            }
        }
        
        internal static string mes_0408 {
            get {
                return ResourceManager.GetString("mes_0408", resourceCulture);
            }
        }
        
        internal static string mes_0409 {
            get {
                return ResourceManager.GetString("mes_0409", resourceCulture);
            }
        }
        
        internal static string mes_0410 {
            get {
                return ResourceManager.GetString("mes_0410", resourceCulture);
            }
        }
        
        internal static string mes_0411 {
            get {
                return ResourceManager.GetString("mes_0411", resourceCulture);
            }
        }
        
        internal static string mes_0412 {
            get {
                return ResourceManager.GetString("mes_0412", resourceCulture);
            }
        }
        
        internal static string mes_0413 {
            get {
                return ResourceManager.GetString("mes_0413", resourceCulture);
            }
        }
        
        internal static string mes_0414 {
            get {
                return ResourceManager.GetString("mes_0414", resourceCulture);
            }
        }
        
        internal static string mes_0501 {
            get {
                return ResourceManager.GetString("mes_0501", resourceCulture);
            }
        }
        
        internal static string mes_0502 {
            get {
                return ResourceManager.GetString("mes_0502", resourceCulture);
            }
        }
        
        internal static string mes_0503 {
            get {
                return ResourceManager.GetString("mes_0503", resourceCulture);
            }
        }
        
        internal static string mes_0504 {
            get {
                return ResourceManager.GetString("mes_0504", resourceCulture);
            }
        }
        
        internal static string mes_0505 {
            get {
                return ResourceManager.GetString("mes_0505", resourceCulture);
            }
        }
        
        internal static string mes_0601 {
            get {
                return ResourceManager.GetString("mes_0601", resourceCulture);
            }
        }
        
        internal static string mes_0701 {
            get {
                return ResourceManager.GetString("mes_0701", resourceCulture);
            }
        }
        
        internal static string mes_0702 {
            get {
                return ResourceManager.GetString("mes_0702", resourceCulture);
            }
        }
        
        internal static string mes_0703 {
            get {
                return ResourceManager.GetString("mes_0703", resourceCulture);
            }
        }
        
        internal static string mes_0704 {
            get {
                return ResourceManager.GetString("mes_0704", resourceCulture);
            }
        }
        
        internal static string mes_0705 {
            get {
                return ResourceManager.GetString("mes_0705", resourceCulture);
            }
        }
        
        internal static string mes_0706 {
            get {
                return ResourceManager.GetString("mes_0706", resourceCulture);
            }
        }
        
        internal static string mes_0707 {
            get {
                return ResourceManager.GetString("mes_0707", resourceCulture);
            }
        }
        
        internal static string mes_0708 {
            get {
                return ResourceManager.GetString("mes_0708", resourceCulture);
            }
        }
        
        internal static string mes_0709 {
            get {
                return ResourceManager.GetString("mes_0709", resourceCulture);
            }
        }
        
        internal static string mes_0710 {
            get {
                return ResourceManager.GetString("mes_0710", resourceCulture);
            }
        }
        
        internal static string mes_0711 {
            get {
                return ResourceManager.GetString("mes_0711", resourceCulture);
            }
        }
        
        internal static string mes_0712 {
            get {
                return ResourceManager.GetString("mes_0712", resourceCulture);
            }
        }
        
        internal static string mes_0713 {
            get {
                return ResourceManager.GetString("mes_0713", resourceCulture);
            }
        }
        
        internal static string mes_0714 {
            get {
                return ResourceManager.GetString("mes_0714", resourceCulture);
            }
        }
        
        internal static string mes_0715 {
            get {
                return ResourceManager.GetString("mes_0715", resourceCulture);
            }
        }
        
        internal static string mes_0716 {
            get {
                return ResourceManager.GetString("mes_0716", resourceCulture);
            }
        }
        
        internal static string mes_0717 {
            get {
                return ResourceManager.GetString("mes_0717", resourceCulture);
            }
        }
        
        internal static string mes_0718 {
            get {
                return ResourceManager.GetString("mes_0718", resourceCulture);
            }
        }
        
        internal static string mes_0719 {
            get {
                return ResourceManager.GetString("mes_0719", resourceCulture);
            }
        }
        
        internal static string mes_0720 {
            get {
                return ResourceManager.GetString("mes_0720", resourceCulture);
            }
        }
        
        internal static string mes_0721 {
            get {
                return ResourceManager.GetString("mes_0721", resourceCulture);
            }
        }
        
        internal static string mes_0722 {
            get {
                return ResourceManager.GetString("mes_0722", resourceCulture);
            }
        }
        
        internal static string mes_0723 {
            get {
                return ResourceManager.GetString("mes_0723", resourceCulture);
            }
        }
        
        internal static string mes_0724 {
            get {
                return ResourceManager.GetString("mes_0724", resourceCulture);
            }
        }
        
        internal static string mes_0725 {
            get {
                return ResourceManager.GetString("mes_0725", resourceCulture);
            }
        }
        
        internal static string mes_0726 {
            get {
                return ResourceManager.GetString("mes_0726", resourceCulture);
            }
        }
        
        internal static string mes_0727 {
            get {
                return ResourceManager.GetString("mes_0727", resourceCulture);
            }
        }
        
        internal static string mes_0728 {
            get {
                return ResourceManager.GetString("mes_0728", resourceCulture);
            }
        }
        
        internal static string mes_0729 {
            get {
                return ResourceManager.GetString("mes_0729", resourceCulture);
            }
        }
        
        internal static string mes_0730 {
            get {
                return ResourceManager.GetString("mes_0730", resourceCulture);
            }
        }
        
        internal static string mes_0731 {
            get {
                return ResourceManager.GetString("mes_0731", resourceCulture);
            }
        }
        
        internal static string mes_0732 {
            get {
                return ResourceManager.GetString("mes_0732", resourceCulture);
            }
        }
        
        internal static string mes_0733 {
            get {
                return ResourceManager.GetString("mes_0733", resourceCulture);
            }
        }
        
        internal static string mes_0734 {
            get {
                return ResourceManager.GetString("mes_0734", resourceCulture);
            }
        }
        
        internal static string mes_0735 {
            get {
                return ResourceManager.GetString("mes_0735", resourceCulture);
            }
        }
        
        internal static string mes_0736 {
            get {
                return ResourceManager.GetString("mes_0736", resourceCulture);
            }
        }
        
        internal static string mes_0737 {
            get {
                return ResourceManager.GetString("mes_0737", resourceCulture);
            }
        }
        
        internal static string mes_0738 {
            get {
                return ResourceManager.GetString("mes_0738", resourceCulture);
            }
        }
        
        internal static string mes_0739 {
            get {
                return ResourceManager.GetString("mes_0739", resourceCulture);
            }
        }
        
        internal static string mes_0740 {
            get {
                return ResourceManager.GetString("mes_0740", resourceCulture);
            }
        }
        
        internal static string mes_0741 {
            get {
                return ResourceManager.GetString("mes_0741", resourceCulture);
            }
        }
        
        internal static string mes_0742 {
            get {
                return ResourceManager.GetString("mes_0742", resourceCulture);
            }
        }
        
        internal static string mes_0743 {
            get {
                return ResourceManager.GetString("mes_0743", resourceCulture);
            }
        }
        
        internal static string mes_0744 {
            get {
                return ResourceManager.GetString("mes_0744", resourceCulture);
            }
        }
        
        internal static string mes_0745 {
            get {
                return ResourceManager.GetString("mes_0745", resourceCulture);
            }
        }
        
        internal static string mes_0746 {
            get {
                return ResourceManager.GetString("mes_0746", resourceCulture);
            }
        }
        
        internal static string mes_0747 {
            get {
                return ResourceManager.GetString("mes_0747", resourceCulture);
            }
        }
        
        internal static string mes_0748 {
            get {
                return ResourceManager.GetString("mes_0748", resourceCulture);
            }
        }
        
        internal static string mes_0749 {
            get {
                return ResourceManager.GetString("mes_0749", resourceCulture);
            }
        }
        
        internal static string mes_0750 {
            get {
                return ResourceManager.GetString("mes_0750", resourceCulture);
            }
        }
        
        internal static string mes_0751 {
            get {
                return ResourceManager.GetString("mes_0751", resourceCulture);
            }
        }
        
        internal static string mes_0752 {
            get {
                return ResourceManager.GetString("mes_0752", resourceCulture);
            }
        }
        
        internal static string mes_0753 {
            get {
                return ResourceManager.GetString("mes_0753", resourceCulture);
            }
        }
        
        internal static string mes_0754 {
            get {
                return ResourceManager.GetString("mes_0754", resourceCulture);
            }
        }
        
        internal static string mes_0755 {
            get {
                return ResourceManager.GetString("mes_0755", resourceCulture);
            }
        }
        
        internal static string mes_0756 {
            get {
                return ResourceManager.GetString("mes_0756", resourceCulture);
            }
        }
        
        internal static string mes_0757 {
            get {
                return ResourceManager.GetString("mes_0757", resourceCulture);
            }
        }
        
        internal static string mes_0758 {
            get {
                return ResourceManager.GetString("mes_0758", resourceCulture);
            }
        }
        
        internal static string mes_0759 {
            get {
                return ResourceManager.GetString("mes_0759", resourceCulture);
            }
        }
        
        internal static string mes_0760 {
            get {
                return ResourceManager.GetString("mes_0760", resourceCulture);
            }
        }
        
        internal static string mes_0761 {
            get {
                return ResourceManager.GetString("mes_0761", resourceCulture);
            }
        }
        
        internal static string mes_0762 {
            get {
                return ResourceManager.GetString("mes_0762", resourceCulture);
            }
        }
        
        internal static string mes_0763 {
            get {
                return ResourceManager.GetString("mes_0763", resourceCulture);
            }
        }
        
        internal static string mes_0764 {
            get {
                return ResourceManager.GetString("mes_0764", resourceCulture);
            }
        }
        
        internal static string mes_0765 {
            get {
                return ResourceManager.GetString("mes_0765", resourceCulture);
            }
        }
        
        internal static string mes_0766 {
            get {
                return ResourceManager.GetString("mes_0766", resourceCulture);
            }
        }
        
        internal static string mes_0801 {
            get {
                return ResourceManager.GetString("mes_0801", resourceCulture);
            }
        }
        
        internal static string mes_0802 {
            get {
                return ResourceManager.GetString("mes_0802", resourceCulture);
            }
        }
        
        internal static string mes_0803 {
            get {
                return ResourceManager.GetString("mes_0803", resourceCulture);
            }
        }
        
        internal static string mes_0901 {
            get {
                return ResourceManager.GetString("mes_0901", resourceCulture);
            }
        }
        
        internal static string mes_0902 {
            get {
                return ResourceManager.GetString("mes_0902", resourceCulture);
            }
        }
        
        internal static string mes_1001 {
            get {
                return ResourceManager.GetString("mes_1001", resourceCulture);
            }
        }
        
        internal static string mes_1002 {
            get {
                return ResourceManager.GetString("mes_1002", resourceCulture);
            }
        }
        
        internal static string mes_1003 {
            get {
                return ResourceManager.GetString("mes_1003", resourceCulture);
            }
        }
        
        internal static string mes_1101 {
            get {
                return ResourceManager.GetString("mes_1101", resourceCulture);
            }
        }
        
        internal static string mes_1102 {
            get {
                return ResourceManager.GetString("mes_1102", resourceCulture);
            }
        }
        
        internal static string mes_1103 {
            get {
                return ResourceManager.GetString("mes_1103", resourceCulture);
            }
        }
        
        internal static string mes_1201 {
            get {
                return ResourceManager.GetString("mes_1201", resourceCulture);
            }
        }
        
        internal static string mes_1202 {
            get {
                return ResourceManager.GetString("mes_1202", resourceCulture);
            }
        }
        
        internal static string mes_1203 {
            get {
                return ResourceManager.GetString("mes_1203", resourceCulture);
            }
        }
        
        internal static string mes_1204 {
            get {
                return ResourceManager.GetString("mes_1204", resourceCulture);
            }
        }
        
        internal static string mes_1205 {
            get {
                return ResourceManager.GetString("mes_1205", resourceCulture);
            }
        }
        
        internal static string mes_1206 {
            get {
                return ResourceManager.GetString("mes_1206", resourceCulture);
            }
        }
        
        internal static string mes_1207 {
            get {
                return ResourceManager.GetString("mes_1207", resourceCulture);
            }
        }
        
        internal static string mes_1208 {
            get {
                return ResourceManager.GetString("mes_1208", resourceCulture);
            }
        }
        
        internal static string mes_1209 {
            get {
                return ResourceManager.GetString("mes_1209", resourceCulture);
            }
        }
        
        internal static string mes_1210 {
            get {
                return ResourceManager.GetString("mes_1210", resourceCulture);
            }
        }
        
        internal static string mes_1211 {
            get {
                return ResourceManager.GetString("mes_1211", resourceCulture);
            }
        }
        
        internal static string mes_1212 {
            get {
                return ResourceManager.GetString("mes_1212", resourceCulture);
            }
        }
        
        internal static string mes_1213 {
            get {
                return ResourceManager.GetString("mes_1213", resourceCulture);
            }
        }
        
        internal static string mes_1214 {
            get {
                return ResourceManager.GetString("mes_1214", resourceCulture);
            }
        }
        
        internal static string mes_1215 {
            get {
                return ResourceManager.GetString("mes_1215", resourceCulture);
            }
        }
        
        internal static string mes_1216 {
            get {
                return ResourceManager.GetString("mes_1216", resourceCulture);
            }
        }
        
        internal static string mes_1217 {
            get {
                return ResourceManager.GetString("mes_1217", resourceCulture);
            }
        }
        
        internal static string mes_1218 {
            get {
                return ResourceManager.GetString("mes_1218", resourceCulture);
            }
        }
        
        internal static string mes_1219 {
            get {
                return ResourceManager.GetString("mes_1219", resourceCulture);
            }
        }
        
        internal static string mes_1220 {
            get {
                return ResourceManager.GetString("mes_1220", resourceCulture);
            }
        }
        
        internal static string mes_1221 {
            get {
                return ResourceManager.GetString("mes_1221", resourceCulture);
            }
        }
        
        internal static string mes_1222 {
            get {
                return ResourceManager.GetString("mes_1222", resourceCulture);
            }
        }
        
        internal static string mes_1223 {
            get {
                return ResourceManager.GetString("mes_1223", resourceCulture);
            }
        }
        
        internal static string mes_1224 {
            get {
                return ResourceManager.GetString("mes_1224", resourceCulture);
            }
        }
        
        internal static string mes_1225 {
            get {
                return ResourceManager.GetString("mes_1225", resourceCulture);
            }
        }
        
        internal static string mes_1226 {
            get {
                return ResourceManager.GetString("mes_1226", resourceCulture);
            }
        }
        
        internal static string mes_1227 {
            get {
                return ResourceManager.GetString("mes_1227", resourceCulture);
            }
        }
        
        internal static string mes_1228 {
            get {
                return ResourceManager.GetString("mes_1228", resourceCulture);
            }
        }
        
        internal static string mes_1229 {
            get {
                return ResourceManager.GetString("mes_1229", resourceCulture);
            }
        }
        
        internal static string mes_1230 {
            get {
                return ResourceManager.GetString("mes_1230", resourceCulture);
            }
        }
        
        internal static string mes_1231 {
            get {
                return ResourceManager.GetString("mes_1231", resourceCulture);
            }
        }
        
        internal static string mes_1232 {
            get {
                return ResourceManager.GetString("mes_1232", resourceCulture);
            }
        }
        
        internal static string mes_1301 {
            get {
                return ResourceManager.GetString("mes_1301", resourceCulture);
            }
        }
        
        internal static string mes_1302 {
            get {
                return ResourceManager.GetString("mes_1302", resourceCulture);
            }
        }
        
        internal static string mes_1303 {
            get {
                return ResourceManager.GetString("mes_1303", resourceCulture);
            }
        }
        
        internal static string mes_1304 {
            get {
                return ResourceManager.GetString("mes_1304", resourceCulture);
            }
        }
        
        internal static string mes_1305 {
            get {
                return ResourceManager.GetString("mes_1305", resourceCulture);
            }
        }
        
        internal static string mes_1306 {
            get {
                return ResourceManager.GetString("mes_1306", resourceCulture);
            }
        }
        
        internal static string mes_1701 {
            get {
                return ResourceManager.GetString("mes_1701", resourceCulture);
            }
        }
        
        internal static string mes_1702 {
            get {
                return ResourceManager.GetString("mes_1702", resourceCulture);
            }
        }
        
        internal static string mes_1703 {
            get {
                return ResourceManager.GetString("mes_1703", resourceCulture);
            }
        }
        
        internal static string mes_1704 {
            get {
                return ResourceManager.GetString("mes_1704", resourceCulture);
            }
        }
        
        internal static string mes_1705 {
            get {
                return ResourceManager.GetString("mes_1705", resourceCulture);
            }
        }
        
        internal static string mes_1706 {
            get {
                return ResourceManager.GetString("mes_1706", resourceCulture);
            }
        }
        
        internal static string mes_1707 {
            get {
                return ResourceManager.GetString("mes_1707", resourceCulture);
            }
        }
        
        internal static string mes_1708 {
            get {
                return ResourceManager.GetString("mes_1708", resourceCulture);
            }
        }
        
        internal static string mes_1709 {
            get {
                return ResourceManager.GetString("mes_1709", resourceCulture);
            }
        }
        
        internal static string mes_1710 {
            get {
                return ResourceManager.GetString("mes_1710", resourceCulture);
            }
        }
        
        internal static string mes_1711 {
            get {
                return ResourceManager.GetString("mes_1711", resourceCulture);
            }
        }
        
        internal static string mes_1712 {
            get {
                return ResourceManager.GetString("mes_1712", resourceCulture);
            }
        }
        
        internal static string mes_1713 {
            get {
                return ResourceManager.GetString("mes_1713", resourceCulture);
            }
        }
        
        internal static string mes_1714 {
            get {
                return ResourceManager.GetString("mes_1714", resourceCulture);
            }
        }
        
        internal static string mes_1715 {
            get {
                return ResourceManager.GetString("mes_1715", resourceCulture);
            }
        }
        
        internal static string mes_1716 {
            get {
                return ResourceManager.GetString("mes_1716", resourceCulture);
            }
        }
        
        internal static string mes_1801 {
            get {
                return ResourceManager.GetString("mes_1801", resourceCulture);
            }
        }
        
        internal static string mes_1802 {
            get {
                return ResourceManager.GetString("mes_1802", resourceCulture);
            }
        }
        
        internal static string mes_1803 {
            get {
                return ResourceManager.GetString("mes_1803", resourceCulture);
            }
        }
        
        internal static string mes_2001 {
            get {
                return ResourceManager.GetString("mes_2001", resourceCulture);
            }
        }
        
        internal static string mes_2002 {
            get {
                return ResourceManager.GetString("mes_2002", resourceCulture);
            }
        }
        
        internal static string mes_2003 {
            get {
                return ResourceManager.GetString("mes_2003", resourceCulture);
            }
        }
        
        internal static string mes_2004 {
            get {
                return ResourceManager.GetString("mes_2004", resourceCulture);
            }
        }
        
        internal static string mes_2005 {
            get {
                return ResourceManager.GetString("mes_2005", resourceCulture);
            }
        }
        
        internal static string mes_2006 {
            get {
                return ResourceManager.GetString("mes_2006", resourceCulture);
            }
        }
        
        internal static string mes_2007 {
            get {
                return ResourceManager.GetString("mes_2007", resourceCulture);
            }
        }
        
        internal static string mes_2008 {
            get {
                return ResourceManager.GetString("mes_2008", resourceCulture);
            }
        }
        
        internal static string mes_2009 {
            get {
                return ResourceManager.GetString("mes_2009", resourceCulture);
            }
        }
        
        internal static string mes_2101 {
            get {
                return ResourceManager.GetString("mes_2101", resourceCulture);
            }
        }
        
        internal static string mes_2300 {
            get {
                return ResourceManager.GetString("mes_2300", resourceCulture);
            }
        }
        
        internal static string mes_2301 {
            get {
                return ResourceManager.GetString("mes_2301", resourceCulture);
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap please_wait {
            get {
                object obj = ResourceManager.GetObject("please_wait", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TexTra_blue {
            get {
                object obj = ResourceManager.GetObject("TexTra_blue", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Icon のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon TexTra_blue_ico {
            get {
                object obj = ResourceManager.GetObject("TexTra_blue_ico", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Icon のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon TexTra_clear {
            get {
                object obj = ResourceManager.GetObject("TexTra_clear", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TexTra_cyan {
            get {
                object obj = ResourceManager.GetObject("TexTra_cyan", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Icon のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon TexTra_cyan_ico {
            get {
                object obj = ResourceManager.GetObject("TexTra_cyan_ico", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TexTra_cyan16 {
            get {
                object obj = ResourceManager.GetObject("TexTra_cyan16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TexTra_cyan48 {
            get {
                object obj = ResourceManager.GetObject("TexTra_cyan48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TexTra_green {
            get {
                object obj = ResourceManager.GetObject("TexTra_green", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Icon のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon TexTra_green_ico {
            get {
                object obj = ResourceManager.GetObject("TexTra_green_ico", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TexTra_orange {
            get {
                object obj = ResourceManager.GetObject("TexTra_orange", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Icon のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon TexTra_orange_ico {
            get {
                object obj = ResourceManager.GetObject("TexTra_orange_ico", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TexTra_pink {
            get {
                object obj = ResourceManager.GetObject("TexTra_pink", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Icon のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon TexTra_pink_ico {
            get {
                object obj = ResourceManager.GetObject("TexTra_pink_ico", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TexTra_purple {
            get {
                object obj = ResourceManager.GetObject("TexTra_purple", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Icon のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon TexTra_purple_ico {
            get {
                object obj = ResourceManager.GetObject("TexTra_purple_ico", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TexTra_red {
            get {
                object obj = ResourceManager.GetObject("TexTra_red", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Icon のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon TexTra_red_ico {
            get {
                object obj = ResourceManager.GetObject("TexTra_red_ico", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TexTra_white {
            get {
                object obj = ResourceManager.GetObject("TexTra_white", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Icon のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon TexTra_white_ico {
            get {
                object obj = ResourceManager.GetObject("TexTra_white_ico", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap TexTra_yellow {
            get {
                object obj = ResourceManager.GetObject("TexTra_yellow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Icon のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon TexTra_yellow_ico {
            get {
                object obj = ResourceManager.GetObject("TexTra_yellow_ico", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
