/*
 * Holds one row of the people-and-prices grid: a group node that can carry a Reviewer1, a
 * Reviewer2 and a translator, each with selected and hover flags for the view. Every setter raises
 * PropertyChanged so bindings refresh. The flag setters raise it only on a real change, while the
 * three person setters raise it on every assignment. The row's language is a
 * Bridarix.Utils.Language built from the name, and only a row without a parent shows it as its
 * Name.
 */
using RentaZo.Controls.WPF;

namespace RentaZo.Project.ServerProject.Finances.PeopleAndPrices
{
    class PeopleAndPricesItemViewModel : HierarchicalListViewItemViewModelBase
    {
        private bool isReview1Selected;
        private bool isReview1Hover;
        private bool isReview2Selected;
        private bool isReview2Hover;
        private bool isTranslationSelected;
        private bool isTranslatorHover;
        private Bridarix.Utils.Language language;
        private PersonAndPriceViewModel reviewer1;
        private PersonAndPriceViewModel reviewer2;
        private PersonAndPriceViewModel translator;

        /// <summary>
        /// Rows are created as non-focusable group nodes with a fixed height of 38.
        /// </summary>
        public PeopleAndPricesItemViewModel(string name)
            :base(name, NodeTypeEnum.Group, null, string.Empty)
        {
            this.isFocusable = false;
            this.itemHeight = 38;
        }
        public bool IsReview1Selected
        {
            get { return isReview1Selected; }
            set {
                // The old value is read before the write so the notification fires only when the
                // flag actually flips; the hover setters reach the same result by returning early.
                var oldValue = this.isReview1Selected;
                this.isReview1Selected = value;
                if(oldValue != value)
                {
                    this.RaisePropertyChanged("IsReview1Selected");
                }
            }
        }
        public bool IsReview1Hover
        {
            get { return isReview1Hover; }
            set {
                var oldValue = this.isReview1Hover;
                if (oldValue == value)
                {
                    return;
                }
                this.isReview1Hover = value;
                this.RaisePropertyChanged("IsReview1Hover");
            }
        }
        public bool IsReview2Selected
        {
            get { return isReview2Selected; }
            set {
                var oldValue = this.isReview2Selected;
                this.isReview2Selected = value;
                if (oldValue != value)
                {
                    this.RaisePropertyChanged("IsReview2Selected");
                }
            }
        }
        public bool IsReview2Hover
        {
            get { return isReview2Hover; }
            set {
                var oldValue = this.isReview2Hover;
                if (oldValue == value)
                {
                    return;
                }
                this.isReview2Hover = value;
                this.RaisePropertyChanged("IsReview2Hover");
            }
        }
        public bool IsTranslationSelected
        {
            get { return isTranslationSelected; }
            set {
                var oldValue = this.isTranslationSelected;
                this.isTranslationSelected = value;
                if (oldValue != value)
                {
                    this.RaisePropertyChanged("IsTranslationSelected");
                }
            }
        }
        public bool IsTranslatorHover
        {
            get { return isTranslatorHover; }
            set {
                var oldValue = this.isTranslatorHover;
                if (oldValue == value)
                {
                    return;
                }
                this.isTranslatorHover = value;
                this.RaisePropertyChanged("IsTranslatorHover");
            }
        }
        public Bridarix.Utils.Language Language
        {
            get { return this.language; }
        }

        public override string Name
        {
            get {
                // Child rows return an empty name so the language label appears once, on the root
                // of its group, where the language's DisplayName is shown.
                return this.parent == null ? this.language.DisplayName : string.Empty;
            }
            set
            {
                // The language field is assigned only here, so Language keeps its default until
                // Name is set. Language is raised too because it comes from the same value.
                this.language = new Bridarix.Utils.Language(value);
                this.RaisePropertyChanged("Name");
                this.RaisePropertyChanged("Language");
            }
        }

        public PersonAndPriceViewModel Reviewer1
        {
            get { return this.reviewer1; }
            set
            {
                // This raises on every assignment, even when the same person is set again, so
                // bound cells re-read it each time.
                this.reviewer1 = value;
                this.RaisePropertyChanged("Reviewer1");
            }
        }

        public PersonAndPriceViewModel Reviewer2
        {
            get { return this.reviewer2; }
            set
            {
                this.reviewer2 = value;
                this.RaisePropertyChanged("Reviewer2");
            }
        }

        public PersonAndPriceViewModel Translator
        {
            get { return this.translator; }
            set
            {
                this.translator = value;
                this.RaisePropertyChanged("Translator");
            }
        }
    }
}
