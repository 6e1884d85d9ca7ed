/*
 * Enumerates three named placements; the members take implicit values 0, 1 and 2.
 */
namespace RentaZo.Controls
{    public enum AddonWindowLocation
    {
        BottomRight,
        Right,
        Bottom
    }
}
