using RentaZo.MTInterfaces;

namespace RentaZo.TexTraMT
{
    /// <summary>
    /// The plug-in's texts from the host's string tables (under the plug-in's id); a text no table holds comes back as
    /// its key ("MTPlugin.TexTraMT.&lt;key&gt;"), and the plug-in's own resources are used instead (ModuleUtils).
    /// </summary>
    internal class LocalizationHelper
    {
        public static LocalizationHelper Instance { get; } = new LocalizationHelper();

        private IEnvironment environment;

        public void SetEnvironment(IEnvironment environment)
        {
            this.environment = environment;
        }

        public string GetResourceString(string key)
        {
            string text = environment?.GetResourceString(TexTraPluginDirector.PluginId, key);
            return string.IsNullOrEmpty(text) ? "MTPlugin." + TexTraPluginDirector.PluginId + "." + key : text;
        }
    }
}
