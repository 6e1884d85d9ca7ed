/*
 * Declares SetsRequiredMembersAttribute, telling the compiler that a marked constructor sets all
 * required members.
 */
using System.Diagnostics.CodeAnalysis;

namespace System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Constructor, Inherited = false)]
sealed class SetsRequiredMembersAttribute : Attribute;
