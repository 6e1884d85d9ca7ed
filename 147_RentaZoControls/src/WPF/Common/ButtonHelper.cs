/*
 * Stores per-element button settings as WPF attached properties: images for the default, hover,
 * row-hover and vivid states, an image width, text labels, tooltips and four boolean state flags.
 * None of the properties registers a change callback or coercion, so the class only keeps values
 * on the element it is given. Any visual effect comes from whatever template, style or binding
 * reads the properties. Every property follows the same pattern: a static registered field and a
 * Get/Set pair that call GetValue and SetValue on the passed element. Each Get method casts
 * straight to the registered type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace RentaZo.Controls.WPF.Common
{
    public static class ButtonHelper
    {
        /// <summary>
        /// Image properties default to null, so a reader must cope with no image being assigned.
        /// The registered type is BitmapImage, so SetValue rejects an ImageSource of any other kind
        /// with an ArgumentException.
        /// </summary>
        public static readonly DependencyProperty DefaultImageProperty = DependencyProperty.RegisterAttached("DefaultImage", typeof(BitmapImage), typeof(ButtonHelper), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// The attribute lets the designer offer this attached property on any DependencyObject,
        /// not only on buttons; the same attribute on each Get method below does the same for its
        /// property.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static BitmapImage GetDefaultImage(DependencyObject element)
        {
            return (BitmapImage)element.GetValue(DefaultImageProperty);
        }
        public static void SetDefaultImage(DependencyObject element, BitmapImage value)
        {
            element.SetValue(DefaultImageProperty, value);
        }

        /// <summary>
        /// The width is an int that defaults to 16, not a double, so a value stored here must be an
        /// integer. A boxed double passed to SetValue fails the type check.
        /// </summary>
        public static readonly DependencyProperty DefaultImageWidthProperty = DependencyProperty.RegisterAttached("DefaultImageWidth", typeof(int), typeof(ButtonHelper), new FrameworkPropertyMetadata(16));
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static int GetDefaultImageWidth(DependencyObject element)
        {
            return (int)element.GetValue(DefaultImageWidthProperty);
        }
        public static void SetDefaultImageWidth(DependencyObject element, int value)
        {
            element.SetValue(DefaultImageWidthProperty, value);
        }

        /// <summary>
        /// The label strings default to string.Empty rather than null, so GetErrorLabel returns an
        /// empty string until something is set. Null can still be stored explicitly.
        /// </summary>
        public static readonly DependencyProperty ErrorLabelProperty = DependencyProperty.RegisterAttached("ErrorLabel", typeof(string), typeof(ButtonHelper), new FrameworkPropertyMetadata(string.Empty));
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static string GetErrorLabel(DependencyObject element)
        {
            return (string)element.GetValue(ErrorLabelProperty);
        }
        public static void SetErrorLabel(DependencyObject element, string value)
        {
            element.SetValue(ErrorLabelProperty, value);
        }

        /// <summary>
        /// The error, vivid and warning states each pair a label string with a ToolTip object; the
        /// tooltip defaults to null, meaning none has been assigned.
        /// </summary>
        public static readonly DependencyProperty ErrorToolTipProperty = DependencyProperty.RegisterAttached("ErrorToolTip", typeof(ToolTip), typeof(ButtonHelper), new FrameworkPropertyMetadata(null));
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static ToolTip GetErrorToolTip(DependencyObject element)
        {
            return (ToolTip)element.GetValue(ErrorToolTipProperty);
        }
        public static void SetErrorToolTip(DependencyObject element, ToolTip value)
        {
            element.SetValue(ErrorToolTipProperty, value);
        }

        /// <summary>
        /// HoverImage and RowHoverImage are separate slots, so setting one never fills the other;
        /// each stays null until assigned.
        /// </summary>
        public static readonly DependencyProperty HoverImageProperty = DependencyProperty.RegisterAttached("HoverImage", typeof(BitmapImage), typeof(ButtonHelper), new FrameworkPropertyMetadata(null));
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static BitmapImage GetHoverImage(DependencyObject element)
        {
            return (BitmapImage)element.GetValue(HoverImageProperty);
        }
        public static void SetHoverImage(DependencyObject element, BitmapImage value)
        {
            element.SetValue(HoverImageProperty, value);
        }

        public static readonly DependencyProperty RowHoverImageProperty = DependencyProperty.RegisterAttached("RowHoverImage", typeof(BitmapImage), typeof(ButtonHelper), new FrameworkPropertyMetadata(null));
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static BitmapImage GetRowHoverImage(DependencyObject element)
        {
            return (BitmapImage)element.GetValue(RowHoverImageProperty);
        }
        public static void SetRowHoverImage(DependencyObject element, BitmapImage value)
        {
            element.SetValue(RowHoverImageProperty, value);
        }
        

        /// <summary>
        /// The four boolean flags (busy, vivid, error, warning) all default to false, so GetIsBusy
        /// unboxes a valid bool even on an element where nothing was set.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.RegisterAttached("IsBusy", typeof(bool), typeof(ButtonHelper), new FrameworkPropertyMetadata(false));
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static bool GetIsBusy(DependencyObject element)
        {
            return (bool)element.GetValue(IsBusyProperty);
        }
        /// <summary>
        /// Unlike the getter, this setter takes a string and converts it with bool.Parse. That
        /// accepts "true" or "false" in any letter case with surrounding whitespace, and throws
        /// FormatException for other text and ArgumentNullException for null. Bindings, style
        /// setters and direct SetValue calls write IsBusyProperty without going through this
        /// method, so they store a bool with no parsing.
        /// </summary>
        public static void SetIsBusy(DependencyObject element, string value)
        {
            element.SetValue(IsBusyProperty, bool.Parse(value));
        }

        public static readonly DependencyProperty IsVividProperty = DependencyProperty.RegisterAttached("IsVivid", typeof(bool), typeof(ButtonHelper), new FrameworkPropertyMetadata(false));
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static bool GetIsVivid(DependencyObject element)
        {
            return (bool)element.GetValue(IsVividProperty);
        }
        /// <summary>
        /// Uses the same string-to-bool conversion as SetIsBusy; text other than true or false
        /// throws.
        /// </summary>
        public static void SetIsVivid(DependencyObject element, string value)
        {
            element.SetValue(IsVividProperty, bool.Parse(value));
        }

        public static readonly DependencyProperty IsErrorProperty = DependencyProperty.RegisterAttached("IsError", typeof(bool), typeof(ButtonHelper), new FrameworkPropertyMetadata(false));
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static bool GetIsError(DependencyObject element)
        {
            return (bool)element.GetValue(IsErrorProperty);
        }
        /// <summary>
        /// Uses the same string-to-bool conversion as SetIsBusy; text other than true or false
        /// throws.
        /// </summary>
        public static void SetIsError(DependencyObject element, string value)
        {
            element.SetValue(IsErrorProperty, bool.Parse(value));
        }

        public static readonly DependencyProperty IsWarningProperty = DependencyProperty.RegisterAttached("IsWarning", typeof(bool), typeof(ButtonHelper), new FrameworkPropertyMetadata(false));
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static bool GetIsWarning(DependencyObject element)
        {
            return (bool)element.GetValue(IsWarningProperty);
        }
        /// <summary>
        /// Uses the same string-to-bool conversion as SetIsBusy; text other than true or false
        /// throws.
        /// </summary>
        public static void SetIsWarning(DependencyObject element, string value)
        {
            element.SetValue(IsWarningProperty, bool.Parse(value));
        }

        /// <summary>
        /// The plain Label sits beside the state-specific labels (error, vivid, warning). Choosing
        /// which one to show is left to the code that reads them.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.RegisterAttached("Label", typeof(string), typeof(ButtonHelper), new FrameworkPropertyMetadata(string.Empty));
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static string GetLabel(DependencyObject element)
        {
            return (string)element.GetValue(LabelProperty);
        }
        public static void SetLabel(DependencyObject element, string value)
        {
            element.SetValue(LabelProperty, value);
        }

        /// <summary>
        /// VividImage, VividLabel and VividToolTip hold the content for the vivid state, which
        /// IsVivid flags.
        /// </summary>
        public static readonly DependencyProperty VividImageProperty = DependencyProperty.RegisterAttached("VividImage", typeof(BitmapImage), typeof(ButtonHelper), new FrameworkPropertyMetadata(null));
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static BitmapImage GetVividImage(DependencyObject element)
        {
            return (BitmapImage)element.GetValue(VividImageProperty);
        }
        public static void SetVividImage(DependencyObject element, BitmapImage value)
        {
            element.SetValue(VividImageProperty, value);
        }

        public static readonly DependencyProperty VividLabelProperty = DependencyProperty.RegisterAttached("VividLabel", typeof(string), typeof(ButtonHelper), new FrameworkPropertyMetadata(string.Empty));
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static string GetVividLabel(DependencyObject element)
        {
            return (string)element.GetValue(VividLabelProperty);
        }
        public static void SetVividLabel(DependencyObject element, string value)
        {
            element.SetValue(VividLabelProperty, value);
        }

        public static readonly DependencyProperty VividToolTipProperty = DependencyProperty.RegisterAttached("VividToolTip", typeof(ToolTip), typeof(ButtonHelper), new FrameworkPropertyMetadata(null));
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static ToolTip GetVividToolTip(DependencyObject element)
        {
            return (ToolTip)element.GetValue(VividToolTipProperty);
        }
        public static void SetVividToolTip(DependencyObject element, ToolTip value)
        {
            element.SetValue(VividToolTipProperty, value);
        }

        /// <summary>
        /// WarningLabel and WarningToolTip hold the content for the warning state, which IsWarning
        /// flags; like the others, they only store what is set.
        /// </summary>
        public static readonly DependencyProperty WarningLabelProperty = DependencyProperty.RegisterAttached("WarningLabel", typeof(string), typeof(ButtonHelper), new FrameworkPropertyMetadata(string.Empty));
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static string GetWarningLabel(DependencyObject element)
        {
            return (string)element.GetValue(WarningLabelProperty);
        }
        public static void SetWarningLabel(DependencyObject element, string value)
        {
            element.SetValue(WarningLabelProperty, value);
        }

        public static readonly DependencyProperty WarningToolTipProperty = DependencyProperty.RegisterAttached("WarningToolTip", typeof(ToolTip), typeof(ButtonHelper), new FrameworkPropertyMetadata(null));
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static ToolTip GetWarningToolTip(DependencyObject element)
        {
            return (ToolTip)element.GetValue(WarningToolTipProperty);
        }
        public static void SetWarningToolTip(DependencyObject element, ToolTip value)
        {
            element.SetValue(WarningToolTipProperty, value);
        }
    }
}
