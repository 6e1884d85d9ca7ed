/*
 * Marks a type that exposes a settable LINQ to SQL DataContext.
 */
namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    
    public interface IHasLinqDataContext
    {
        System.Data.Linq.DataContext LinqDataContext { get; set; }
    }
}
