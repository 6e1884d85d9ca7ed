/*
 * Holds the options for an automated action over number-only segments: a set of boolean switches,
 * a list of ImmersiveNumberSettings and a status value. The scope constructor fills in the
 * defaults, and the parameterless constructor forwards to it with the Documents scope. Clone and
 * IsTheSame both go through every field, so a field added here has to be added to both or copies
 * and change detection will drift apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class PopulateNumberOnlySegmentsSettings : AutomatedActionSettingsBase {
        public bool SegmentsWithMultipleNumbers;
        public bool SegmentsWithNonAlfaExtra;
        public bool UnconfirmedRowsWithText;
        public bool UseVeldevik;
        public bool UseNumbers;
        public bool UseNonTransExactMatching;
        public bool LockRows;
        /// <summary>
        /// Clone puts the same elements into a new list, so adding or removing entries on a copy
        /// leaves the original alone. IsTheSame uses SequenceEqual, so order matters and elements
        /// are compared with their default equality. A null list would make both methods throw.
        /// </summary>
        public List<ImmersiveNumberSettings> NumberSettings;
        /// <summary>
        /// The new status of the segment after the action.
        /// </summary>
        public ushort NewStatus;

        /// <summary>
        /// Forwarding to the scope constructor means a settings object built without a scope gets
        /// the same defaults, with Documents as its scope.
        /// </summary>
        public PopulateNumberOnlySegmentsSettings() 
            : this(AutomatedActionScopes.Documents) {}
        public PopulateNumberOnlySegmentsSettings(AutomatedActionScopes scope)
            : base(scope)
        {
            this.SegmentsWithMultipleNumbers = true;
            this.SegmentsWithNonAlfaExtra = true;
            this.UnconfirmedRowsWithText = false;
            this.UseVeldevik = false;
            this.UseNumbers = true;
            this.UseNonTransExactMatching = false;
            this.LockRows = true;
            this.NumberSettings = new List<ImmersiveNumberSettings>();
            this.NewStatus = 3000;
        }

        /// <summary>
        /// Passing Scope to the constructor keeps the scope, and the initializer then overwrites
        /// every default the constructor set.
        /// </summary>
        public override AutomatedActionSettingsBase Clone()
        {
            return new PopulateNumberOnlySegmentsSettings(Scope)
            {
                SegmentsWithMultipleNumbers = this.SegmentsWithMultipleNumbers,
                SegmentsWithNonAlfaExtra = this.SegmentsWithNonAlfaExtra,
                UnconfirmedRowsWithText = this.UnconfirmedRowsWithText,
                UseVeldevik = this.UseVeldevik,
                UseNumbers = this.UseNumbers,
                UseNonTransExactMatching = this.UseNonTransExactMatching,
                LockRows = this.LockRows,
                NumberSettings = new List<ImmersiveNumberSettings>(this.NumberSettings),
                NewStatus = this.NewStatus,
            };
        }
        
        /// <summary>
        /// This returns false when the argument is null or of another settings type, and the base
        /// comparison runs before the field-by-field checks.
        /// </summary>
        public override bool IsTheSame(AutomatedActionSettingsBase originalData)
        {
            PopulateNumberOnlySegmentsSettings original = originalData as PopulateNumberOnlySegmentsSettings;
            return original != null
                && base.IsTheSame(originalData)
                && this.SegmentsWithMultipleNumbers == original.SegmentsWithMultipleNumbers
                && this.SegmentsWithNonAlfaExtra == original.SegmentsWithNonAlfaExtra
                && this.UnconfirmedRowsWithText == original.UnconfirmedRowsWithText
                && this.UseVeldevik == original.UseVeldevik
                && this.UseNumbers == original.UseNumbers
                && this.UseNonTransExactMatching == original.UseNonTransExactMatching
                && this.LockRows == original.LockRows
                && this.NumberSettings.SequenceEqual(original.NumberSettings)
                && this.NewStatus == original.NewStatus;
        }
        
        /// <summary>
        /// The action always counts as having settings, so it is never treated as empty.
        /// </summary>
        public override bool IsEmpty { get { return false; } }
    }
}
