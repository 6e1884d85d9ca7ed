/*
 * Hosts a ResourceSelectorViewModel built from the content info and selection mode, and exposes
 * its colors as brush dependency properties. The constructor builds the model, copies a given
 * color scheme into the brushes and then sets the model as DataContext. Selection changes come
 * back through the onSelectionChanged callback handed to the model and are raised again as
 * SelectionChanged. Size changes of the items area reach the model as an integer width.
 * UpdateContent and SelectedResourceIds pass straight through to the same model instance.
 */
using System; using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
    /// <summary>
    /// Interaction logic for ResourceSelectorControl.xaml
    /// </summary>
    [RentaZo.Utils.Gui.NonLocalized]
    public partial class ResourceSelectorControl : UserControl
    {
        /// <summary>
        /// Assigned only in the constructor and used for the whole lifetime of the control.
        /// </summary>
        private ResourceSelectorViewModel model;

        #region UI Properties and dependency properties
        /// <summary>
        /// Each default brush in this region is stored in the property metadata and is shared by
        /// every control instance that does not set its own brush.
        /// </summary>
        public static readonly DependencyProperty BorderColorProperty =
        DependencyProperty.Register("BorderColor", typeof(Brush), typeof(ResourceSelectorControl), new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(177, 193, 205))));

        public Brush BorderColor
        {
            get { return (Brush)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public static readonly DependencyProperty HeaderColorProperty =
        DependencyProperty.Register("HeaderColor", typeof(Brush), typeof(ResourceSelectorControl), new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(47, 132, 183))));

        public Brush HeaderColor
        {
            get { return (Brush)GetValue(HeaderColorProperty); }
            set { SetValue(HeaderColorProperty, value); }
        }

        /// <summary>
        /// ResourceSelectorColorScheme has no matching color, so a scheme never changes this brush;
        /// only a direct set does.
        /// </summary>
        public static readonly DependencyProperty HeaderBackgroundColorProperty =
        DependencyProperty.Register("HeaderBackgroundColor", typeof(Brush), typeof(ResourceSelectorControl), new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(241, 240, 240))));

        public Brush HeaderBackgroundColor
        {
            get { return (Brush)GetValue(HeaderBackgroundColorProperty); }
            set { SetValue(HeaderBackgroundColorProperty, value); }
        }

        public static readonly DependencyProperty LanguageNameColorProperty =
        DependencyProperty.Register("LanguageNameColor", typeof(Brush), typeof(ResourceSelectorControl), new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(0, 0, 0))));

        public Brush LanguageNameColor
        {
            get { return (Brush)GetValue(LanguageNameColorProperty); }
            set { SetValue(LanguageNameColorProperty, value); }
        }

        public static readonly DependencyProperty ResourceItemColorProperty =
        DependencyProperty.Register("ResourceItemColor", typeof(Brush), typeof(ResourceSelectorControl), new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(177, 193, 205))));

        public Brush ResourceItemColor
        {
            get { return (Brush)GetValue(ResourceItemColorProperty); }
            set { SetValue(ResourceItemColorProperty, value); }
        }

        public static readonly DependencyProperty SelectedResourceItemColorProperty =
        DependencyProperty.Register("SelectedResourceItemColor", typeof(Brush), typeof(ResourceSelectorControl), new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(47,132,183))));

        public Brush SelectedResourceItemColor
        {
            get { return (Brush)GetValue(SelectedResourceItemColorProperty); }
            set { SetValue(SelectedResourceItemColorProperty, value); }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceSelectorControl"/> class.
        /// </summary>
        /// <param name="contentInfo">The content info.</param>
        /// <param name="selectionMode">The selection mode.</param>
        /// <param name="colorScheme">The color scheme.</param>
        public ResourceSelectorControl(ResourceSelectorContentInfo contentInfo, ResourceSelectorSelectionMode selectionMode, ResourceSelectorColorScheme colorScheme = null)
            :base()
        {
            InitializeComponent();
            // The private onSelectionChanged method becomes the model's callback, which ties
            // selection changes in the model to this control's SelectionChanged event.
            model = new ResourceSelectorViewModel(
                contentInfo, 
                selectionMode, 
                onSelectionChanged
            );

            // With a null scheme, the dependency property defaults stay in place.
            if (colorScheme != null)
            {
                // Color.FromRgb builds an opaque color, so any alpha in the scheme's colors is
                // dropped.
                this.BorderColor = new SolidColorBrush(Color.FromRgb(colorScheme.BorderColor.R, colorScheme.BorderColor.G, colorScheme.BorderColor.B));
                this.HeaderColor = new SolidColorBrush(Color.FromRgb(colorScheme.HeaderColor.R, colorScheme.HeaderColor.G, colorScheme.HeaderColor.B));
                this.LanguageNameColor = new SolidColorBrush(Color.FromRgb(colorScheme.LanguageNameColor.R, colorScheme.LanguageNameColor.G, colorScheme.LanguageNameColor.B));
                this.ResourceItemColor = new SolidColorBrush(Color.FromRgb(colorScheme.ResourceItemColor.R, colorScheme.ResourceItemColor.G, colorScheme.ResourceItemColor.B));
                this.SelectedResourceItemColor = new SolidColorBrush(Color.FromRgb(colorScheme.SelectedResourceItemColor.R, colorScheme.SelectedResourceItemColor.G, colorScheme.SelectedResourceItemColor.B));
            }

            this.DataContext = model;
        }
        #endregion

        /// <summary>
        /// Occurs when [selection changed].
        /// </summary>
        public event ResourceSelectorSelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// Occurs when the mouse enters the selector.
        /// </summary>
        public event EventHandler MouseEnter;

        /// <summary>
        /// Occurs when the mouse leaves the selector.
        /// </summary>
        public event EventHandler MouseLeave;

        /// <summary>
        /// Raises the plain MouseEnter event after the base handling, with this control as the
        /// sender and the routed MouseEventArgs passed as its EventArgs.
        /// </summary>
        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            if (MouseEnter != null)
            {
                MouseEnter(this, e);
            }
        }

        /// <summary>
        /// Mirrors OnMouseEnter for the mouse leaving.
        /// </summary>
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (MouseLeave != null)
            {
                MouseLeave(this, e);
            }
        }

        /// <summary>
        /// Updates the content.
        /// </summary>
        /// <param name="contentInfo">The content info.</param>
        public void UpdateContent(ResourceSelectorContentInfo contentInfo)
        {
            // The content goes to the model the control already holds; DataContext is not assigned
            // again.
            this.model.UpdateContent(contentInfo);
        }

        private void ItemsPresenter_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The width is truncated to an int before the model receives it, so 250.7 becomes 250.
            this.model.OnResourceAreaWidthChanged((int)e.NewSize.Width);
        }

        /// <summary>
        /// Gets the selected resource ids.
        /// </summary>
        public Dictionary<string, IEnumerable<Guid>> SelectedResourceIds
        {
            get
            {
                // Read from the model on each access.
                return this.model.SelectedResourceIds;
            }
        }

        /// <summary>
        /// The model calls this with the resource id, a language string and the new selection
        /// state, and the arguments are passed on unchanged.
        /// </summary>
        private void onSelectionChanged(Guid resourceId, string lang, bool isSelected)
        {
            // When nothing has subscribed, the selection change is dropped without notice.
            if (SelectionChanged != null)
            {
                SelectionChanged(resourceId, lang, isSelected);
            }
        }
    }
}
