/*
 * Callback for a change of the selected server; the URL may be null.
 */
#nullable enable
namespace RentaZo.Common.Interfaces
{
  public delegate void SelectedServerChangedDelegate(string? serverUrl);
}
