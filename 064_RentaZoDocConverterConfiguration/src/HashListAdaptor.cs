/*
 * Declares two config list change delegates, the second one taking a filter string.
 */
namespace RentaZo.DocConverterConfiguration
{
  public delegate void ConfigListChangedDelegate();
  public delegate void ConfigListChangedForFilterDelegate(string filter);
}
