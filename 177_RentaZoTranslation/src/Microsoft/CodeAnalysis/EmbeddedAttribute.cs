/*
 * Empty internal marker attribute; it marks itself and the other internal attributes declared
 * alongside it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

namespace Microsoft.CodeAnalysis
{
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [Embedded]
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
