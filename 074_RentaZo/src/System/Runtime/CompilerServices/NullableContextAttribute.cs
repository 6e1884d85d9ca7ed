namespace System.Runtime.CompilerServices
{
    // This attribute is copied from Roslyn's includes and is used here to force .NET Standard 2.0 compile time
    // compatibility with C# 8.0 nullable reference types.
    [AttributeUsage(AttributeTargets.Class
    | AttributeTargets.Struct
    | AttributeTargets.Delegate
    | AttributeTargets.Interface
    | AttributeTargets.Method,
      AllowMultiple = false,
      Inherited = false)
    ]
    internal sealed class NullableContextAttribute : Attribute
    {
        /// <summary>
        /// The default nullability applied to members that carry no NullableAttribute of their own.
        /// </summary>
        public readonly byte Flag;

#pragma warning disable IDE1006 // Naming Styles
        public NullableContextAttribute(byte b)
        {
            Flag = b;
        }
#pragma warning restore IDE1006 // Naming Styles
    }
}
