using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    /// <summary>
    /// Datacontract that is used in calls of <see cref="ResourceWeb.Execute"/> or <see cref="ResourceWeb.BeginExecute"/>
    /// where only settings LTM need to be defined:
    /// UpdateTmSettings
    /// </summary>
    [DataContract]
    public class TMUpdateSettingsParams
    {
        /// <summary>
        /// True if the target LTM should be read-only.
        /// </summary>
        [DataMember]
        public readonly bool IsReadOnly;

        /// <summary>
        /// Is the prefix index or the postfix index smaller for the target LTM?
        /// </summary>
        [DataMember]
        public readonly TMOptimizationPreference OptimizationPreference;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="isReadOnly">Should the target LTM be read-only?</param>
        /// <param name="optimizationPreference">Is the prefix index or the postfix index smaller for the target LTM?</param>
        public TMUpdateSettingsParams(bool isReadOnly, TMOptimizationPreference optimizationPreference)
        {
            // These two settings are sent together, so both must be supplied on every update.
            IsReadOnly = isReadOnly;
            OptimizationPreference = optimizationPreference;
        }
    }
}
