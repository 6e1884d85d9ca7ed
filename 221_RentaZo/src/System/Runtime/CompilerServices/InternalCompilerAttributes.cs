/*
 * Defines, inside the System namespaces, attributes that the C# compiler and analyzers find by
 * full name. This lets features such as interpolated string handlers, module initializers,
 * required members, overload priority and nullable flow annotations work on target frameworks that
 * lack these types. Each one is internal, so it does not clash with the same type from another
 * assembly.
 */
namespace System.Runtime.CompilerServices
{
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class InterpolatedStringHandlerAttribute : System.Attribute { }

    /// <summary>
    /// Marks a method that the runtime calls once when the module loads.
    /// </summary>
    [System.AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class ModuleInitializerAttribute : Attribute;

    /// <summary>
    /// When overloads tie, the one with the higher Priority is chosen.
    /// </summary>
    [System.AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class OverloadResolutionPriorityAttribute(int priority) : Attribute
    {
        /// <summary>Gets the priority of the attributed member.</summary>
        public int Priority { get; } = priority;
    }

    /// <summary>
    /// Placed on members declared required; SetsRequiredMembers on a constructor tells the compiler
    /// that constructor sets them.
    /// </summary>
    [System.AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class RequiredMemberAttribute : Attribute;
}

namespace System.Diagnostics.CodeAnalysis
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class AllowNullAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class ConstantExpectedAttribute : Attribute
    {
        /// <summary>
        /// Min and Max bound the constant an analyzer expects for the parameter.
        /// </summary>
        public object? Min { get; set; }

        public object? Max { get; set; }
    }

    /// <summary>
    /// Tells nullable analysis that code after a call to the method is unreachable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class DoesNotReturnAttribute : Attribute { }

    /// <summary>
    /// For nullable analysis, the argument may be null when the method returns ReturnValue;
    /// NotNullWhen states the reverse.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class MaybeNullWhenAttribute(bool returnValue) : Attribute
    {
        public bool ReturnValue { get; } = returnValue;
    }

    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class NotNullWhenAttribute(bool returnValue) : Attribute
    {
        public bool ReturnValue { get; } = returnValue;
    }

    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class SetsRequiredMembersAttribute : Attribute;
}
