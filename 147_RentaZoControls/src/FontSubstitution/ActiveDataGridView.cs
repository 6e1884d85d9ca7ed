/*
 * Tells which of the two script grids is currently active.
 */
namespace RentaZo.Controls.FontSubstitution
{
    public enum ActiveDataGridView
    {
        MainScriptDgv,
        OtherScriptDgv
    }
}
