/*
 * Draws a three-part progress bar as a WPF panel built in code: a light full-width border at the
 * back, a horizontal row of three stretched gradient images, and a percentage text on top, all
 * layered in one grid. Assigning ProgressValues clamps the values into nested order, turns them
 * into width ratios, resizes the images and rewrites the text. The ratios stay in fields so
 * MeasureOverride and ArrangeOverride can reapply them whenever the size changes. ShowProgressText
 * fades the text in while dimming the images, or the reverse.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using Bridarix.Utils.GUI;
using System.Windows.Media.Animation;

namespace RentaZo.Controls.WPF
{
    using Grid = System.Windows.Controls.Grid; // RentaZo.Controls.Grid (the old rich text box grid) would hide it here
    /// <summary>
    /// In order for us to show each kind of progress, we need three values: they are
    /// pretty close in spirit to the model known as the Russian Doll of Progress Values.
    /// TranslatorProgressValue >= Reviewer1ProgressValue >= Reviewer2ProgressValue
    /// Each ProgressValue means the relative amount of processing that was performed
    /// at the time of calculation. So, for example, if Reviewer1ProgressValue is 0.3,
    /// that means: 
    /// 30% of the segments were approved in Translation, 
    /// 30% of the segments were approved in Review 1 and 
    /// 0% of the segments were approved in Review 2.
    /// 
    /// Everything between 0 and 1 is legal. Translation cannot be less than Review 1.
    /// Review 1 cannot be less than Review 2, either.
    /// </summary>
    public class TrioProgressValues
    {
        /// <summary>
        /// The panel's change callback clamps these fields in place on the very instance that was
        /// assigned. Editing a field of an instance that is already assigned raises no property
        /// change, so assign a new instance to redraw.
        /// </summary>
        public double TranslatorProgressValue;
        public double Reviewer1ProgressValue;
        public double Reviewer2ProgressValue;
    }

    /// <summary>
    /// Holds a single grid child and sizes that grid's parts itself in its layout overrides.
    /// </summary>
    [RentaZoLocalized]
    public class TrioProgressIndicatorPanelDerivative : Panel
    {
        #region static dependency property supports
        /// <summary>
        /// XAML and bindings call SetValue directly and skip this wrapper, so all reaction to a new
        /// value lives in OnProgressValuesPropertyChanged.
        /// </summary>
        public TrioProgressValues ProgressValues
        {
            get { return (TrioProgressValues)GetValue(ProgressValuesProperty); }
            set { SetValue(ProgressValuesProperty, value); }
        }

        public bool ShowProgressText
        {
            get { return (bool)GetValue(ShowProgressTextProperty); }
            set { SetValue(ShowProgressTextProperty, value); }
        }

        /// <summary>
        /// The default is one all-zero instance created at registration and shared by every panel
        /// that has not been given its own value.
        /// </summary>
        public static readonly DependencyProperty ProgressValuesProperty = DependencyProperty.Register(
            "ProgressValues", typeof(TrioProgressValues), typeof(TrioProgressIndicatorPanelDerivative),
            new PropertyMetadata(new TrioProgressValues(), OnProgressValuesPropertyChanged));

        /// <summary>
        /// Defaults to false, which matches the text brush starting at opacity 0, so the text is
        /// hidden until this is set.
        /// </summary>
        public static readonly DependencyProperty ShowProgressTextProperty = DependencyProperty.Register(
            "ShowProgressText", typeof(bool), typeof(TrioProgressIndicatorPanelDerivative),
            new PropertyMetadata(false, OnShowProgressTextPropertyChanged));

        /// <summary>
        /// The new value must not be null, because standardizeProgressValues reads its fields
        /// directly.
        /// </summary>
        private static void OnProgressValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrioProgressIndicatorPanelDerivative thePanel = (TrioProgressIndicatorPanelDerivative)d;

            standardizeProgressValues(thePanel.ProgressValues);

            // The ratios are the gaps between the nested values: with T=0.8, R1=0.5 and R2=0.2
            // they come out as 0.2 for R2, 0.3 for R1, 0.3 for T and 0.2 untranslated, which sum
            // to 1.
            thePanel.reviewer2WidthRatio = thePanel.ProgressValues.Reviewer2ProgressValue;
            thePanel.reviewer1WidthRatio = thePanel.ProgressValues.Reviewer1ProgressValue - thePanel.reviewer2WidthRatio;
            thePanel.translatorWidthRatio = thePanel.ProgressValues.TranslatorProgressValue - thePanel.reviewer2WidthRatio - thePanel.reviewer1WidthRatio;
            thePanel.untranslatedWidthRatio = 1 - thePanel.reviewer2WidthRatio - thePanel.reviewer1WidthRatio - thePanel.translatorWidthRatio;

            // The ratios must be stored before this call, because it reads them from the fields.
            // It uses the grid's current rendered size, which is 0 by 0 before the first layout
            // pass; MeasureOverride and ArrangeOverride apply the stored ratios again when they
            // next run.
            thePanel.updateProgressBarWidth(new Size(thePanel.outerGrid.ActualWidth, thePanel.outerGrid.ActualHeight));
            setTextBlockText(thePanel.progressTextBlock, thePanel.ProgressValues);
        }

        private static void OnShowProgressTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TrioProgressIndicatorPanelDerivative thePanel = (TrioProgressIndicatorPanelDerivative)d;
            if (thePanel.ShowProgressText)
            {
                thePanel.showProgressText();
            }
            else
            {
                thePanel.hideProgressText();
            }
        }

        /// <summary>
        /// Truncates rather than rounds, so 0.999 shows as 99%. Floating-point products can fall
        /// just short, so 0.57 times 100 gives 56.99999999999999 and shows as 56%. The result reads
        /// like "T:80% R1:50% R2:20%".
        /// </summary>
        private static void setTextBlockText(TextBlock textBlock, TrioProgressValues progressValues)
        {
            string trans;
            double roundedDouble = Math.Truncate(progressValues.TranslatorProgressValue * 100);
            trans = roundedDouble.ToString() + "%";
            string rev1;
            roundedDouble = Math.Truncate(progressValues.Reviewer1ProgressValue * 100);
            rev1 = roundedDouble.ToString() + "%";
            string rev2;
            roundedDouble = Math.Truncate(progressValues.Reviewer2ProgressValue * 100);
            rev2 = roundedDouble.ToString() + "%";
            textBlock.Text = "T:" + trans + " R1:" + rev1 + " R2:" + rev2;
        }

        /// <summary>
        /// Floors all three values at 0 and caps T at 1, then caps R1 at T and R2 at R1, in that
        /// order, so each Min sees the bound just clamped. For example, T=1.4, R1=0.6, R2=0.9
        /// becomes 1, 0.6, 0.6.
        /// </summary>
        private static void standardizeProgressValues(TrioProgressValues progressValues)
        {
            progressValues.TranslatorProgressValue = Math.Max(0.0, progressValues.TranslatorProgressValue);
            progressValues.Reviewer1ProgressValue = Math.Max(0.0, progressValues.Reviewer1ProgressValue);
            progressValues.Reviewer2ProgressValue = Math.Max(0.0, progressValues.Reviewer2ProgressValue);

            progressValues.TranslatorProgressValue = Math.Min(1.0, progressValues.TranslatorProgressValue);
            progressValues.Reviewer1ProgressValue = Math.Min(progressValues.TranslatorProgressValue, progressValues.Reviewer1ProgressValue);
            progressValues.Reviewer2ProgressValue = Math.Min(progressValues.Reviewer1ProgressValue, progressValues.Reviewer2ProgressValue);
        }
        #endregion

        /// <summary>
        /// The Binding has a path and no source, so it resolves against the element's DataContext.
        /// </summary>
        private void setBindingForElement(FrameworkElement element, DependencyProperty bindingTarget, string bindingPropertyName)
        {
            Binding binding = new Binding(bindingPropertyName);
            element.SetBinding(bindingTarget, binding);
        }

        #region properties and data

        private double defaultControlWidth = 150.0;
        private double defaultControlHeight = 24.0;

        private TextBlock progressTextBlock;
        private Border untranslatedProgress;
        /// <summary>
        /// Starts at 1 so an empty bar counts as fully untranslated; the border itself is always
        /// drawn at full width.
        /// </summary>
        private double untranslatedWidthRatio = 1;
        private SolidColorBrush progressForeColorBrush;
        private Grid outerGrid;
        private StackPanel stackpanel;
        private Image reviewer2ProgressImage, reviewer1ProgressImage, translatorProgressImage;
        /// <summary>
        /// Fractions of the full width given to each image; they are set in the change callback and
        /// read by updateProgressBarWidth.
        /// </summary>
        private double reviewer2WidthRatio, reviewer1WidthRatio, translatorWidthRatio;

        #endregion

        /// <summary>
        /// This constructor creates a coded user control in place of a template in xaml
        /// Edits can be done normally from the code or from the GUI editor it doesn't really matter
        /// </summary>
        public TrioProgressIndicatorPanelDerivative()
        {
            // set some default size for temporary testing purpose
            this.MinWidth = defaultControlWidth;
            this.MinHeight = defaultControlHeight;

            // Added to the grid last, so it draws over the images, centered at the top.
            progressTextBlock = new TextBlock()
            {
                Background = System.Windows.Media.Brushes.Transparent,
                TextAlignment = System.Windows.TextAlignment.Center,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                VerticalAlignment = System.Windows.VerticalAlignment.Top
            };
            // Applied to the shared default instance; zeros stay zero, so the text starts as "T:0%
            // R1:0% R2:0%".
            standardizeProgressValues(this.ProgressValues);
            setTextBlockText(progressTextBlock, this.ProgressValues);

            // The text colour goes through this one brush so that the show and hide animations can
            // fade the text by animating only the brush's opacity.
            progressForeColorBrush = new SolidColorBrush(System.Windows.Media.Colors.Black);
            progressForeColorBrush.Opacity = 0;
            progressTextBlock.Foreground = progressForeColorBrush;


            // Relative pack URIs resolve inside the RentaZo.Controls assembly, so the three images
            // must be built into it as resources.
            BitmapImage reviewer2Gradient = new BitmapImage(new Uri("/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/progressbar-r2.png", UriKind.Relative));
            BitmapImage reviewer1Gradient = new BitmapImage(new Uri("/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/progressbar-r1.png", UriKind.Relative));
            BitmapImage translatorGradient = new BitmapImage(new Uri("/RentaZo.Controls;component/Resources/HierarchicalListView-WPF/progressbar-t.png", UriKind.Relative));
            // The images start at width 0 and take their widths from the ratios. The 3-pixel top
            // and bottom margins keep them inside the border's height.
            reviewer2ProgressImage = new Image()
            {
                Source = reviewer2Gradient,
                Margin = new Thickness(0, 3, 0, 3),
                Stretch = System.Windows.Media.Stretch.Fill,
                Width = 0
            };
            reviewer1ProgressImage = new Image()
            {
                Source = reviewer1Gradient,
                Margin = new Thickness(0, 3, 0, 3),
                Stretch = System.Windows.Media.Stretch.Fill,
                Width = 0
            };
            // This width of 25 is replaced by the ratio-based width in the first measure pass.
            translatorProgressImage = new Image()
            {
                Source = translatorGradient,
                Margin = new Thickness(0, 3, 0, 3),
                Stretch = System.Windows.Media.Stretch.Fill,
                Width = 25
            };
            // Spans the whole width behind the images; whatever the three images leave uncovered
            // shows this light background as the untranslated part.
            untranslatedProgress = new Border
            {
                Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(238, 240, 240)),
                Margin = new Thickness(0, 3, 0, 3),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                Width = defaultControlWidth
            };

            // All children share one cell, so they overlap, and later children draw on top.
            outerGrid = new Grid()
            {
                MinWidth = defaultControlWidth
            };

            // Lays the images out left to right as R2, R1, T, so their combined width ends at the
            // translator value.
            stackpanel = new StackPanel()
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal,
            };
            stackpanel.Children.Add(reviewer2ProgressImage);
            stackpanel.Children.Add(reviewer1ProgressImage);
            stackpanel.Children.Add(translatorProgressImage);

            outerGrid.Children.Add(untranslatedProgress);
            outerGrid.Children.Add(stackpanel);
            outerGrid.Children.Add(progressTextBlock);
            // The grid is the panel's only child.
            this.Children.Add(outerGrid);
        }

        private void hideProgressText()
        {
            // go opacity:0 with the progress text
            DoubleAnimation opacityAnimation0 = new DoubleAnimation(0, new Duration(new TimeSpan(0, 0, 0, 0, 150)));
            // BeginAnimation animates from the current value and keeps the end value afterwards,
            // so a quick toggle continues smoothly instead of jumping.
            progressForeColorBrush.BeginAnimation(Brush.OpacityProperty, opacityAnimation0);

            // go opacity:1 with the progress images
            DoubleAnimation opacityAnimation1 = new DoubleAnimation(1, new Duration(new TimeSpan(0, 0, 0, 0, 300)));
            reviewer2ProgressImage.BeginAnimation(Image.OpacityProperty, opacityAnimation1);
            reviewer1ProgressImage.BeginAnimation(Image.OpacityProperty, opacityAnimation1);
            translatorProgressImage.BeginAnimation(Image.OpacityProperty, opacityAnimation1);
        }

        /// <summary>
        /// Fades the text in and dims the images to 0.4, so the text stays readable over them.
        /// </summary>
        private void showProgressText()
        {
            // go opacity:1 with the progress text
            DoubleAnimation opacityAnimation0 = new DoubleAnimation(1, new Duration(new TimeSpan(0, 0, 0, 0, 300)));
            progressForeColorBrush.BeginAnimation(Brush.OpacityProperty, opacityAnimation0);

            // go opacity:0.4 with the progress images
            DoubleAnimation opacityAnimation1 = new DoubleAnimation(0.4, new Duration(new TimeSpan(0, 0, 0, 0, 300)));
            reviewer2ProgressImage.BeginAnimation(Image.OpacityProperty, opacityAnimation1);
            reviewer1ProgressImage.BeginAnimation(Image.OpacityProperty, opacityAnimation1);
            translatorProgressImage.BeginAnimation(Image.OpacityProperty, opacityAnimation1);
        }


        /// <summary>
        /// Size is a struct, so the replacements below change only this copy. Each image's width is
        /// its ratio times the width: at 200 wide with ratios 0.2, 0.3 and 0.3 that gives 40, 60
        /// and 60, and the border gets all 200.
        /// </summary>
        private void updateProgressBarWidth(Size availableOrFinalSize)
        {
            if (double.IsPositiveInfinity(availableOrFinalSize.Height))
            {
                availableOrFinalSize.Height = defaultControlHeight;
            }
            if (double.IsPositiveInfinity(availableOrFinalSize.Width))
            {
                availableOrFinalSize.Width = defaultControlWidth;
            }
            reviewer2ProgressImage.Height = availableOrFinalSize.Height;
            reviewer1ProgressImage.Height = availableOrFinalSize.Height;
            translatorProgressImage.Height = availableOrFinalSize.Height;
            untranslatedProgress.Height = availableOrFinalSize.Height;
            reviewer2ProgressImage.Width = reviewer2WidthRatio * availableOrFinalSize.Width;
            reviewer1ProgressImage.Width = reviewer1WidthRatio * availableOrFinalSize.Width;
            translatorProgressImage.Width = translatorWidthRatio * availableOrFinalSize.Width;
            untranslatedProgress.Width = availableOrFinalSize.Width;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (double.IsPositiveInfinity(availableSize.Height))
            {
                availableSize.Height = defaultControlHeight;
            }
            if (double.IsPositiveInfinity(availableSize.Width))
            {
                availableSize.Width = defaultControlWidth;
            }
            updateProgressBarWidth(availableSize);
            Size resultingSize = new Size();

            // Now measure each of the child elements, then store the whole 
            // things desired dimensions.
            foreach (UIElement child in this.Children)
            {
                child.Measure(availableSize);
                // Only the last child's desired size is kept.
                resultingSize = child.DesiredSize;
            }
            // this next one is very important
            // if this is set to desired size every time, 
            // the panel will not grow and shrink with the window
            if (!double.IsPositiveInfinity(availableSize.Width))
            {
                resultingSize.Width = availableSize.Width;
            }
            if (!double.IsPositiveInfinity(availableSize.Height))
            {
                resultingSize.Height = availableSize.Height;
            }
            return resultingSize;
        }

        /// <summary>
        /// Uses the same infinite-size substitution as MeasureOverride and reapplies the ratios to
        /// the arranged size before placing children.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (double.IsPositiveInfinity(finalSize.Height))
            {
                finalSize.Height = defaultControlHeight;
            }
            if (double.IsPositiveInfinity(finalSize.Width))
            {
                finalSize.Width = defaultControlWidth;
            }

            updateProgressBarWidth(finalSize);
            foreach (UIElement child in InternalChildren)
            {
                // Constant positions.
                double left = 0;
                double top = 0;
                // to be sure that the dimensions are correlated I'll just recalculate it here
                if (!double.IsPositiveInfinity(finalSize.Width) && !double.IsPositiveInfinity(finalSize.Height))
                {
                    // Every child is placed at the top-left with the whole final size, so the grid
                    // and its layers overlap exactly.
                    child.Arrange(new Rect(new Point(left, top), finalSize));
                }
                else
                {
                    child.Arrange(new Rect(new Point(left, top), child.DesiredSize));
                }
            }

            return finalSize; // Returns the final Arranged size
        }
    }
}
