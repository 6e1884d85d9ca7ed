using Bridarix.Utils;

namespace RentaZo.CommonControls
{
    /// <summary>
    /// The program's main form.
    /// </summary>
    public interface IAppMainForm : IParentForm
    {
    }
}
