namespace RentaZo.SystranMT.Properties
{
    /// <summary>
    /// The application settings the generated SOAP client (Systran/SystranTranslationWebService.cs) reads its default
    /// address from (not in the part): no default server; the session and the options set the address of the plug-in's
    /// settings.
    /// </summary>
    internal sealed class Settings
    {
        public static Settings Default { get; } = new Settings();

        public string RentaZo_SystranMT_Systran_SystranTranslationWebService => "";
    }
}
