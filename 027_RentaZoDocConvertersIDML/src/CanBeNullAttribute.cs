using System;

namespace RentaZo.DocConverters.IDML
{
    /// <summary>Code annotation (as JetBrains' one): the marked value may be null.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue)]
    internal sealed class CanBeNullAttribute : Attribute
    {
    }
}
