/*
 * Aggregates every pretranslation setting group: lookup, confirm/lock, versioning, auto
 * split/join, statistics and fragment assembly, each paired with the flag that enables it.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate {

	[DataContract]
	public class PreTranslateOptions {

		/// <summary>
		/// As a const this key is shared by all instances and is not part of the serialized
		/// contract.
		/// </summary>
		public const string DbKey = "WebNextUserPreTransProfileSettingsKey";

		[DataMember]
		public LookupOptions LookupOptions { get; set; }

		[DataMember]
		public ConfirmLockOptions ConfirmLockOptions { get; set; }

		[DataMember]
		public VersioningOptions VersioningOptions { get; set; }

		[DataMember]
		public bool AutoSplitJoin { get; set; }

		[DataMember]
		public AutoSplitJoinOptions AutoSplitJoinOptions { get; set; }

		[DataMember]
		public bool CreateReport { get; set; }

		[DataMember]
		public StatisticsOptions StatisticsOptions { get; set; }

		[DataMember]
		public bool UseFragmentAssembly { get; set; }

		[DataMember]
		public FragmentAssemblyOptions FragmentAssemblyOptions { get; set; }
	}
}
