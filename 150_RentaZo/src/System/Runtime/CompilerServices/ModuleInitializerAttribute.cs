/*
 * Declares ModuleInitializerAttribute; the compiler arranges for marked methods to run when the
 * module is initialized.
 */
using System.Diagnostics.CodeAnalysis;

namespace System.Runtime.CompilerServices;

[ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Method, Inherited = false)]
sealed class ModuleInitializerAttribute : Attribute;
