/*
 * Internal contract for a form exposing a read-only Configuration as
 * DocumentConverterConfigurationBase.
 */
using System.Windows.Forms;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;

namespace RentaZo.DocConverterConfiguration.ResFx
{
    internal interface IFilterConfigCreatorForm
    {
        DocumentConverterConfigurationBase Configuration { get; }
    }
}
