using System;
using RentaZo.Common;
using RentaZo.MTInterfaces;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// Settings of the export automatic action above the server.
    /// </summary>
    [Serializable]
    [Obsolete("Language Terminal is not supported anymore, but keep it for compatibility.")]
    public class ServerLTExportSettings : AutomatedActionSettingsBase
    {
        /// <summary>
        /// Send bilingual file to Langauge Terminal.
        /// </summary>
        public bool SendBilingualFile;

        /// <summary>
        /// Send source document to Language Terminal.
        /// </summary>
        public bool SendSourceDocument;

        /// <summary>
        /// Export bilingual file to CTB folder.
        /// </summary>
        public ServerLTExportSettings() : this(AutomatedActionScopes.Documents) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="scope">Scope of the action.</param>
        public ServerLTExportSettings(AutomatedActionScopes scope)
            : base(scope)
        { }

        /// <summary>
        /// Clone this setting settings object.
        /// </summary>
        /// <returns>New copy of this class.</returns>
        public override AutomatedActionSettingsBase Clone()
        {
            // The copy is built from Scope alone, so its two flags start at their default values.
            return new ServerLTExportSettings(Scope);
        }

        /// <summary>
        /// Check the identity of 2 settings objects.
        /// </summary>
        /// <param name="originalData">Compared settings object.</param>
        /// <returns>True, we are identical.</returns>
        public override bool IsTheSame(AutomatedActionSettingsBase originalData)
        {
            ServerLTExportSettings originalSettings = originalData as ServerLTExportSettings;
            // Only the type and the base comparison decide equality here. SendBilingualFile and
            // SendSourceDocument play no part.
            return originalSettings != null && base.IsTheSame(originalData);
        }

        /// <summary>
        /// Export should be always configured with a specified path. Empty is not an option.
        /// </summary>
        public override bool IsEmpty
        {
            // This is always false, so the action is never considered unset.
            get { return false; }
        }
    }
}
