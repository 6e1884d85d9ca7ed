using System;

namespace Bridarix.Utils.GUI
{
    /// <summary>
    /// Marks a control or form whose texts ControlLocalizer sets from the string resources.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RentaZoLocalizedAttribute : Attribute
    {
    }
}
