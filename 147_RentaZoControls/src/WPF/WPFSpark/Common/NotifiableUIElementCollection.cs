/*
 * A child collection whose Add hands each element to its logical parent's AddChild and returns
 * that result. The logical parent must implement INotifiableParent or the cast throws. A null
 * parent makes Add return -1 without adding the element.
 */
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.WPFSpark.Common
{
	public class NotifiableUIElementCollection : UIElementCollection
    {
        private INotifiableParent parent;

        public NotifiableUIElementCollection(UIElement visualParent, FrameworkElement logicalParent)
            : base(visualParent, logicalParent)
        {
            this.parent = (INotifiableParent)logicalParent;
        }

        public override int Add(UIElement element)
        {
            if (parent != null)
            {
                return parent.AddChild(element);
            }

            return -1;
        }
    }
}
