/*
 * Defines internal NullableAttribute, NullableContextAttribute and RefSafetyRulesAttribute in
 * System.Runtime.CompilerServices. Each is marked Embedded and limited by AttributeUsage to one
 * instance per target, without inheritance. Their constructors only store their arguments.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

using Microsoft.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
    //We matched the definition with Microsoft
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [Embedded]
    internal sealed partial class NullableAttribute : Attribute
    {
        /// <summary>
        /// A single byte is wrapped in a one-element array, so NullableFlags has the same shape
        /// whichever constructor runs; for example, 1 becomes { 1 }.
        /// </summary>
        public NullableAttribute(byte nullability)
        {
            NullableFlags = new byte[] { nullability };
        }

        public NullableAttribute(byte[] nullabilities)
        {
            // The array is stored by reference, not copied.
            NullableFlags = nullabilities;
        }
    }

    //We matched the definition with Microsoft
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Delegate | AttributeTargets.Interface | AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [Embedded]
    internal sealed partial class NullableContextAttribute : Attribute
    {
        public NullableContextAttribute(byte nullability)
        {
            Flag = nullability;
        }
    }

    //We matched the definition with Microsoft
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [Embedded]
    internal sealed partial class RefSafetyRulesAttribute : Attribute
    {
        //We matched the definition with Microsoft
        public RefSafetyRulesAttribute(int version)
        {
            this.Version = version;
        }
    }
}
