using System.Linq.Expressions;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// A node of a parsed search expression: builds its LINQ expression and copies itself.
    /// </summary>
    public interface IExpression
    {
        Expression GetExpression();

        IExpression Clone();
    }
}
