/*
 * Five independent flags for an export action, set once in the constructor beside the scope held
 * by AutomatedActionSettingsBase. No rule ties the three LT content flags to DeliverToLT, so they
 * keep whatever values are passed even when DeliverToLT is false.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class ExportSettings : AutomatedActionSettingsBase
	{
		[DataMember]
		public bool DeliverToLT { get; private set; }

		[DataMember]
		public bool LTBilingualFile { get; private set; }

		[DataMember]
		public bool LTExportedTranslation { get; private set; }

		[DataMember]
		public bool LTSourceDocument { get; private set; }

		[DataMember]
		public bool ExportTranslationsStoredPath { get; private set; }

		/// <summary>
		/// Arguments map by position to the properties of the same names; swapping two bools still
		/// compiles and stores them in the wrong members.
		/// </summary>
		public ExportSettings(AutomatedActionScope scope, bool deliverToLT, bool lTBilingualFile, bool lTExportedTranslation, bool lTSourceDocument, bool exportTranslationsStoredPath)
			: base(scope)
		{
			DeliverToLT = deliverToLT;
			LTBilingualFile = lTBilingualFile;
			LTExportedTranslation = lTExportedTranslation;
			LTSourceDocument = lTSourceDocument;
			ExportTranslationsStoredPath = exportTranslationsStoredPath;
		}
	}
}
