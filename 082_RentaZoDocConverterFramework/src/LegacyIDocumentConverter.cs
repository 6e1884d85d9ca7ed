namespace RentaZo.DocConverterFramework.Legacy
{
    /// <summary>
    /// The older converter contract that the older ConverterBase (src/ConverterBase.cs, this namespace) implements: the
    /// converter of this generation made its own settings control. Written from its calls in the older
    /// DocumentConverterConfigurationBase.GetControl (no file holds it; 148's Sdk.IDocumentConverter is the current one,
    /// whose configuration is 148's DocumentConverterConfigurationBase).
    /// </summary>
    public interface IDocumentConverter
    {
        DocumentConverterConfigurationBase Configuration { get; set; }

        ConverterConfiguratorControlBase CreateConfigControl(string fileName, string[] fileNames = null);

        ConverterConfiguratorControlBase GetConfigControl();
    }
}
