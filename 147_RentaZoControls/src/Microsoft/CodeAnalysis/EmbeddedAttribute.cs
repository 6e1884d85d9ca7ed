namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Indicates that a type has been added by the compiler.
    /// </summary>
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
