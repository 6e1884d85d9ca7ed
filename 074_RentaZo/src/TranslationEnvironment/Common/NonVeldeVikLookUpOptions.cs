using System;

namespace RentaZo.TranslationEnvironment.Common
{
    public class NonVeldeVikLookUpOptions
    {
        public readonly bool PerformOnOriginalView;

        public readonly bool? IsCCJKLanguage;

        public readonly bool? UseExactMatches;

        [System.Runtime.Serialization.OptionalField]
        public readonly Guid[] NonTransResourceFilter;

        /// <param name="performOnOriginalView">Determines whether to look up source subsegments on the current original segment or the final segment</param>
        /// <param name="IsCCJKLanguage">null=no CCJK options as code did not set it, true/false=options</param>
        public NonVeldeVikLookUpOptions(
            bool performOnOriginalView,
            bool? IsCCJKLanguage = null,
            bool? useExactMatches = null,
            Guid[] nonTransResourceFilter = null )
        {
            this.PerformOnOriginalView = performOnOriginalView;
            this.IsCCJKLanguage = IsCCJKLanguage;
            this.UseExactMatches = useExactMatches;
            this.NonTransResourceFilter = nonTransResourceFilter;
        }
    }
}
