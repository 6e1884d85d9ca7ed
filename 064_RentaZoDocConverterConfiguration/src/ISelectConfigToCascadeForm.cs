/*
 * Internal contract for a form exposing a selected configuration and converter name.
 */
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterConfiguration
{
    internal interface ISelectConfigToCascadeForm
    {
        IConfigurableFilterObject SelectedConfiguration { get; }
        string SelectedConverterName { get; }
    }
}
