using RentaZo.Controls.ResFx;

namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, ResourceCollectionViewModel.) One resource row of
    /// the list: its name, location and issue, and the line copied to the clipboard for it.
    /// </summary>
    public class ResourceViewModel
    {
        private readonly ResourceModel model;

        public ResourceViewModel(ResourceModel model)
        {
            this.model = model;
        }

        public string Name => model.Name;

        public string Location => model.Location;

        public HeavyResourceOperationErrorType Issue => model.Issue;

        /// <summary>Name and location separated by a tab, and the issue when there is one.</summary>
        public override string ToString()
        {
            return Issue == HeavyResourceOperationErrorType.None ? Name + "\t" + Location : Name + "\t" + Location + "\t" + Issue;
        }
    }
}
