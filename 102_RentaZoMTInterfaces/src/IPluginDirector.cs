using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.CoreStructures;

namespace RentaZo.MTInterfaces {
    /// <summary>
    /// A back-end plugin providing MT services.  Add to rentaZo using Tools>Options>Machine translation providers
    /// </summary>
    public interface IPluginDirector {
        /// <summary>
        /// Get a live handle to the parent's environment, before IsAvailable/EngineChanged calls.
        /// </summary>
        IEnvironment Environment { set; }
        /// <summary>
        /// Called only during plugin loading! See help/develop/configuring/mtpp.html.  The returned bool value is only persisted once.
        /// </summary>
        bool IsLanguagePairSupported(string srcLangName, string trgLangName);
        /// <summary>
        /// Gets the icon to be put next to usages of this plugin.  Can be null.
        /// </summary>
        Image DisplayIcon { get; }
        /// <summary>
        /// Gets the friendly name of this plugin.  We know you're proud of it, so do give it a decent name :)
        /// </summary>
        string FriendlyName { get; }
        /// <summary>
        /// Gets the unique ID of this plugin type, e.g. "", "Provider.Google".
        /// </summary>
        string PluginID { get; }
        /// <summary>
        /// Gets the vendor name and copyright information for display.
        /// </summary>
        string CopyrightText { get; }
        /// <summary>
        /// Gets a value indicating whether this plugin can be used in batch MT (e.g. pre-translate).
        /// </summary>
        bool BatchSupported { get; }
        /// <summary>
        /// Gets a value indicating whether this plugin can be used in interactive MT (e.g. show suggestion for current segm).
        /// </summary>
        bool InteractiveSupported { get; }
        /// <summary>
        /// Show options form (D)
        /// </summary>
        /// <param name="parentForm">Parent for the options form</param>
        void ShowOptionsForm(Form parentForm);
        /// <summary>
        /// Create an MT Engine Session (if dontUseEngineSessions==False). A session is simply a set of source and trg language ids.
        /// </summary>
        /// <param name="srcLangName">source language string id</param>
        /// <param name="trgLangName">target language string id</param>
        /// <returns>IEngine implementer (in the given engine session scope)</returns>
        IEngine CreateEngine(string srcLangName, string trgLangName);
    }
}
