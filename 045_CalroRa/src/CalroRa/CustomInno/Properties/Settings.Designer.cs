namespace CalroRa.CustomInno.Properties
{
    /// <summary>
    /// Настройки.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// дефолтна инстанция.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Добавя стойност.
        /// </summary>
        /// <value>.</value>
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }
}
