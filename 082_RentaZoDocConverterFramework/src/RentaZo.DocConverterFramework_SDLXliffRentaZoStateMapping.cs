namespace RentaZo.DocConverterFramework
{
  /// <summary>
  /// Contains a pair of a rentaZo segment state and an equivalent SDLXliff segment state.
  /// </summary>
  public class SDLXliffRentaZoStateMapping
  {
    /// <summary>
    /// The rentaZo segment state.
    /// </summary>
    public ushort RentaZoState { get; set; }

    /// <summary>
    /// The SDLXliff segment state.
    /// </summary>
    public string SDLXliffState { get; set; }
  }
}
