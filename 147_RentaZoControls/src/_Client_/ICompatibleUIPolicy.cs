/*
 * Decides whether a layout factory rule item matches this policy.
 */
namespace RentaZo.Controls._Client_
{
    public interface ICompatibleUIPolicy
    {
        bool IsMatch(LayoutFactoryRuleItem controlVersion);
    }
}
