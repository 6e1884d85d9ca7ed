/*
 * Immutable settings for an automated LT export action with two switches: whether to send the
 * bilingual file and whether to send the source document. The scope is passed to the base class.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions {
	[DataContract]
	public class LTExportSettings : AutomatedActionSettingsBase {
		[DataMember] public readonly bool SendBilingualFile;
		[DataMember] public readonly bool SendSourceDocument;

		public LTExportSettings(AutomatedActionScope scope, bool sendBilingualFile, bool sendSourceDocument) : base(scope) {
			this.SendBilingualFile = sendBilingualFile;
			this.SendSourceDocument = sendSourceDocument;
		}
	}
}
