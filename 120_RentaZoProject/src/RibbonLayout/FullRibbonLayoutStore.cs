/*
 * Holds a ribbon layout as plain data: the quick access toolbar group, the pages, and name-keyed
 * tables of items and groups.
 */
namespace RentaZo.Project.RibbonLayout
{
  using DevExpress.XtraBars;
  using DevExpress.XtraBars.Ribbon;
  using System.Collections.Generic;
  using System.Drawing;

  public class FullRibbonLayoutStore
  {
    /// <summary>
    /// An item refers to its children by name, so each child is resolved through GetItemWithName.
    /// </summary>
    public class RibbonItem
    {
      public string Name;
      public string Text;
      public string Tooltip;
      public Image Image;
      public List<string> ChildItemNames;
    }

    public Group QuickAccessToolBar;
    public List<Page> Pages;
    public Dictionary<string, RibbonItem> RibbonItems;
    public Dictionary<string, Group> RibbonGroups;

    /// <summary>
    /// Returns null for an unknown name instead of throwing, but a null name still throws from the
    /// dictionary.
    /// </summary>
    public FullRibbonLayoutStore.RibbonItem GetItemWithName( string itemName )
    {
      if ( RibbonItems.ContainsKey( itemName ) )
      {
        return RibbonItems[ itemName ];
      }
      return null;
    }

    public Group GetGroupWithName( string itemName )
    {
      if ( RibbonGroups.ContainsKey( itemName ) )
      {
        return RibbonGroups[ itemName ];
      }
      return null;
    }
  }
}
