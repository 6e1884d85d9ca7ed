namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Indicates that the specified method should be called immediately after an assembly's loading.
    /// </summary>
    /// <remarks>
    /// This attribute allows you to specify that a method is to be executed when its containing assembly is loaded.
    /// The method in question must be a static method accessible by the runtime, which takes no parameters and has no return value.
    /// </remarks>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.AttributeUsage(global::System.AttributeTargets.Method, Inherited = false)]
    internal sealed partial class ModuleInitializerAttribute : global::System.Attribute
    {
        /// <summary>Initializes a new instance of the <see cref="ModuleInitializerAttribute"/> class.</summary>
        public ModuleInitializerAttribute()
        {
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>Indicates the attributed constructor, method, or property is new and unused by existing consumers.</summary>
    /// <remarks>Attributed APIs are ignored by overload resolution unless the assembly targets C# 14 or later <em>and</em> prefers newly introduced overloads.</remarks>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.AttributeUsage(global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Property | global::System.AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    internal sealed partial class OverloadResolutionPriorityAttribute : global::System.Attribute
    {
        /// <summary>Initializes a new instance of the <see cref="OverloadResolutionPriorityAttribute"/> class.</summary>
        public OverloadResolutionPriorityAttribute(int priority)
        {
            // Stored only so tools reading the attribute can see the priority; the attribute
            // carries no behaviour of its own.
            Priority = priority;
        }

        /// <summary>Gets the specified priority.</summary>
        public int Priority { get; }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>Specifies that the attributed type is intended to be used as an interpolated string handler.</summary>
    [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed partial class InterpolatedStringHandlerAttribute : global::System.Attribute
    {
        /// <summary>Initializes the <see cref="InterpolatedStringHandlerAttribute" />.</summary>
        public InterpolatedStringHandlerAttribute()
        {
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.AttributeUsage(global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed partial class RequiredMemberAttribute : global::System.Attribute { }
}

namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// These attribute declarations let an older framework target use newer compiler features; the
    /// compiler matches them by namespace and name, so moving or renaming them breaks that.
    /// </summary>
    [global::System.AttributeUsage(global::System.AttributeTargets.Parameter, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class ConstantExpectedAttribute : global::System.Attribute
    {
        /// <summary>
        /// Min and Max are typed as object so a bound can match any parameter type; they are unset
        /// unless given.
        /// </summary>
        public object? Min { get; set; }
        public object? Max { get; set; }
        public ConstantExpectedAttribute() { }
    }
}





namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// Marks a constructor as setting every required member, so callers need no object initializer
    /// for them.
    /// </summary>
    [global::System.AttributeUsage(global::System.AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class SetsRequiredMembersAttribute : global::System.Attribute { }
}
namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// ReturnValue names the method result for which the out argument is guaranteed non-null.
    /// </summary>
    [global::System.AttributeUsage(global::System.AttributeTargets.Parameter, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class NotNullWhenAttribute(bool returnValue) : global::System.Attribute
    {
        public bool ReturnValue { get; } = returnValue;
    }
    /// <summary>
    /// ReturnValue names the method result for which the out argument may be null even if its type
    /// is not nullable.
    /// </summary>
    [global::System.AttributeUsage(global::System.AttributeTargets.Parameter, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class MaybeNullWhenAttribute(bool returnValue) : global::System.Attribute
    {
        public bool ReturnValue { get; } = returnValue;
    }
    [global::System.AttributeUsage(global::System.AttributeTargets.Method, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed partial class DoesNotReturnAttribute : global::System.Attribute
    {
        /// <summary>
        /// Lets flow analysis treat code after a call to the marked method as unreachable.
        /// </summary>
        public DoesNotReturnAttribute() { }
    }
}

namespace System.Diagnostics.CodeAnalysis
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Parameter, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed partial class AllowNullAttribute : global::System.Attribute
    {
        /// <summary>
        /// Allows null to be assigned to a member or parameter whose type is otherwise
        /// non-nullable.
        /// </summary>
        public AllowNullAttribute() { }
    }
}
