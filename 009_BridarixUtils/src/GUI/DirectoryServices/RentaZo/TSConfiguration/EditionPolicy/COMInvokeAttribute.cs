/*
 * Marks a class, at most once, with an optional COM apartment state; the parameterless constructor
 * leaves Value null, meaning no state was given.
 */
using System;
using System.Threading;

namespace Bridarix.Utils.GUI.DirectoryServices.RentaZo.TSConfiguration.EditionPolicy
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class COMInvokeAttribute : Attribute
    {
        public ApartmentState? Value { get; private set; }
        public COMInvokeAttribute(ApartmentState value)
        {
            this.Value = value;
        }
        public COMInvokeAttribute() { }
    }
}
