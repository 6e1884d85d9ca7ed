using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Provides access to the state mapping to use in SDLXLIFF exports
    /// </summary>
    public interface ISDLXLiffConverterConfig
    {
        /// <summary>
        /// Mapping between SDLXLIFF states and the tool's own states that is used on export.
        /// </summary>
        IEnumerable<SDLXliffRentaZoStateMapping> GetExportStateMapping();
    }
}
