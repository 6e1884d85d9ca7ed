using RentaZo.MTInterfaces;

namespace RentaZo.TranslationEnvironment.MT
{
    /// <summary>
    /// Describes a MT plugin.
    /// </summary>
	public class MTPluginInfo
	{
        /// <summary>
        /// A new plugin starts enabled.
        /// </summary>
        public MTPluginInfo(IPluginDirector director)
        {
            Enabled = true;
            Director = director;
        }

        /// <summary>
        /// Is the plugin enabled?
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Plugin director.
        /// </summary>
        public IPluginDirector Director { get; set; }
    }
}
