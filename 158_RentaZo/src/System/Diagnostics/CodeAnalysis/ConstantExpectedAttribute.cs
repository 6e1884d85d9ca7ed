namespace System.Diagnostics.CodeAnalysis
{
    using System;

    // Attribute definitions used to detect implicit nullable violations at compile time.
    // See https://learn.microsoft.com/dotnet/csharp/language-reference/attributes/nullable-analysis

    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class ConstantExpectedAttribute : Attribute
    {
        /// <summary>
        /// Lowest value the constant argument is expected to take; null means no lower bound.
        /// </summary>
        public object? Min { get; set; }

        public object? Max { get; set; }
    }
}
