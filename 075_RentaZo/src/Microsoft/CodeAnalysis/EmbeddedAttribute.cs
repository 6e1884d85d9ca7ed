namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Indicates that the attributed type is to be embedded when used across an assembly boundary. This class cannot be inherited.
    /// </summary>
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
