using System;
using RentaZo.CoreStructures;

namespace RentaZo.MTInterfaces {
    /// <summary>
    /// rentaZo 4.0 environment helper: complicated utility functions, since rentaZo has its own implementation of TMX parsing.
    /// </summary>
	public interface IEnvironment {
        /// <summary>
        /// rentaZo language id (see System.Globalization.CultureInfo.Name)
        /// </summary>
        string UILang { get; }
        /// <summary>
        /// Parse a TMX segment using official rentaZo TMX segment parsers. Do use this function!
        /// </summary>
        /// <param name="str">String representation of TMX segment including segment element.</param>
        /// <returns>Parsed Segment object or null</returns>
		Segment ParseTMXSeg(string str);
        /// <summary>
        /// Write a TMX segment using official rentaZo TMX segment writers. Do use this function!.
        /// </summary>
        /// <param name="seg">Segment object</param>
        /// <returns>String representation of the segment object</returns>
		string WriteTMXSeg(Segment seg);
        /// <summary>
        /// Tell rentaZo to poll again IsAvailable. Eventually it will also call the EngineChanged events.
        /// </summary>
        void PluginAvailabilityChanged();
        /// <summary>
        /// Get a pre-translated, rentaZo localized string resource
        /// </summary>
        /// <param name="pluginId">PlugInID of the parent provider (MT, TM, etc.)</param>
        /// <param name="key">string key</param>
        /// <returns>UI language specific, rentaZo localized string resource string.</returns>
        string GetResourceString(string pluginId, string key);
    }
}
