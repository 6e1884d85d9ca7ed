/*
 * Switches for fragment assembly during pretranslation. Five flags pick the sources to draw on, a
 * coverage type and a minimum coverage set the threshold, and two flags cover excluding the source
 * and changing case.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.PreTranslate {

	[DataContract]
	public class FragmentAssemblyOptions {

		[DataMember]
		public bool IncludeTB { get; set; }

		[DataMember]
		public bool IncludeVeldeVik { get; set; }

		[DataMember]
		public bool IncludeNumber { get; set; }

		[DataMember]
		public bool IncludeNonTrans { get; set; }

		[DataMember]
		public bool IncludeFrag { get; set; }

		[DataMember]
		public MatchCoverageType CoverageType { get; set; }

		[DataMember]
		public int MinCoverage { get; set; }

		[DataMember]
		public bool ExcludeSource { get; set; }

		[DataMember]
		public bool ChangeCase { get; set; }
	}
}
