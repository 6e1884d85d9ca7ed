using System;

namespace RentaZo.DocConverters.OpenXML.Common
{
    /// <summary>
    /// Records whether an assembly was built as a compliance build.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class AssemblyComplianceAttribute : Attribute
    {
        public AssemblyComplianceAttribute(bool compliance)
        {
            Compliance = compliance;
        }

        public bool Compliance { get; }
    }
}
