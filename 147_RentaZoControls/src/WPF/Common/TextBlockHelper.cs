/*
 * Attached properties that give a TextBlock tooltip and trimming information through two
 * independent paths. The cached path, switched on by IsCachedAutoToolTipEnabled or a non-blank
 * CachedStaticToolTip, listens to SizeChanged and sets the ToolTip to the full text when it
 * doesn't fit, appending StaticToolTip after a blank line. The dynamic path, switched on by
 * IsDynamicTrimmingCalculationEnabled, listens to width changes and Text binding updates and keeps
 * the read-only IsTextTrimmed flag current for styles or triggers to use. Both paths attach static
 * handlers to the TextBlock and its Dispatcher and detach them through their disable methods.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace RentaZo.Controls.WPF.Common
{
    public static class TextBlockHelper
    {
        /// <summary>
        /// Only its blankness matters here: a non-blank value switches the cached path on and a
        /// blank one switches it off; the tooltip text itself comes from StaticToolTip.
        /// </summary>
        public static readonly DependencyProperty CachedStaticToolTipProperty = DependencyProperty.RegisterAttached("CachedStaticToolTip", typeof(string), typeof(TextBlockHelper), new FrameworkPropertyMetadata(default(string), onCachedStaticToolTipPropertyChanged));

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static string GetCachedStaticToolTip(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(CachedStaticToolTipProperty);
        }

        public static void SetCachedStaticToolTip(DependencyObject dependencyObject, string value)
        {
            dependencyObject.SetValue(CachedStaticToolTipProperty, value);
        }

        private static void onCachedStaticToolTipPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            TextBlock textBlock = dependencyObject as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            // With the flag on, the handlers are already attached and stay so, whatever this value
            // becomes.
            if (GetIsCachedAutoToolTipEnabled(textBlock))
            {
                return;
            }

            if (!String.IsNullOrWhiteSpace(eventArgs.NewValue as string))
            {
                // Detaching first keeps a single subscription, since adding the same handler twice
                // would run it twice per size change.
                disableCachedAutoToolTip(textBlock);
                enableCachedAutoToolTip(textBlock);
            }
            else
            {
                disableCachedAutoToolTip(textBlock);
            }
        }

        public static readonly DependencyProperty IsCachedAutoToolTipEnabledProperty =
            DependencyProperty.RegisterAttached("IsCachedAutoToolTipEnabled", typeof(bool), typeof(TextBlockHelper),
            new FrameworkPropertyMetadata(false, onIsCachedAutoTooltipEnabledPropertyChanged));

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetIsCachedAutoToolTipEnabled(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(IsCachedAutoToolTipEnabledProperty);
        }

        public static void SetIsCachedAutoToolTipEnabled(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(IsCachedAutoToolTipEnabledProperty, value);
        }

        private static void onIsCachedAutoTooltipEnabledPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            TextBlock textBlock = dependencyObject as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            if (!String.IsNullOrWhiteSpace(GetStaticToolTip(textBlock)))
            {
                // Do not override the user's static tooltip by the dynamic tooltip bevavior.
                return;
            }

            if (eventArgs.NewValue.Equals(true))
            {
                // A non-blank CachedStaticToolTip may have hooked the handlers already.
                disableCachedAutoToolTip(textBlock);
                enableCachedAutoToolTip(textBlock);
            }
            else if (String.IsNullOrWhiteSpace(GetCachedStaticToolTip(textBlock)))
            {
                disableCachedAutoToolTip(textBlock);
            }
        }

        public static readonly DependencyProperty IsDynamicTrimmingCalculationEnabledProperty = DependencyProperty.RegisterAttached("IsDynamicTrimmingCalculationEnabled", typeof(bool), typeof(TextBlockHelper), new FrameworkPropertyMetadata(false, onIsDynamicTrimmingCalculationEnabledPropertyChanged));

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetIsDynamicTrimmingCalculationEnabled(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(IsDynamicTrimmingCalculationEnabledProperty);
        }
        
        public static void SetIsDynamicTrimmingCalculationEnabled(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(IsDynamicTrimmingCalculationEnabledProperty, value);
        }

        private static void onIsDynamicTrimmingCalculationEnabledPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            TextBlock textBlock = dependencyObject as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            // Each change to true attaches the three dynamic handlers once; a change to false
            // detaches them.
            if (eventArgs.NewValue.Equals(true))
            {
                enableAutoToolTip(textBlock);
            }
            else
            {
                disableAutoToolTip(textBlock);
            }
        }

        /// <summary>
        /// The key is needed to write the read-only IsTextTrimmed value; SetIsTextTrimmed is the
        /// writer in this class and updateIsTextTrimmedValue its only caller.
        /// </summary>
        public static readonly DependencyPropertyKey IsTextTrimmedKey =
            DependencyProperty.RegisterAttachedReadOnly("IsTextTrimmed", typeof(bool), typeof(TextBlockHelper),
            new PropertyMetadata(false));

        public static readonly DependencyProperty IsTextTrimmedProperty =
            IsTextTrimmedKey.DependencyProperty;

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetIsTextTrimmed(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(IsTextTrimmedProperty);
        }

        private static void SetIsTextTrimmed(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(IsTextTrimmedKey, value);
        }

        /// <summary>
        /// Extra text for the cached tooltip: appended to the full text when trimmed, shown alone
        /// when not. A non-blank value also stops IsCachedAutoToolTipEnabled from hooking handlers.
        /// </summary>
        public static readonly DependencyProperty StaticToolTipProperty = DependencyProperty.RegisterAttached("StaticToolTip", typeof(string), typeof(TextBlockHelper), new FrameworkPropertyMetadata(null));

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static string GetStaticToolTip(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(StaticToolTipProperty);
        }

        public static void SetStaticToolTip(DependencyObject dependencyObject, string value)
        {
            dependencyObject.SetValue(StaticToolTipProperty, value);
        }

        /// <summary>
        /// Recomputes the cached tooltip on demand, for example after Text changes without a size
        /// change, since the cached path otherwise reacts only to SizeChanged; null is ignored.
        /// </summary>
        public static void ForceSetTooltip(TextBlock tb)
        {
            if (tb == null)
            {
                return;
            }
            setTooltipIfNeeded(tb);
        }

        /// <summary>
        /// Casts the sender to TextBlock and, when it is one, removes both cached-path handlers.
        /// </summary>
        private static void onTextBlockShutdownStarted(Object sender, EventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            textBlock.Dispatcher.ShutdownStarted -= onTextBlockShutdownStarted;
            textBlock.SizeChanged -= onTextBlockSizeChanged;
        }

        private static void onTextBlockSizeChanged(Object sender, SizeChangedEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock != null)
            {
                setTooltipIfNeeded(textBlock);
            }
        }

        /// <summary>
        /// Detaches the dynamic path through disableAutoToolTip when the sender is a TextBlock.
        /// </summary>
        private static void onTextBlockShutdownStarted2(Object sender, EventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            disableAutoToolTip(textBlock);
        }

        private static void onTextBlockSizeChanged2(Object sender, SizeChangedEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            // Height changes are ignored because trimming is computed against width only.
            if (e.WidthChanged)
            {
                updateIsTextTrimmedValue(textBlock);
            }
        }

        private static void onTextBlockTargetUpdated(Object sender, DataTransferEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            // Only updates of a bound Text property count; WPF raises TargetUpdated only for
            // bindings with NotifyOnTargetUpdated set.
            if (e.Property == TextBlock.TextProperty)
            {
                updateIsTextTrimmedValue(textBlock);
            }
        }

        private static void disableCachedAutoToolTip(TextBlock textBlock)
        {
            textBlock.SizeChanged -= onTextBlockSizeChanged;
            textBlock.Dispatcher.ShutdownStarted -= onTextBlockShutdownStarted;
        }

        private static void enableCachedAutoToolTip(TextBlock textBlock)
        {
            setTooltipIfNeeded(textBlock);
            textBlock.SizeChanged += onTextBlockSizeChanged;
            textBlock.Dispatcher.ShutdownStarted += onTextBlockShutdownStarted;
        }

        private static void setTooltipIfNeeded(TextBlock textBlock)
        {
            // Without TextTrimming nothing is cut off, so the existing tooltip is left untouched.
            if (textBlock.TextTrimming == TextTrimming.None)
            {
                // Not trimming zone/text => there is no need for tooltip.
                return;
            }

            // Measuring with unlimited space makes DesiredSize the width the whole text would
            // need, which is then compared with the width actually laid out.
            textBlock.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

            string tooltipToSet = null;
            double desiredWidth = textBlock.DesiredSize.Width;
            string staticToolTip = GetStaticToolTip(textBlock);

            // Example: an ActualWidth of 80 against a desired width of 120 means trimming, so the
            // tooltip becomes the Text, then two line breaks and StaticToolTip when that is not
            // blank; a desired width of 60 falls to the else branch.
            if (textBlock.ActualWidth < desiredWidth)
            {
                // Trimming WILL occur. Set the tooltip accordingly.
                tooltipToSet = textBlock.Text;
                if (!String.IsNullOrWhiteSpace(staticToolTip))
                {
                    tooltipToSet += Environment.NewLine + Environment.NewLine + staticToolTip;
                }

                ToolTipService.SetToolTip(textBlock, tooltipToSet);
            }
            else 
            {
                // No trimming. There is no need to have a tooltip. But restore value if static tooltip available.
                if (!String.IsNullOrWhiteSpace(staticToolTip))
                {
                    tooltipToSet = staticToolTip;
                }

                // With a blank StaticToolTip this sets null, clearing any tooltip set while the
                // text was trimmed.
                ToolTipService.SetToolTip(textBlock, tooltipToSet);
            }
        }

        /// <summary>
        /// Lays the text out without a width limit, using the TextBlock's font settings and the
        /// current thread culture; for example a formatted width of 150 against an ActualWidth of
        /// 100 returns true.
        /// </summary>
        private static bool calculateIsTextTrimmed(TextBlock textBlock)
        {
            Typeface typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);

            FormattedText formattedText = new FormattedText(textBlock.Text, Thread.CurrentThread.CurrentCulture, textBlock.FlowDirection, typeface, textBlock.FontSize, textBlock.Foreground);
            return formattedText.Width > textBlock.ActualWidth;
        }

        private static void disableAutoToolTip(TextBlock textBlock)
        {
            textBlock.Dispatcher.ShutdownStarted -= onTextBlockShutdownStarted2;
            textBlock.SizeChanged -= onTextBlockSizeChanged2;
            textBlock.TargetUpdated -= onTextBlockTargetUpdated;
        }

        /// <summary>
        /// Calling this twice without disableAutoToolTip in between would add each handler twice,
        /// and each disable call removes only one subscription.
        /// </summary>
        private static void enableAutoToolTip(TextBlock textBlock)
        {
            textBlock.Dispatcher.ShutdownStarted += onTextBlockShutdownStarted2;
            textBlock.SizeChanged += onTextBlockSizeChanged2;
            textBlock.TargetUpdated += onTextBlockTargetUpdated;
        }

        private static void updateIsTextTrimmedValue(TextBlock textBlock)
        {
            // Wrapped text breaks onto new lines while calculateIsTextTrimmed measures without a
            // width limit, so any wrapping mode other than NoWrap counts as not trimmed.
            if (textBlock.TextTrimming == TextTrimming.None || textBlock.TextWrapping != TextWrapping.NoWrap)
            {
                // No ToolTip needed if there is no text trimming
                SetIsTextTrimmed(textBlock, false);
                return;
            }

            SetIsTextTrimmed(textBlock, calculateIsTextTrimmed(textBlock));
        }
    }
}
