namespace System.Runtime.CompilerServices
{
    // Polyfill: the fields that the constructors in NullableAttributes.cs set.
    internal sealed partial class NullableAttribute
    {
        public readonly byte[] NullableFlags;
    }

    internal sealed partial class NullableContextAttribute
    {
        public readonly byte Flag;
    }

    internal sealed partial class RefSafetyRulesAttribute
    {
        public readonly int Version;
    }
}
