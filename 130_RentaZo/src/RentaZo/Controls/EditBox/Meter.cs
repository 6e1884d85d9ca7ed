namespace RentaZo.Controls.EditBox
{
    /// <summary>
    /// Timing meter of the edit box (drawing, painting, analysis) read through IEditBoxTest.
    /// </summary>
    public class Meter
    {
    }
}
