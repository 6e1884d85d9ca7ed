namespace Microsoft.CodeAnalysis
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Attribute indicating that the current class is embedded.
    /// </summary>
    [CompilerGenerated]

#pragma warning disable CA1018 // Mark attributes with AttributeUsageAttribute
#pragma warning disable CA1813
    internal sealed class EmbeddedAttribute : Attribute
#pragma warning restore CA1813
#pragma warning restore CA1018 // Mark attributes with AttributeUsageAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmbeddedAttribute"/> class.
        /// </summary>
        public EmbeddedAttribute()
        {
        }
    }
}


namespace System.Runtime.CompilerServices
{
    using System;

    /// <summary>
    /// Attribute indicating that current class uses newer ref safety rules.
    /// </summary>
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
#pragma warning disable CA1018 // Mark attributes with AttributeUsageAttribute
#pragma warning disable CA1813 // Avoid unsealed attributes
    internal sealed partial class RefSafetyRulesAttribute : Attribute
#pragma warning restore CA1813 // Avoid unsealed attributes
#pragma warning restore CA1018 // Mark attributes with AttributeUsageAttribute
    {
        public readonly int Version;

        /// <summary>
        /// Initializes a new instance of the <see cref="RefSafetyRulesAttribute"/> class.
        /// </summary>
        /// <param name="ver">RefSafetyRules version.</param>
        public RefSafetyRulesAttribute(int ver)
        {
            this.Version = ver;
        }
    }
}
