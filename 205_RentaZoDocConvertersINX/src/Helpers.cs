using System;

namespace RentaZo.DocConverters.INX
{
  /// <summary>
  /// InDesign version.
  /// </summary>
  internal enum Versions { CS2_3_4, GT4, Undetermined }

  /// <summary>
  /// Formatting Maintenance
  /// </summary>
  [Serializable]
  public struct FormatingMaintenanceSettings
  {
    /// <summary>
    /// Formats InDesign style 'Semibold' as Bold.
    /// </summary>
    public bool treatsemiboldasbold;

    /// <summary>
    /// Maintains kerning information.
    /// </summary>
    public bool maintainKerning;

    /// <summary>
    /// Maintains tracking information.
    /// </summary>
    public bool maintainTracking;

    /// <summary>
    /// Maintains baseline shifting.
    /// </summary>
    public bool maintainBaselineShifting;

    /// <summary>
    /// Maintains vertical scale.
    /// </summary>
    public bool maintainVerticalScale;

    /// <summary>
    /// Maintains horisontal scale.
    /// </summary>
    public bool maintainHorizontalScale;

    /// <summary>
    /// Maintains text skew.
    /// </summary>
    public bool maintainScew;
  }


}
