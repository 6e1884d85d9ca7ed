namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Indicates that the attributed type is to be used as an interpolated string handler.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class InterpolatedStringHandlerAttribute : Attribute
    {
        /// <summary>
        /// The compiler recognises this attribute by its full name in
        /// System.Runtime.CompilerServices, so the namespace and class name must stay exactly as
        /// written.
        /// </summary>
        public InterpolatedStringHandlerAttribute()
        {
        }
    }

    /// <summary>
    /// Indicates that a method is a module initializer.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
        /// <summary>
        /// A method marked with this must be static, parameterless and return void; it runs once
        /// when the module first loads.
        /// </summary>
        public ModuleInitializerAttribute()
        {
        }
    }

    /// <summary>
    /// Specifies the priority of a member in overload resolution.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    internal sealed class OverloadResolutionPriorityAttribute : Attribute
    {
        /// <summary>
        /// Higher values win when overloads are otherwise equally good; the default for unmarked
        /// members is zero.
        /// </summary>
        public OverloadResolutionPriorityAttribute(int priority)
        {
            Priority = priority;
        }

        public int Priority { get; }
    }

    /// <summary>
    /// Specifies that a type has required members or that a member is required.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    internal sealed class RequiredMemberAttribute : Attribute
    {
        /// <summary>
        /// Emitted by the compiler on types declaring required members; it is not meant to be
        /// applied by hand.
        /// </summary>
        public RequiredMemberAttribute()
        {
        }
    }
}
