namespace RentaZo.Controls.Properties {
    /// <summary>
    ///   Ez egy erősen típusos erőforrásosztály, amelyet például a lefordított karakterláncok kezelésére használhat.
    /// </summary>
    // Az osztályt a ResGen vagy az Új fájl gomb bevagy kivonása a ResGen hozza létre
    // egy MSBuild-folyamaton keresztül, vagy a Visual Studio használja az ResXFileCodeGenerator programot
    // a Visual Studióhoz készítve.
    // To add or remove a member, edit your .ResX file then re-run ResGen
    // with the /str option, or rebuild your VS project.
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
        ///   Az osztály által használt, a gyorsítótárazott ResourceManager példány visszaadása.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RentaZo.Controls.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Minden erőforrás-keresés határozott kultúrainformációinak felülírása
        ///   az aktuális szál CurrentUICulture tulajdonságán.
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
        ///   Egy olyan lokalizált erőforrást adja vissza, amelynek típusa System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Error_64 {
            get {
                object obj = ResourceManager.GetObject("Error_64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
