/*
 * Stores each role's default change-tracking state as a plain int, so the settings serialize as
 * numbers. Two GetState overloads convert to and from ChangeTrackingDocumentSettings, mapping the
 * four enum values one to one. Clone and HasChanges let an editor keep a copy and compare the
 * edited settings against it.
 */
using RentaZo.CoreStructures;
using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class TemplateChangeTrackingProjectSettings
    {
        /// <summary>
        /// The stored fields hold these numbers, so renumbering them changes how already stored
        /// values map.
        /// </summary>
        public const int Off = 0;
        public const int On = 1;
        public const int AlwaysOff = 2;
        public const int AlwaysOn = 3;

        public TemplateChangeTrackingProjectSettings() { }

        /// <summary>
        /// settings must not be null, and an enum value outside the four known ones throws from
        /// GetState.
        /// </summary>
        public TemplateChangeTrackingProjectSettings(ChangeTrackingDocumentSettings settings)
        {
            DefaultStateForTranslator = GetState(settings.EnabledStateForTranslator);
            DefaultStateForReviewer1 = GetState(settings.EnabledStateForReviewer1);
            DefaultStateForReviewer2 = GetState(settings.EnabledStateForReviewer2);
            DefaultStateForPM = GetState(settings.EnabledStateForPM);
        }

        /// <summary>
        /// A field set directly to a number outside 0 to 3, such as 4, throws here rather than at
        /// the time it was set.
        /// </summary>
        public ChangeTrackingDocumentSettings GetChangeTrackingProjectSettings() =>
            new ChangeTrackingDocumentSettings()
            {
                EnabledStateForTranslator = GetState(DefaultStateForTranslator),
                EnabledStateForReviewer1 = GetState(DefaultStateForReviewer1),
                EnabledStateForReviewer2 = GetState(DefaultStateForReviewer2),
                EnabledStateForPM = GetState(DefaultStateForPM),
            };

        public TemplateChangeTrackingProjectSettings Clone()
        {
            return new TemplateChangeTrackingProjectSettings()
            {
                DefaultStateForTranslator = DefaultStateForTranslator,
                DefaultStateForReviewer1 = DefaultStateForReviewer1,
                DefaultStateForReviewer2 = DefaultStateForReviewer2,
                DefaultStateForPM = DefaultStateForPM,
            };
        }

        /// <summary>
        /// originalData must not be null; a difference in any one role returns true.
        /// </summary>
        public bool HasChanges(TemplateChangeTrackingProjectSettings originalData)
        {
            return DefaultStateForTranslator != originalData.DefaultStateForTranslator
                || DefaultStateForReviewer1 != originalData.DefaultStateForReviewer1
                || DefaultStateForReviewer2 != originalData.DefaultStateForReviewer2
                || DefaultStateForPM != originalData.DefaultStateForPM;
        }

        private int GetState(ChangeTrackingEnabledStates state)
        {
            switch (state)
            {
                case ChangeTrackingEnabledStates.Off: return Off;
                case ChangeTrackingEnabledStates.On: return On;
                case ChangeTrackingEnabledStates.AlwaysOff: return AlwaysOff;
                case ChangeTrackingEnabledStates.AlwaysOn: return AlwaysOn;
                default: throw new Exception("Unexpected case.");
            }
        }

        /// <summary>
        /// The case labels use the constants above, so this overload and its enum counterpart must
        /// stay mirrored for a round trip to return the same value.
        /// </summary>
        private ChangeTrackingEnabledStates GetState(int state)
        {
            switch (state)
            {
                case Off: return ChangeTrackingEnabledStates.Off;
                case On: return ChangeTrackingEnabledStates.On;
                case AlwaysOff: return ChangeTrackingEnabledStates.AlwaysOff;
                case AlwaysOn: return ChangeTrackingEnabledStates.AlwaysOn;
                default: throw new Exception("Unexpected case.");
            }
        }

        /// <summary>
        /// Each field starts at 0, the Off value, so a new instance maps every role to Off.
        /// </summary>
        public int DefaultStateForTranslator = 0;
        public int DefaultStateForReviewer1 = 0;
        public int DefaultStateForReviewer2 = 0;
        public int DefaultStateForPM = 0;
    }
}
