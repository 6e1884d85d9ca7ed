namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Indicates the language version when ref safety rules were introduced.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : System.Attribute
    {
        /// <summary>
        /// The compiler reads this to choose which ref safety rules apply to the module.
        /// </summary>
        public readonly int Version;

        /// <summary>
        /// Only one instance is allowed per module, and it is not inherited.
        /// </summary>
        public RefSafetyRulesAttribute(int version)
        {
            this.Version = version;
        }
    }
}
