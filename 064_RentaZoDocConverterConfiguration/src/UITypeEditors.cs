/*
 * Declares a parameterless void delegate for grid content changes.
 */
namespace RentaZo.DocConverterConfiguration
{
  public delegate void GridContentsChangedDelegate();
}
