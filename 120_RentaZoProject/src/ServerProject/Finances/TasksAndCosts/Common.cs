/*
 * Option enums for tasks and costs: which time basis costs use, how results are grouped, and which
 * user role applies.
 */
namespace RentaZo.Project.ServerProject.Finances.TasksAndCosts
{
    internal enum TasksAndCostsTimeCalculationBase
    {
        LoggedTime,
        Estimation,
        TimeOverride
    }

    internal enum TasksAndCostsGroupBy
    {
        Language,
        Document,
        Vendor
    }

    internal enum TasksAndCostsUserRoles
    {
        Translator,
        Reviewer1,
        Reviewer2
    }
}
