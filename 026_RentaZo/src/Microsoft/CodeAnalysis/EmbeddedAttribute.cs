/*
 * Declares an empty internal sealed attribute type with no members or logic.
 */
namespace Microsoft.CodeAnalysis
{
#pragma warning disable CA1050 // Declare types in namespaces
    internal sealed class EmbeddedAttribute : System.Attribute
#pragma warning restore CA1050 // Declare types in namespaces
    {
    }
}
