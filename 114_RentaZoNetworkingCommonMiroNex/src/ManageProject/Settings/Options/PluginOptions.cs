/*
 * Holds four on and off switches for plugin kinds as a data contract, assigned once by the
 * constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options
{
	[DataContract]
	public class PluginOptions
	{
		[DataMember]
		public bool MachineTranslationPluginsEnabled { get; private set; }

		[DataMember]
		public bool LocalCopyMachineTranslationChangeEnabled { get; private set; }

		[DataMember]
		public bool TerminologyPluginsEnabled { get; private set; }

		[DataMember]
		public bool TranslationMemoryPluginsEnabled { get; private set; }

		/// <summary>
		/// All four parameters are bools, so arguments passed in the wrong order still compile and
		/// go unnoticed; named arguments guard against that.
		/// </summary>
		public PluginOptions(bool machineTranslationPluginsEnabled, bool localCopyMachineTranslationChangeEnabled, bool terminologyPluginsEnabled,
			bool translationMemoryPluginsEnabled)
		{
			MachineTranslationPluginsEnabled = machineTranslationPluginsEnabled;
			LocalCopyMachineTranslationChangeEnabled = localCopyMachineTranslationChangeEnabled;
			TerminologyPluginsEnabled = terminologyPluginsEnabled;
			TranslationMemoryPluginsEnabled = translationMemoryPluginsEnabled;
		}
	}
}
