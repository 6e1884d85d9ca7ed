/*
 * Declares InterpolatedStringHandlerAttribute, which marks a class or struct the compiler may use
 * to build interpolated strings.
 */
using System.Diagnostics.CodeAnalysis;

namespace System.Runtime.CompilerServices;

[ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
sealed class InterpolatedStringHandlerAttribute : Attribute;
