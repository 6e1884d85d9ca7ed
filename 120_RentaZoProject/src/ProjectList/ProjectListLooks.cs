/*
 * Chooses whether each project list item takes one row or two, stored as a byte.
 */
#nullable disable
namespace RentaZo.Project.ProjectList
{
    public enum ProjectListLooks : byte
    {
        OneRowItems,

        TwoRowsItems,
    }
}
