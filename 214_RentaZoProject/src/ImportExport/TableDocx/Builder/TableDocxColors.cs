using System.Drawing;

namespace RentaZo.Project.ImportExport.TableDocx.Builder;

internal static class TableDocxColors
{
    /// <summary>
    /// Color.Empty is used as the cell background to mean no fill, for example in comment cells.
    /// </summary>
    public static readonly Color EmptyColor = Color.Empty;

    /// <summary>
    /// Light grey color #F2F2F2
    /// </summary>
    public static readonly Color ReadOnlyCellBackgroundColor = Color.FromArgb(242, 242, 242);

    /// <summary>
    /// This color is used to indicate that a segment has not been worked
    /// on at all. Color #E6E6E6, which is a light grey.
    /// </summary>
    public static readonly Color StatusNotStarted = Color.FromArgb(230, 230, 230);

    /// <summary>
    /// This color is used to indicate that a segment has
    /// been pre-translated - its target came from a TM.
    /// Color #C8EBFF, a pale blue.
    /// </summary>
    public static readonly Color StatusPreTranslated = Color.FromArgb(200, 235, 255);

    /// <summary>
    /// This color is used to indicate that a segment has been edited,
    /// but not confirmed.
    /// Color FFE0C0, a light shade of orange.
    /// </summary>
    public static readonly Color StatusEdited = Color.FromArgb(255, 224, 192);

    /// <summary>
    /// This color is used to indicate that a segment
    /// has been confirmed.
    /// Color #58A857, a green.
    /// </summary>
    public static readonly Color StatusConfirmed = Color.FromArgb(88, 168, 87);

    /// <summary>
    /// Color 82C786 (pale green), used when a segment is reviewer-confirmed.
    /// </summary>
    public static readonly Color StatusReviewer1Confirmed = Color.FromArgb(130, 199, 134);

    /// <summary>
    /// Color FFC0FF.
    /// </summary>
    public static readonly Color StatusAssembledFromFragments = Color.FromArgb(255, 192, 255);

    /// <summary>
    /// Color #B9DCA2.
    /// </summary>
    public static readonly Color StatusProofread = Color.FromArgb(185, 220, 162);

    /// <summary>
    /// The status colors have no use in this part of the code; they are meant for cells that show a
    /// segment status.
    /// </summary>
    public static readonly Color StatusMachineTranslated = Color.FromArgb(250, 99, 26);


    public static readonly Color StatusRejected = Color.FromArgb(255, 70, 40);

    /// <summary>
    /// Used for internal tag styling. Bordeaux, 128,0,0.
    /// </summary>
    public static readonly Color InternalTagStyle = Color.FromArgb(128, 0, 0);
}
