/*
 * Holds the colours for each candidate status: text and background, plus status-bar colours for
 * accepted and dropped rows. The fields are static and not readonly, so an assignment changes them
 * for every user. Candidate rows follow the system window colours.
 */
using System.Drawing;

namespace RentaZo.TEX;

internal class TEXColors
{
    public static Color CandidateTxt = SystemColors.WindowText;
    public static Color CandidateBkg = SystemColors.Window;
    public static Color AcceptedTxt = SystemColors.WindowText;
    public static Color AcceptedBkg = Color.FromArgb(192, 255, 192);
    public static Color AcceptedStatusBar = Color.FromArgb(48, 160, 48);
    public static Color DroppedTxt = SystemColors.WindowText;
    public static Color DroppedBkg = Color.FromArgb(240, 145, 150);
    public static Color DroppedStatusBar = Color.FromArgb(240, 73, 75);
    public static Color HiddenTxt = Color.FromArgb(128, 128, 128);
    public static Color HiddenBkg = Color.FromArgb(240, 240, 240);
}
