namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// Specifies that the attributed constructor sets all required members of the type (missing in .NET Framework).
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    internal sealed class SetsRequiredMembersAttribute : Attribute
    {
    }
}
