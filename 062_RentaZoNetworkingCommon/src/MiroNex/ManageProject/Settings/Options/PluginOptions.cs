/*
 * Holds four plugin switches for the project, worded as enabled flags: machine translation,
 * local-copy machine translation changes, terminology and translation memory.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options
{
    [DataContract]
    public class PluginOptions
    {
        /// <summary>
        /// TemplateWorkflowSettings words comparable switches as Disabled flags, so check the sense
        /// of each value when moving it between the two types.
        /// </summary>
        [DataMember]
        public readonly bool MachineTranslationPluginsEnabled;
        [DataMember]
        public readonly bool LocalCopyMachineTranslationChangeEnabled;
        [DataMember]
        public readonly bool TerminologyPluginsEnabled;
        [DataMember]
        public readonly bool TranslationMemoryPluginsEnabled;

        public PluginOptions(bool machineTranslationPluginsEnabled, bool localCopyMachineTranslationChangeEnabled, bool terminologyPluginsEnabled, bool translationMemoryPluginsEnabled)
        {
            MachineTranslationPluginsEnabled = machineTranslationPluginsEnabled;
            LocalCopyMachineTranslationChangeEnabled = localCopyMachineTranslationChangeEnabled;
            TerminologyPluginsEnabled = terminologyPluginsEnabled;
            TranslationMemoryPluginsEnabled = translationMemoryPluginsEnabled;
        }
    }
}
