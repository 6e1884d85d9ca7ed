namespace System.Diagnostics.CodeAnalysis
{
    using System;

    // Attribute definitions used to detect implicit nullable violations at compile time.
    // See https://learn.microsoft.com/dotnet/csharp/language-reference/attributes/nullable-analysis

    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class SetsRequiredMembersAttribute : Attribute
    {
    }
}
