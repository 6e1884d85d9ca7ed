using Bridarix.Utils;

namespace RentaZo.CommonControls
{
    /// <summary>
    /// Gives the parent form of the calling thread and the program's main form.
    /// </summary>
    public interface IThreadParentFormHelper
    {
        IParentForm ThreadParentForm { get; }

        IAppMainForm AppMainForm { get; }
    }
}
