/*
 * Whether a resource is used in projects; None is zero and differs from NotUsed.
 */
namespace RentaZo.Controls.ResFx
{
    public enum UsedInProjects
    {
        None = 0,
        Used = 1,
        NotUsed = 2
    }
}
