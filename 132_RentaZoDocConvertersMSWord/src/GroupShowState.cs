/*
 * Declares four group display states: show, hide, default and remove.
 */
using System.Runtime.CompilerServices;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSWord
{
    public enum GroupShowState
    {
        Show,
        Hide,
        Default,
        Remove
    }
}
