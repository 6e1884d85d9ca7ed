/*
 * A text cell that stores a hit-type enum value and shows it as localized text. SetValue accepts
 * only that enum type. GetValue maps the stored value to a resource key and returns the string
 * RentaZoResourceManager finds for it, so the displayed text is looked up on every read and is
 * never stored.
 */
namespace RentaZo.Controls
{
  class HitTypeCell: System.Windows.Forms.DataGridViewTextBoxCell
  {
    public Application.UserSettings.HitOrderEnumEx TrHitType { get; set; }

    public HitTypeCell()
    {
      // TM is the value shown until SetValue stores another one.
      TrHitType = Application.UserSettings.HitOrderEnumEx.TM;
    }

    /// <summary>
    /// rowIndex is ignored, and the value lives in this cell instance. Any value that is not the
    /// enum type, including null or a display string, is rejected with false and leaves the
    /// previous value in place.
    /// </summary>
    protected override bool SetValue(int rowIndex, object value)
    {
      if (!(value is Application.UserSettings.HitOrderEnumEx))
      {
        return false;
      }

      TrHitType = (Application.UserSettings.HitOrderEnumEx)value;
      return true;
    }

    protected override object GetValue(int rowIndex)
    {
      string strResNameForHitType;
      switch (TrHitType)
      {
        case Application.UserSettings.HitOrderEnumEx.TM:
          strResNameForHitType = "RentaZo.Controls.TranslationAppearanceControl.HitTypeName.TM";
          break;
        case Application.UserSettings.HitOrderEnumEx.TB:
          strResNameForHitType = "RentaZo.Controls.TranslationAppearanceControl.HitTypeName.TB";
          break;
        case Application.UserSettings.HitOrderEnumEx.VeldeViklation:
          strResNameForHitType = "RentaZo.Controls.TranslationAppearanceControl.HitTypeName.VeldeViklation";
          break;
        case Application.UserSettings.HitOrderEnumEx.NonTranslatable:
          strResNameForHitType = "RentaZo.Controls.TranslationAppearanceControl.HitTypeName.NonTranslatable";
          break;
        case Application.UserSettings.HitOrderEnumEx.FragAss:
          strResNameForHitType = "RentaZo.Controls.TranslationAppearanceControl.HitTypeName.FragAss";
          break;
        case Application.UserSettings.HitOrderEnumEx.MT:
          strResNameForHitType = "RentaZo.Controls.TranslationAppearanceControl.HitTypeName.MT";
          break;
        case Application.UserSettings.HitOrderEnumEx.ManualMT:
          strResNameForHitType = "RentaZo.Controls.TranslationAppearanceControl.HitTypeName.ManualMT";
          break;
        case Application.UserSettings.HitOrderEnumEx.LSC:
          strResNameForHitType = "RentaZo.Controls.TranslationAppearanceControl.HitTypeName.LSC";
          break;

        // An enum value without a case here shows as an empty string and skips the resource
        // lookup.
        default:
          return "";
      }

      return Common.RentaZoResourceManager.Instance.GetString(strResNameForHitType);
    }
  }
}
