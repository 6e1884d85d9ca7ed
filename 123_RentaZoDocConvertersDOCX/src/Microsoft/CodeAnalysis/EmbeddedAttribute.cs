/*
 * Declares an empty internal marker attribute and a module-only attribute that keeps the integer
 * passed to its constructor in a read-only Version field.
 */
namespace Microsoft.CodeAnalysis
{
	internal sealed class EmbeddedAttribute : System.Attribute
	{
	}
}

namespace System.Runtime.CompilerServices
{
	[System.AttributeUsage(System.AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
	internal sealed class RefSafetyRulesAttribute : System.Attribute
	{
		public readonly int Version;

		public RefSafetyRulesAttribute(int version)
		{
			this.Version = version;
		}
	}
}
