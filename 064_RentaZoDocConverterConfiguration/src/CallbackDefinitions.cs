/*
 * Declares two parameterless void delegates, one for record changes and one for refreshing config
 * lists.
 */
namespace RentaZo.DocConverterConfiguration
{
    public delegate void RecordChangedDelegate();
    public delegate void RefreshConfigListsDelegate();
}
