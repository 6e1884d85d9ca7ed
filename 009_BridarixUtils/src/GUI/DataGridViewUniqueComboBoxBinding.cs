namespace Bridarix.Utils.GUI
{
    using System.ComponentModel;

    /// <summary>
    /// This class is a helper for the DataGridViewUniqueComboBoxCell.
    /// It stores a bindinglist with string options and the corresponding 
    /// bindinglist with handles of the string options.
    /// The handles are unique (nobody can add same handles).
    /// Also a current selection is given by an integer, which is the 
    /// handle of the selection. It has alay get and set function.
    /// Strings can not be added updated from outside, these function
    /// will store them and donot changed from outside.
    /// If the selection changes then two event will be raised:
    /// 1. PropertyChanged event to notify the outside binding that the 
    /// Property of the class has changed
    /// 2. A SelectionChanged with the new selection and a boolean of the
    /// control is selected. It is used by the cell to changed the binded 
    /// items in the dataset, and move the forcus from the cell.
    /// </summary>
    public class DataGridViewUniqueComboBoxBinding : INotifyPropertyChanged
    {
        /// <summary>
        /// This delegeate is called when the items of this class is changing.
        /// It notifies that the selection changed to an another selection.
        /// Used by the cell to changed the bindings, and focus easily.
        /// The changedByUser will tell wether the selection was changed by an
        /// user, this is important to notify the outside binding for the 
        /// change
        /// </summary>
        /// <param name="i">The new selection</param>
        /// <param name="changedByUser">If the newselection is selected by the 
        /// user or not
        /// (set programmaticly)</param>
        public delegate void SelectionChangedDelegate(int i, bool changedByUser);

        /// <summary>
        /// Bindinglist that contains all strings, internal, and use the set method
        /// to store a new string
        /// </summary>
        private BindingList<string> options_;

        /// <summary>
        /// Bindinglist that contains all values, internal, and use a add and 
        /// remove operation
        /// to store a new string
        /// (It is readonly)
        /// </summary>
        private BindingList<int> values_;

        /// <summary>
        /// The selection given by the handle
        /// </summary>
        private int selection_;

        /// <summary>
        /// The effective string tha belongs to the selection
        /// </summary>
        private string selectedstring_;

        /// <summary>
        /// Wether the selected integer was set by an user
        /// </summary>
        public bool ChangedByUser;

        /// <summary>
        /// The options that is saved in this class
        /// </summary>
        public BindingList<string> Options
        {
            get
            {
                return options_;
            }
        }

        /// <summary>
        /// The values of the saved options that is saved in this class
        /// </summary>
        public BindingList<int> Values
        {
            get
            {
                return values_;
            }
        }

        /// <summary>
        /// The selection, the value that is managing the current selection
        /// </summary>
        public int Selection
        {
            // Only notify the outside selection and set the value if the 
            // element is in the bindinglist
            get
            {
                return selection_;
            }

            set
            {
                // options_ and values_ are parallel lists: the string at a position belongs to the
                // handle at the same position, so the index found here picks the matching string.
                // An unknown handle throws and leaves the selection unchanged.
                if (values_.Contains(value))
                {
                    int index = values_.IndexOf(value);

                    // Make real changes in the class selection and string
                    selection_ = value;
                    selectedstring_ = options_[index];

                    // Send a property changed for the class and the string
                    NotifyPropertyChanged("Selection");
                    // Both names are raised on every change, because either setter moves the
                    // handle and the string together. PropertyChanged goes out before
                    // SelectionChanged, so the binding sees the new values before the cell reacts.
                    NotifyPropertyChanged("SelectedString");

                    // Send the selection changed with the new selection
                    NotifySelectionChanged(value, ChangedByUser);
                }
                else
                {
                    throw new System.Exception("No such element!");
                }
            }
        }

        /// <summary>
        /// The selected string by the user
        /// </summary>
        public string SelectedString
        {
            // Only set the selection and selected string if the string is in 
            // the bindinglist, else throw an execption
            get
            {
                return selectedstring_;
            }

            set
            {
                // A string missing from the options throws. Because options are unique, IndexOf
                // finds the one matching handle.
                if (options_.Contains(value))
                {
                    int index = options_.IndexOf(value);

                    // Make the real changes in the class and send events
                    selectedstring_ = value;
                    selection_ = values_[index];

                    NotifyPropertyChanged("Selection");
                    NotifyPropertyChanged("SelectedString");

                    // ChangedByUser is passed as it stands at this moment. Callers set it before
                    // assigning, and it is never reset here.
                    NotifySelectionChanged(values_[index], ChangedByUser);
                }
                else
                {
                    throw new System.Exception("No such element!");
                }
            }
        }

        /// <summary>
        /// event that is raised if the class changed with another selection, 
        /// it notifies the parents
        /// </summary>
        public event SelectionChangedDelegate SelectionChanged;

        /// <summary>
        /// If the control is able to use empty strings
        /// </summary>
        public bool HasEmptyElement
        {
            get
            {
                return hasemptyelement_;
            }

            set
            {
                hasemptyelement_ = value;

                // Turning the flag off removes handle -1 and its empty string through
                // RemoveOption, which keeps both lists aligned.
                if(value == false && values_.Contains(-1))
                {
                    RemoveOption(-1);
                }

                if (value == true && !(values_.Contains(-1)))
                {
                    // Inserting at position 0 puts the empty element back at the front, where the
                    // constructor and ClearOptions place it.
                    this.options_.Insert(0, string.Empty);
                    this.values_.Insert(0, -1);
                }
            }
        }

        /// <summary>
        /// Stores the HasEmptyElement of the control
        /// </summary>
        private bool hasemptyelement_ = true;

        /// <summary>
        /// Constructor, where the options are initialized and 
        /// string.Empty and -1 is added for the empty element that
        /// is default.
        /// The first selection is set to -1 and the selection is empty
        /// </summary>
        public DataGridViewUniqueComboBoxBinding()
        {
            // Initialize the lists
            options_ = new BindingList<string>();
            values_ = new BindingList<int>();

            // Because we always have to store this, we always add the empty 
            // string
            options_.Add(string.Empty);
            values_.Add(-1);

            // The first selection is the empty field.
            selection_ = -1;
            // Runs the SelectedString setter, which finds the empty string at position 0 and sets
            // the handle to -1. No handler can be attached yet inside the constructor, so no event
            // reaches anyone.
            SelectedString = "";
        }

        /// <summary>
        /// Method to add a new option with a value that will be the handle
        /// The values are unique, to avoid conflicts
        /// </summary>
        /// <param name="value">The new value that is added</param>
        /// <param name="option">The new option string</param>
        public void AddOption(int value, string option)
        {
            // Check the method is well called
            if (option.Equals(string.Empty) || value == -1)
            {
                // -1 and the empty string are reserved for the empty element, so they are refused
                // whatever HasEmptyElement is.
                throw new System.ArgumentException("Value -1 and empty option is not allowed to add");
            }

            if (options_.Contains(option))
            {
                throw new System.ArgumentException("The given option '" + option + "' already exists in the options list!");
            }

            // Both the string and the handle must be new. With duplicates, IndexOf would only ever
            // find the first one, and a lookup from one list could return the wrong partner in the
            // other.
            if (values_.Contains(value))
            {
                throw new System.ArgumentException("The given value '" + value.ToString() + "' already exists in the list of values!");
            }

            // If the controll is okey to use this we add both new values to the lists
            options_.Add(option);
            values_.Add(value);
        }

        /// <summary>
        /// Remove an option by a given string
        /// </summary>
        /// <param name="option">The given option to remove</param>
        public void RemoveOption(string option)
        {
            if (options_.Contains(option))
            {
                // Get the index of the option
                int c = options_.IndexOf(option);

                // Remove the option and the value with the index
                options_.Remove(option);
                // The position is taken before Remove, which drops the first equal string. With
                // unique options that is the same position, so the handle at it is removed as
                // well.
                values_.RemoveAt(c);
            }
        }

        /// <summary>
        /// Remove an option by a given value
        /// </summary>
        /// <param name="index">The value of the element that is removed</param>
        public void RemoveOption(int index)
        {
            // The argument is a handle value, not a list position. It is looked up in values_, and
            // both entries at its position are removed. An unknown handle is ignored without an
            // error.
            if (values_.Contains(index))
            {
                int c = values_.IndexOf(index);

                // Remove the option and the value
                options_.RemoveAt(c);
                values_.RemoveAt(c);
            }
        }

        /// <summary>
        /// Clears all of the options that was saved, and creates the empty
        /// element with "string.Empty" and "-1".
        /// The selection is adjusted to -1 and "string.Empty"
        /// </summary>
        public void ClearOptions()
        {
            // All options are now cleared
            options_.Clear();
            values_.Clear();

            // We want to have the empty element in every case
            options_.Add(string.Empty);
            values_.Add(-1);

            // Set the selected to the def
            selection_ = -1;
            // Unlike in the constructor, subscribers may be attached here, so this raises both
            // PropertyChanged notifications and SelectionChanged with -1 and the current
            // ChangedByUser.
            SelectedString = "";
        }

        // EVENTS //

        /// <summary>
        /// Notify the parents that the class has changed (Used by the frameworkt)
        /// Sets the selction of the class
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Notification function that it raises the event of the property 
        /// change for the ipnotifyproperty framework
        /// </summary>
        /// <param name="name">The name of the property</param>
        private void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Notificattion function that raises an event of selection change
        /// that will send the new selection and the bool if this was 
        /// programmed or by user
        /// </summary>
        /// <param name="i">The selection</param>
        /// <param name="changedByUser">The bool if the user was changed to this 
        /// selection by programm or by user</param>
        private void NotifySelectionChanged(int i, bool changedByUser)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(i, changedByUser);
            }
        }

        #endregion

        /// <summary>
        /// ToString method to have uniqe stringconvertation
        /// </summary>
        /// <returns>The string that was selected</returns>
        public override string ToString()
        {
            // ToString never returns null, so a bound cell gets an empty text instead.
            if (SelectedString == null)
            {
                return string.Empty;
            }
            else
            {
                return SelectedString;
            }
        }
    }
}
