namespace RentaZo.GCInterfaces
{
    /// <summary>
    /// Host-side information handed to a plugin through IPluginDirector.Environment.
    /// </summary>
    public interface IEnvironment
    {
        /// <summary>
        /// The current UI language. Examples: "EN-US", "HU-HU"
        /// </summary>
        string UILang { get; }
    }
}
