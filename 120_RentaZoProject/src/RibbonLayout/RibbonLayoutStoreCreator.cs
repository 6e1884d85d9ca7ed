/*
 * Parameter objects that describe ribbon buttons to create. The base class carries the command id,
 * button name, image size, checkability, target pages, insert position and group start. Subclasses
 * add toggle behaviour, drop-down child commands and a split-button popup menu. Every constructor
 * chain reaches the parameterless base constructor, so each object starts with LargeImage true and
 * IsCheckable false.
 */
namespace RentaZo.Project.RibbonLayout
{
  using DevExpress.XtraBars;
  using DevExpress.XtraBars.Ribbon;

  public class CreateButtonParams
  {
    public CreateButtonParams()
    {
      LargeImage = true;
      IsCheckable = false;
    }

    /// <summary>
    /// The button name becomes an empty string, not null.
    /// </summary>
    public CreateButtonParams( string commandId ) : this( commandId, string.Empty ) { }

    public CreateButtonParams( string commandId, string buttonName ) : this()
    {
      CommandId = commandId;
      ButtonName = buttonName;
    }

    public CreateButtonParams( string commandId, bool beginGroup ) : this( commandId )
    {
      BeginGroup = beginGroup;
    }

    public string ButtonName
    {
      get;
      set;
    }

    public bool LargeImage
    {
      get;
      set;
    }

    public string CommandId
    {
      get;
      set;
    }

    public bool IsCheckable
    {
      get;
      set;
    }

    public RibbonPage ParentPageToAdd
    {
      get;
      set;
    }

    public RibbonPage OriginalParentPage
    {
      get;
      set;
    }

    /// <summary>
    /// The initializer runs on every constructor path, so the position is -1 unless a caller sets
    /// it.
    /// </summary>
    public int InsertPosition { get; set; } = -1;

    public bool BeginGroup { get; set; }
  }

  public class CreateToggleButtonParams : CreateButtonParams
  {
    public CreateToggleButtonParams( string commandId ) : base( commandId )
    {
      // This runs after the base chain, so it overrides the false set by the parameterless
      // constructor.
      IsCheckable = true;
    }
  }

  public class CreateDropDownButtonParams : CreateButtonParams
  {
    public CreateDropDownButtonParams( string commandId ) : base( commandId, string.Empty ) { }
    /// <summary>
    /// The caller's array is stored as is, so later changes to it show up here.
    /// </summary>
    public CreateDropDownButtonParams( string commandId, CreateButtonParams[] children ) : base( commandId, string.Empty )
    {
      SubCommands = children;
    }

    public CreateDropDownButtonParams() { }

    public CreateButtonParams[] SubCommands
    {
      get;
      set;
    }
  }

  public class CreateSplitButtonParams : CreateDropDownButtonParams
  {
    /// <summary>
    /// This implicitly chains to the parameterless drop-down constructor, so SubCommands stays null
    /// and MenuImageSize keeps its enum default until set.
    /// </summary>
    public CreateSplitButtonParams( string commandId, string buttonName, string popupMenuName )
    {
      PopupMenuName = popupMenuName;
      CommandId = commandId;
      ButtonName = buttonName;
    }

    public string PopupMenuName
    {
      get;
      set;
    }

    public MenuDrawMode MenuImageSize
    {
      get;
      set;
    }
  }
}
