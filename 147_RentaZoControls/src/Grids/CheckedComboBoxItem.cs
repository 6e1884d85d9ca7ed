/*
 * Holds a mutable name and value pair for one list entry; either may be null, and the
 * parameterless constructor leaves both null.
 */
namespace RentaZo.Controls.Grids
{
    public class CheckedComboBoxItem
    {
        private object val;

        public object Value
        {
            get { return val; }
            set { val = value; }
        }

        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public CheckedComboBoxItem()
        {
        }

        public CheckedComboBoxItem(string name, object val)
        {
            this.val = val;
            this.name = name;
        }

        /// <summary>
        /// Gives a diagnostic text such as name: 'A', value: 3; a null value prints as nothing
        /// after "value: ".
        /// </summary>
        public override string ToString()
        {
            return string.Format("name: '{0}', value: {1}", name, val?.ToString());
        }
    }
}
