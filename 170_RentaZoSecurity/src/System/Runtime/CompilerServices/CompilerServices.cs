/*
 * Declares two internal attribute types: one usable once per module that stores a single integer
 * as Version, and an empty attribute.
 */
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed partial class RefSafetyRulesAttribute : Attribute
    {
#pragma warning disable IDE1006 // Naming Styles
        public RefSafetyRulesAttribute(int e){this.Version = e;}
        /// <summary>
        /// Set only by the constructor, from its one argument.
        /// </summary>
        public readonly int Version;
#pragma warning restore IDE1006 // Naming Styles
    }
}

namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
