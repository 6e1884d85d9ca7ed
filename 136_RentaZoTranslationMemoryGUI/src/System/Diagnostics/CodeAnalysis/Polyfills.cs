namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// Specifies that null is allowed as an input even if the corresponding type disallows it.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, Inherited = false)]
    internal sealed class AllowNullAttribute : Attribute
    {
        /// <summary>
        /// Recognised by name by the compiler's nullable analysis, so it must keep this namespace
        /// and name.
        /// </summary>
        public AllowNullAttribute() { }
    }

    /// <summary>
    /// Indicates that the specified parameter expects a constant.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    internal sealed class ConstantExpectedAttribute : Attribute
    {
        /// <summary>
        /// Min and Max bound the constant an analyzer will accept; null leaves that side unbounded.
        /// </summary>
        public object? Min { get; set; }

        public object? Max { get; set; }
    }

    /// <summary>
    /// Specifies that a method will never return under any circumstance.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class DoesNotReturnAttribute : Attribute
    {
    }

    /// <summary>
    /// Specifies that when a method returns ReturnValue, the parameter may be null even if the corresponding type disallows it.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    internal sealed class MaybeNullWhenAttribute : Attribute
    {
        /// <summary>
        /// The parameter may be null only when the method returns this value, as with the out value
        /// of a TryGet pattern returning false.
        /// </summary>
        public MaybeNullWhenAttribute(bool returnValue)
        {
            ReturnValue = returnValue;
        }

        public bool ReturnValue { get; }
    }

    /// <summary>
    /// Specifies that when a method returns ReturnValue, the parameter will not be null even if the corresponding type allows it.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    internal sealed class NotNullWhenAttribute : Attribute
    {
        /// <summary>
        /// When the method returns this value the compiler treats the argument as checked for null
        /// afterwards.
        /// </summary>
        public NotNullWhenAttribute(bool returnValue)
        {
            ReturnValue = returnValue;
        }

        public bool ReturnValue { get; }
    }

    /// <summary>
    /// Specifies that the attributed constructor sets all required members of the type.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    internal sealed class SetsRequiredMembersAttribute : Attribute
    {
        /// <summary>Initializes a new instance of the <see cref="SetsRequiredMembersAttribute"/> class.</summary>
        public SetsRequiredMembersAttribute()
        {
        }
    }
}
