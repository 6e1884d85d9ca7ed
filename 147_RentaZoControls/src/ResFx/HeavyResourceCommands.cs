using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
  /// <summary>
  /// Command text constants of the heavy resources (TM, TB, Muse, LiveDocs) for the menus (toolbar, context menu)
  /// </summary>
  public abstract class HeavyResourceCommands : ResourceCommands
  {
    protected HeavyResourceCommands() { }

    public static readonly string UseNew = "UseNew";
    public static readonly string Clone = "Clone";
    public static readonly string SetPrimary = "SetPrimary";
    public static readonly string SetMaster = "SetMaster";
    public static readonly string Settings = "Settings";
    public static readonly string SelectAll = "SelectAll";
    public static readonly string RegisterLocal = "RegisterLocal";
    public static readonly string RepairResource = "RepairResource";
    public static readonly string SynchOffline = "SynchOffline";
    public static readonly string ConvertToNGTM = "ConvertToNGTM";
    public static readonly string DowngradeNGTM = "DowngradeNGTM";
    public static readonly string MoveUpRanking = "MoveUpRanking";
    public static readonly string MoveDownRanking = "MoveDownRanking";
    public static readonly string ReTrainMuse = "ReTrainMuse";
    public static readonly string Migrate = "Migrate";

    /// <summary>
    /// The commands every heavy resource page has; their captions and tooltips are read per page
    /// ("Commands.&lt;ID&gt;.TM", ".TB", ".Muse", ".RD").
    /// </summary>
    public static readonly string[] CommonResourceCommands =
    {
      New, UseNew, Delete, Properties, Export, Permissions, ShareOnServer, RemoveFromServer
    };
  }
}
