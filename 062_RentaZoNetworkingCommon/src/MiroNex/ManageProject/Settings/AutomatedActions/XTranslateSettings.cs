/*
 * Immutable settings for an automated XTranslate action. They hold the scenario to run, whether
 * context ids are used, the selected source type, whether empty translations are inserted, the
 * expected state afterwards, and whether rows are locked automatically. The scope goes to
 * AutomatedActionSettingsBase, and the constructor copies every other value once.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class XTranslateSettings : AutomatedActionSettingsBase {
		[DataMember] public readonly XTranslateScenario XTranslateScenario;
		[DataMember] public readonly bool WorkWithContextIds;
		[DataMember] public readonly XTranslateSourceFilter SelectedSourceType;
		[DataMember] public readonly bool InsertEmptyTanslations;
		[DataMember] public readonly ExpectedFinalTranslationState ExpectedStateAfterXtranslate;
		[DataMember] public readonly bool AutoLock;
		
		public XTranslateSettings(AutomatedActionScope scope, XTranslateScenario xTranslateScenario, bool workWithContextIds, XTranslateSourceFilter selectedSourceType, bool insertEmptyTanslations, ExpectedFinalTranslationState expectedStateAfterXtranslate, bool autoLock) : base(scope) {
			this.XTranslateScenario = xTranslateScenario;
			this.WorkWithContextIds = workWithContextIds;
			this.SelectedSourceType = selectedSourceType;
			this.InsertEmptyTanslations = insertEmptyTanslations;
			this.ExpectedStateAfterXtranslate = expectedStateAfterXtranslate;
			this.AutoLock = autoLock;
		}
	}
}
