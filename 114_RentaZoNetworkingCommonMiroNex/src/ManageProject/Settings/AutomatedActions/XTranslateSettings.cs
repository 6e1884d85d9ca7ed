/*
 * Settings for an automated XTranslate run: the scenario, whether context ids are used, the source
 * filter, whether empty translations are inserted, the expected final state and the AutoLock flag,
 * plus the scope kept by the base. The constructor sets every value once.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class XTranslateSettings : AutomatedActionSettingsBase
    {
        /// <summary>
        /// The property shares its name with its enum type, which C# resolves by context.
        /// </summary>
        [DataMember]
        public XTranslateScenario XTranslateScenario { get; private set; }
        [DataMember]
        public bool WorkWithContextIds { get; private set; }
        [DataMember]
        public XTranslateSourceFilter SelectedSourceType { get; private set; }
        /// <summary>
        /// Data member names default to property names, so renaming InsertEmptyTanslations would
        /// change its serialized name unless a Name is given to DataMember.
        /// </summary>
        [DataMember]
        public bool InsertEmptyTanslations { get; private set; }
        [DataMember]
        public ExpectedFinalTranslationState ExpectedStateAfterXtranslate { get; private set; }
        [DataMember]
        public bool AutoLock { get; private set; }

        public XTranslateSettings(AutomatedActionScope scope,
                                  XTranslateScenario xTranslateScenario,
                                  bool workWithContextIds,
                                  XTranslateSourceFilter selectedSourceType,
                                  bool insertEmptyTanslations,
                                  ExpectedFinalTranslationState expectedStateAfterXtranslate,
                                  bool autoLock) : base(scope)
        {
            XTranslateScenario = xTranslateScenario;
            WorkWithContextIds = workWithContextIds;
            SelectedSourceType = selectedSourceType;
            InsertEmptyTanslations = insertEmptyTanslations;
            ExpectedStateAfterXtranslate = expectedStateAfterXtranslate;
            AutoLock = autoLock;
        }
    }
}
