/*
 * Immutable pair of the label shown in a sort box and the property name it sorts by.
 */
namespace RentaZo.Project
{
    public class SortBoxItem
    {
        public string DisplayName { get; private set; }
        public string PropertyName { get; private set; }
        public SortBoxItem(string displayName, string propertyName)
        {
            this.DisplayName = displayName;
            this.PropertyName = propertyName;
        }
    }
}
