/*
 * Declares RequiredMemberAttribute, which the compiler places on types and members that carry the
 * required modifier.
 */
using System.Diagnostics.CodeAnalysis;

namespace System.Runtime.CompilerServices;

[ExcludeFromCodeCoverage]
[AttributeUsage(
    AttributeTargets.Class
    | AttributeTargets.Struct
    | AttributeTargets.Field
    | AttributeTargets.Property,
    Inherited = false
)]
sealed class RequiredMemberAttribute : Attribute;
