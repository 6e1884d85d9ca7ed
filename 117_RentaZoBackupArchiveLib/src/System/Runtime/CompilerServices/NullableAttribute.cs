using System;

#nullable enable
// ReSharper disable once CheckNamespace
namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Indicates that the compiler can return a <see langword="null"/> value when
    /// called, even though the type of the method, property,
    /// or field is not nullable.
    /// </summary>
    [System.AttributeUsage(
        System.AttributeTargets.Class
        | System.AttributeTargets.Property
        | System.AttributeTargets.Field
        | System.AttributeTargets.Event
        | System.AttributeTargets.Parameter
        | System.AttributeTargets.ReturnValue
        | System.AttributeTargets.GenericParameter,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed partial class NullableAttribute : System.Attribute
    {
        public readonly byte[] NullableFlags;

        /// <summary>
        /// A single flag is kept as a one-element array, so readers always see the same shape.
        /// </summary>
        public NullableAttribute(byte flag)
        {
            NullableFlags = new byte[] { flag };
        }

        /// <summary>
        /// The array is stored as given, so later changes by the caller are visible through
        /// NullableFlags.
        /// </summary>
        public NullableAttribute(byte[] flags)
        {
            NullableFlags = flags;
        }
    }
}
