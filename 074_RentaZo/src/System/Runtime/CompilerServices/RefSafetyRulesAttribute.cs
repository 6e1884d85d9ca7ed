namespace System.Runtime.CompilerServices
{
    // This attribute is copied from Roslyn's includes and is used here to force .NET Standard 2.0 compile time
    // compatibility with newer C# versions.
    [System.AttributeUsage(
        AttributeTargets.Module,
        AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// The ref-safety rules version the module was compiled under. The compiler reads this
        /// value when it imports the assembly.
        /// </summary>
        public readonly int Version;

        public RefSafetyRulesAttribute(int b)
        {
            Version = b;
        }
    }
}
