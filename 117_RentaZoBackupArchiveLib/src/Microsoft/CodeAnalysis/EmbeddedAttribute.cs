namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Indicates that a type was pulled into an assembly as a result
    /// of using an embedded reference.
    /// </summary>
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
