/*
 * Selects the grouping level: full details, severities only, or categories with severities.
 */
namespace RentaZo.Project.ProjectOperations
{
    public enum GroupingSelection
    {
        FullDetails,

        SeveritiesOnly,

        CategoriesAndSeverities
    }
}
