/*
 * Defines an internal attribute that can be applied once per module and is not inherited, and that
 * keeps its integer constructor argument in Version.
 */
namespace System.Runtime.CompilerServices
{
    using System;

    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        public readonly Int32 Version;

        public RefSafetyRulesAttribute(Int32 a) { this.Version = a; }
    }

}
