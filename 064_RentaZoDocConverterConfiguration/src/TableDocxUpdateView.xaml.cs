/*
 * Pairs a WPF user control with a view model that holds three yes/no options, so a caller can read
 * them as one fixed set. The view fills in its texts from resources only at run time. The view
 * model keeps each option in a private field behind a bindable property. Reading
 * TableDocxUpdateModel copies the current field values into a new immutable object.
 */
using System.Reflection;
using System.Text;
using System.Windows.Controls;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.DocConverterConfiguration
{
    /// <summary>
    /// Immutable snapshot whose required init properties force a caller to set all three flags when
    /// creating it.
    /// </summary>
    public class TableDocxUpdateModel
    {
        public required bool TagFormattingMustMatch
        {
            get;
            init;
        }

        public required bool SourceMustBeIdentical
        {
            get;
            init;
        }

        public required bool ChangeTrackingEnabled
        {
            get;
            init;
        }
    }

    /// <summary>
    /// Interaction logic for TableDocxUpdateView.xaml
    /// </summary>
    public partial class TableDocxUpdateView : UserControl
    {

        public TableDocxUpdateView()
        {
            InitializeComponent();
            // Localizes the control's texts only at run time, never in the designer.
            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            }
        }
       
    }



    public class TableDocxUpdateViewModel : ViewModelBase
    {
        private bool tagFormattingMustMatch;
        private bool changeTrackingEnabled;

        /// <summary>
        /// Builds a new object on every read, so an object returned earlier keeps its values when
        /// the properties change later.
        /// </summary>
        public TableDocxUpdateModel TableDocxUpdateModel
        {
            get
            {
                return new TableDocxUpdateModel()
                {
                    TagFormattingMustMatch = this.tagFormattingMustMatch,
                    SourceMustBeIdentical = this.sourceMustBeIdentical,
                    ChangeTrackingEnabled= this.changeTrackingEnabled
                };
            }
        }

        /// <summary>
        /// Static, and looked up in the resource manager on each read rather than cached.
        /// </summary>
        public static string Headertext
        {
            get
            {
                return RentaZoResourceManager.Instance.GetString("ConfigurationDialog.TableDocxUpdateViewModel.Headertext");
            }
        }

        public bool TagFormattingMustMatch
        {
            get
            {
                return tagFormattingMustMatch;
            }
            set
            {
                Set(ref tagFormattingMustMatch, value, "TagFormattingMustMatch");
            }
        }

        /// <summary>
        /// Starts as true, while the other two flags start false, so a new view model's snapshot is
        /// (false, true, false).
        /// </summary>
        private bool sourceMustBeIdentical = true;
        
        public bool SourceMustBeIdentical
        {
            get
            {
                return sourceMustBeIdentical;
            }
            set
            {
                Set(ref sourceMustBeIdentical, value, "SourceMustBeIdentical");
            }
        }

        public bool ChangeTrackingEnabled
        {
            get
            {
                return changeTrackingEnabled;
            }
            set
            {
                Set(ref changeTrackingEnabled, value, "ChangeTrackingEnabled");
            }
        }

    }
}
