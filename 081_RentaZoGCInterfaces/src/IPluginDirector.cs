using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;

namespace RentaZo.GCInterfaces
{
    /// <summary>
    /// Entry point of a grammar checker add-on: reports supported languages, identity and icons,
    /// shows options, and creates one engine per language.
    /// </summary>
    public interface IPluginDirector : IModule, IModuleEx
    {
        /// <summary>
        /// Write-only: the host supplies the environment and the plugin keeps it.
        /// </summary>
        IEnvironment Environment { set; }

        /// <summary>
        /// Checked before CreateEngine is called for a language.
        /// </summary>
        bool IsLanguageSupported(string langName);

        /// <summary>
        /// The big icon for grammar checker plugin as a whole.
        /// </summary>
        System.Drawing.Image DisplayIcon { get; }

        /// <summary>
        /// The grammar checker plugin's name as it will appear in the GUI.
        /// </summary>
        string FriendlyName { get; }

        /// <summary>
        /// A stable string used as the grammar checker's ID.
        /// </summary>
        string PluginID { get; }

        /// <summary>
        /// The plugin's copyright text.
        /// </summary>
        string CopyrightText { get; }

        /// <summary>
        /// Shows the grammar checker's options dialog on top of the specified form.
        /// </summary>
        /// <param name="parentForm">The form that is supposed to own the options dialog.</param>
        void ShowOptionsForm(Form parentForm);

        /// <summary>
        /// Creates the a grammar checker engine for the specified language.
        /// </summary>
        /// <param name="langName">The name of the language in which the checks should be performed. Eg. "en-US"</param>
        IEngine CreateEngine(string langName);
    }
}
