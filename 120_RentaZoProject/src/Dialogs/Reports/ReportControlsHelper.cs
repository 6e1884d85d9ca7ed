using System;

namespace RentaZo.Project.Dialogs.Reports
{
  /// <summary>
  /// Provides method for input validation
  /// </summary>
  internal class ReportControlsHelper
  {
    /// <summary>
    /// Determines if the given strang is a valid float-like value. Returns the parsed weight value as an out.
    /// </summary>
    /// <param name="value">The given string</param>
    /// <param name="limitedWeight">The result value limited between 0 and 9.99</param>
    /// <returns>True, if the given string is a valid value</returns>
    public static bool IsValidWeightValue(string value, out float limitedWeight)
    {
      float parsedValue;
      // Parsing uses the current culture, so "1,5" and "1.5" are accepted or rejected depending on
      // locale.
      if (Single.TryParse(value, out parsedValue))
      {
        // Out-of-range numbers still count as valid; they are clamped rather than rejected, for
        // example "12" gives 9.99 and "-1" gives 0.
        limitedWeight = getLimitedWeight(parsedValue);
        return true;
      }
      else
      {
        // On failure the out value is 0, which callers must not mistake for a valid input.
        limitedWeight = 0;
        return false;
      }
    }

    /// <summary>
    /// Limits the given value between 0 and 9.99
    /// </summary>
    /// <param name="value">The given value</param>
    /// <returns>The result</returns>
    private static float getLimitedWeight(float value)
    {
      float res;
      if (value < 0)
      {
        res = 0;
      }
      else if (value > 9.99f)
      {
        res = 9.99f;
      }
      else
      {
        res = value;
      }
      return res;
    }
  }
}
