namespace System.Runtime.CompilerServices
{
    // This attribute is copied from Roslyn's includes and is used here to force .NET Standard 2.0 compile time
    // compatibility with C# 8.0 nullable reference types.
    [System.AttributeUsage(System.AttributeTargets.Class |
                           System.AttributeTargets.Event |
                           System.AttributeTargets.Field |
                           System.AttributeTargets.GenericParameter |
                           System.AttributeTargets.Parameter |
                           System.AttributeTargets.Property |
                           System.AttributeTargets.ReturnValue,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        /// <summary>
        /// One flag per type position. A single value applies to every position in the type.
        /// </summary>
        public readonly byte[] NullableFlags;

#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// Shorthand that stores one flag meant for all positions.
        /// </summary>
        public NullableAttribute(byte b)
        {
            NullableFlags = new byte[] { b };
        }

        /// <summary>
        /// Stores the array as given, one flag for each position.
        /// </summary>
        public NullableAttribute(byte[] b)
        {
            NullableFlags = b;
        }
#pragma warning restore IDE1006 // Naming Styles

    }
}
