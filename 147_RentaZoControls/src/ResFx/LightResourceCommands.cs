namespace RentaZo.Controls.ResFx
{
  /// <summary>
  /// Command text constants for the menus (toolbar, contect menu)
  /// </summary>
  public abstract class LightResourceCommands : ResourceCommands
  {
    /// <summary>
    /// The class is abstract with a protected constructor. It only adds command constants to those
    /// of ResourceCommands.
    /// </summary>
    protected LightResourceCommands() { }

    /// <summary>
    /// Command text "Clone" for the menus (toolbar, contect menu)
    /// </summary>
    public static readonly string Clone = "Clone";

    /// <summary>
    /// Command text "Use new..." for the menus (toolbar, contect menu)
    /// </summary>
    public static readonly string NewUse = "NewUse";

    /// <summary>
    /// Command text "Clone and use" for the menus (toolbar, contect menu)
    /// </summary>
    public static readonly string CloneUse = "CloneUse";

    /// <summary>
    /// Command text "Set as primary" for the menus (toolbar, contect menu)
    /// </summary>
    public static readonly string SetAsPrimary = "SetAsPrimary";
  }
}
