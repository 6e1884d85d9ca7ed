/*
 * Declares compiler-recognised attribute types under their System namespaces, so that language
 * features such as module initializers, interpolated string handlers, required members, overload
 * priority and nullable flow analysis compile against frameworks that lack these types. Each type
 * is internal, sealed and excluded from code coverage.
 */
#pragma warning disable
namespace System.Runtime.CompilerServices
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// The compiler calls a static method marked with this attribute when the module loads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class ModuleInitializerAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false, AllowMultiple = false)]
    [ExcludeFromCodeCoverage]
    sealed class InterpolatedStringHandlerAttribute : Attribute { }

    /// <summary>
    /// Emitted by the compiler on types and members that declare required members.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    [ExcludeFromCodeCoverage]
    sealed class RequiredMemberAttribute : Attribute { }

    /// <summary>
    /// Among applicable overloads, the compiler prefers the one with the higher Priority.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    [ExcludeFromCodeCoverage]
    sealed class OverloadResolutionPriorityAttribute(int priority) : Attribute { public int Priority { get; } = priority; }
}

namespace System.Diagnostics.CodeAnalysis
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Analyzers expect a constant argument for this parameter, optionally within Min and Max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class ConstantExpectedAttribute : Attribute { public object? Min { get; set; } public object? Max { get; set; } }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class AllowNullAttribute : Attribute;

    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class DoesNotReturnAttribute : Attribute;

    /// <summary>
    /// Parameter may be null when the method returns the given value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class MaybeNullWhenAttribute(bool returnValue) : Attribute { public bool ReturnValue { get; } = returnValue; }

    /// <summary>
    /// Parameter is not null when the method returns the given value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class NotNullWhenAttribute(bool returnValue) : Attribute { public bool ReturnValue { get; } = returnValue; }

    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class SetsRequiredMembersAttribute : Attribute { }
}
