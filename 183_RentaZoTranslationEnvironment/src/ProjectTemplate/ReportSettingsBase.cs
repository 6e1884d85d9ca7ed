/*
 * Base for report action settings, with tag weights, character counting with spaces, word count
 * mode and a comment. It sets defaults on top of the scope base constructor and leaves Clone and
 * IsTheSame to subclasses.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public abstract class ReportSettingsBase : AutomatedActionSettingsBase
    {
        /// <summary>
        /// This and the next two fields are optional. Older data that lacks them loads as 0 or
        /// false, so IncludeSpacesInCharCounts then reads false even though the constructor sets
        /// true.
        /// </summary>
        [OptionalField]
        public double TagWordWeight;
        [OptionalField]
        public double TagCharWeight;
        [OptionalField]
        public bool IncludeSpacesInCharCounts;
        public short WordCountMode;
        public string Comment;

        public ReportSettingsBase(AutomatedActionScopes scope) : base(scope)
        {
            this.TagWordWeight = 0d;
            this.TagCharWeight = 0d;
            this.IncludeSpacesInCharCounts = true;
            this.WordCountMode = 1;
            this.Comment = string.Empty;
        }
    }
}
