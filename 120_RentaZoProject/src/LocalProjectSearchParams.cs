/*
 * Search parameters that add a project filter to the base search expression; the local search
 * coordinator requires this type and ANDs both.
 */
using System.Windows.Controls;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Project;

public class LocalProjectSearchParams : FreeTextSearchParams
{
    public readonly string ProjectFilter;

    public LocalProjectSearchParams(string searchExpression, string projectFilter) : base(searchExpression)
    {
        this.ProjectFilter = projectFilter;
    }
}
