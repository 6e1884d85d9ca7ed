/*
 * Empty internal IsReadOnlyAttribute, marked with Embedded like the other attribute definitions
 * here.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

using Microsoft.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [Embedded]
    internal sealed class IsReadOnlyAttribute : Attribute { }
}
