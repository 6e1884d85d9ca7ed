using System;
using System.Drawing;
using RentaZo.Controls.Application;

namespace RentaZo.Controls
{
  /// <summary>
  /// Converts between the normal colour and a lower-contrast inverted colour used when the colour
  /// scheme is not Light. ToInvertedColor applies n = 0.9 - 0.8 * c to each channel, scaled to the
  /// range 0 to 1, and ToNormalColor solves that same formula for c.
  /// </summary>
  public static class InvertedColorsHelper
  {
    /// <summary>
    /// A negative factor reverses brightness, and a magnitude below 1 narrows the range. With
    /// addFactor, normal output spans 0.9 down to 0.1 instead of 1 down to 0.
    /// </summary>
    private const double invFactor = -0.8;
    private const double addFactor = 0.9;

    /// <summary>
    /// Converts color to its adapted inverted version. If the UI is not in Dark Mode, then the original
    /// color will be returned.
    /// </summary>
    /// <param name="color">The original color</param>
    /// <returns>The inverted/adapted version of the original color, or the original color if the UI is not in Dark Mode</returns>
    public static Color ToInvertedColor(Color color)
    {
      // If we are on light theme, return original color, otherwise the inverted one.
      if (UIColorSchemeManager.UIColorScheme == Application.UserSettings.UIColorScheme.Default)
      {
        // Both methods return their input unchanged in the Light scheme, so a round trip there is
        // an identity.
        return color;
      }

      // Invert the color while adapting the contrast
      (double r, double g, double b) = GetComponents(color);
      // For example, white becomes 0.1, which scales to 25, and black becomes 0.9, which scales to
      // 229, so distinct light or dark shades stay distinct.
      var invR = (r * invFactor) + addFactor;
      var invG = (g * invFactor) + addFactor;
      var invB = (b * invFactor) + addFactor;
      // For channel inputs from 0 to 1, the results stay between 0.1 and 0.9, so this clamp does
      // not change them.
      int ir = Math.Max(0, Math.Min(255, (int)(invR * 255)));
      int gg = Math.Max(0, Math.Min(255, (int)(invG * 255)));
      int ib = Math.Max(0, Math.Min(255, (int)(invB * 255)));
      // This overload of FromArgb always sets alpha to 255, so any transparency in the input is
      // dropped.
      return Color.FromArgb(ir, gg, ib);
    }

    /// <summary>
    /// Maps an inverted colour back into the normal range; it reverses the formula that
    /// ToInvertedColor applies.
    /// </summary>
    public static Color ToNormalColor(Color invertedColor)
    {
      // If we are on light theme, return inverted color, otherwise the normal one.
      if (UIColorSchemeManager.UIColorScheme == Application.UserSettings.UIColorScheme.Default)
      {
        return invertedColor;
      }

      // Invert the color back to normal UI, adapting the contrast.

      (double r, double g, double b) = GetComponents(invertedColor);
      // This is the inverse of the mapping in ToInvertedColor. For example, an R of 128 gives r of
      // about 0.502, and (0.502 - 0.9) / -0.8 is about 0.4975, which becomes 126 after scaling.
      double normR = (r - addFactor) / invFactor;
      double normG = (g - addFactor) / invFactor;
      double normB = (b - addFactor) / invFactor;
      // Input channels above 0.9 or below 0.1 fall outside 0 to 1 here, and the clamp is what
      // keeps them valid. The int cast truncates, so round trips can lose one step.
      int nr = Math.Max(0, Math.Min(255, (int)(normR * 255)));
      int ng = Math.Max(0, Math.Min(255, (int)(normG * 255)));
      int nb = Math.Max(0, Math.Min(255, (int)(normB * 255)));
      return Color.FromArgb(nr, ng, nb);
    }

    /// <summary>
    /// Extracts the RGB components from the Color.
    /// </summary>
    /// <param name="color">Color whose components you want to know</param>
    /// <returns>Three-tuple of doubles containing the R,G,B components of the color</returns>
    private static (double r, double g, double b) GetComponents(Color color)
    {
      // Scales each byte to the range 0 to 1 so that the constants, which are fractions, can be
      // applied directly. Alpha is not read.
      var r = ((double) color.R) / 255d;
      var g = ((double) color.G) / 255d;
      var b = ((double) color.B) / 255d;
      return (r, g, b);
    }
  }
}
