using System.ComponentModel;
using RentaZo.Controls.ResFx;

namespace RentaZo.TranslationEnvironment.MT.GUI
{
  /// <summary>
  /// The resource list of MT settings resources ("MTSettings", registered by 183's MTSettingsResourceHandler):
  /// in no part of the first commit; written from its callers (MTSettingsSummaryControl, 120's default-resource
  /// page and online project settings page). The list, project assignment and defaults are BasicResourceControl's;
  /// editing a resource needs the MT settings edit form, which is in no part either (the base refuses it).
  /// </summary>
  [DesignerCategory("UserControl")]
  public class MTSettingsResourceControl : BasicResourceControl
  {
    public MTSettingsResourceControl() : this(ResourceControlDisplayMode.Global)
    {
    }

    public MTSettingsResourceControl(ResourceControlDisplayMode displayMode) : base("MTSettings")
    {
      SetDisplayMode(displayMode);
    }
  }
}
