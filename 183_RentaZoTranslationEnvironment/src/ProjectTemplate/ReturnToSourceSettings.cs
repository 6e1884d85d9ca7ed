/*
 * Settings for the return-to-source action, which hold only the scope from the base class. Clone
 * carries just the scope, and IsEmpty reports true.
 */
using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class ReturnToSourceSettings : AutomatedActionSettingsBase
    {

        public ReturnToSourceSettings()
            : this(AutomatedActionScopes.Documents)
        {
        }

        public ReturnToSourceSettings(AutomatedActionScopes scope)
            : base(scope)
        {

        }

        public override AutomatedActionSettingsBase Clone()
        {
            return new ReturnToSourceSettings(this.Scope);
        }

        /// <summary>
        /// Unlike the other action settings here, this one reports itself as empty, because it has
        /// no options of its own.
        /// </summary>
        public override bool IsEmpty => true;
    }
}
