// Missing from the first commit (no part holds it): the code-analysis annotation the morpho widget's result classes
// carry; like the other polyfill attributes it stays internal to the part.
using System;

namespace RentaZo.Common.Annotations
{
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class NotNullAttribute : Attribute
    {
    }
}
