/*
 * Two flags saying whether a bilingual file and the source document are sent, set once in the
 * constructor next to the scope passed to AutomatedActionSettingsBase; both may be false together.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class LTExportSettings : AutomatedActionSettingsBase
	{
		[DataMember]
		public bool SendBilingualFile { get; private set; }

		[DataMember]
		public bool SendSourceDocument { get; private set; }

		public LTExportSettings(AutomatedActionScope scope, bool sendBilingualFile, bool sendSourceDocument)
			: base(scope)
		{
			SendBilingualFile = sendBilingualFile;
			SendSourceDocument = sendSourceDocument;
		}
	}
}
