#if NETCOREAPP3_0_OR_GREATER || NETSTANDARD2_1_OR_GREATER

using System.Diagnostics.CodeAnalysis;

#else

#pragma warning disable SA1649

#nullable disable

// ReSharper disable once CheckNamespace
namespace Microsoft.CodeAnalysis
{
  internal sealed class EmbeddedAttribute : System.Attribute
  {
  }
}

#nullable restore

#endif

namespace System.Runtime.CompilerServices
{
#nullable disable

  [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::Microsoft.CodeAnalysis.Embedded]
  [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
  internal sealed class RefSafetyRulesAttribute : Attribute
  {
    public readonly int Version;

    public RefSafetyRulesAttribute(int version) => this.Version = version;
  }

#nullable restore
}
