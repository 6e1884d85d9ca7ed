/*
 * Declares AllowNullAttribute in its framework namespace, so nullable analysis accepts null for
 * marked fields, parameters and properties.
 */
using System.Diagnostics.CodeAnalysis;

namespace System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[AttributeUsage(
    AttributeTargets.Field
    | AttributeTargets.Parameter
    | AttributeTargets.Property,
    Inherited = false)]
sealed class AllowNullAttribute : Attribute;
