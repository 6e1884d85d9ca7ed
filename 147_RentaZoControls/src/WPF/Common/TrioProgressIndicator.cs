/*
 * A WPF panel that draws three joined bars for translator, first reviewer and second reviewer
 * progress. Each bar has a gradient fill up to its ratio and a percentage label. Values arrive
 * through the ProgressValues dependency property: its change callback clamps them so that no later
 * stage exceeds the one before it, then repaints the bars and labels that CreateLayout built.
 * During measure and arrange, the bar widths are rescaled to the available width, with 150 by 24
 * used on any unbounded axis. In design mode the layout is never built.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RentaZo.Controls.WPF.Common
{
	using Grid = System.Windows.Controls.Grid; // RentaZo.Controls.Grid (the old rich text box grid) would hide it here
   public class TrioProgressIndicator : Panel
   {
        public TrioProgressIndicator()
        {
         // Returning here leaves progressBorders and progressTexts null. The later guards in the
         // callback and the layout overrides depend on that.
         if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
         {
            return;
         }

         this.MinHeight = defaultControlHeight;
         this.MinWidth = defaultControlWidth;
         // This clamps the metadata default instance, which WPF shares among all indicators that
         // have not set ProgressValues. Until a value is assigned, each bar shows its 25%
         // placeholder fill with empty text.
         normalizeProgressValues(ProgressValues);
         CreateLayout();
        }

        public TrioProgressValues ProgressValues
        {
            get
            {
                return (TrioProgressValues)GetValue(ProgressValuesProperty);
            }

            set
            {
                SetValue(ProgressValuesProperty, value);
            }
        }

        private static void onProgressValuesPropertyChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs eventArgs)
        {
            TrioProgressIndicator pi = (TrioProgressIndicator)depObj;
            // The callback runs only when a different object is assigned. Changing fields of the
            // current instance redraws nothing, because TrioProgressValues does not override
            // Equals.
            if (pi.ProgressValues == null) return;
            // The assigned object is clamped in place, so the caller's own instance is changed
            // too.
            normalizeProgressValues(pi.ProgressValues);

            // This skips drawing when the layout was never created, as in design mode.
            if (pi.progressBorders?.Length != 3 || pi.progressTexts?.Length != 3) return;

            pi.progressBorders[0].Background = GenerateProgressBrush(pi.ProgressValues.TranslatorProgressValue);
            pi.progressBorders[1].Background = GenerateProgressBrush(pi.ProgressValues.Reviewer1ProgressValue);
            pi.progressBorders[2].Background = GenerateProgressBrush(pi.ProgressValues.Reviewer2ProgressValue);

            pi.progressTexts[0].Text = "T: " + GetProgressText(pi.ProgressValues.TranslatorProgressValue, pi.ProgressValues.HasTranslatorAssigned);
            pi.progressTexts[1].Text = "R1: " + GetProgressText(pi.ProgressValues.Reviewer1ProgressValue, pi.ProgressValues.HasReviewer1Assigned);
            pi.progressTexts[2].Text = "R2: " + GetProgressText(pi.ProgressValues.Reviewer2ProgressValue, pi.ProgressValues.HasReviewer2Assigned);
        }

        private static string GetProgressText(double progressValue, bool hasAssignee)
        {
            // The value is multiplied by 100 and truncated, so 0.678 gives "67%". Zero progress
            // with no assignee shows a dash, and zero with an assignee shows "0%".
            if (progressValue > 0 || hasAssignee) return String.Format("{0}%", (int)(100 * progressValue));
            else return "–";
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
         if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
         {
            return new Size();
         }

         // Infinite sizes are replaced before the bars are resized, so the bar width is always
         // computed from a finite value.
         if(Double.IsPositiveInfinity(finalSize.Height))
         {
            finalSize.Height = this.defaultControlHeight;
         }
         if (Double.IsPositiveInfinity(finalSize.Width))
         {
            finalSize.Width = this.defaultControlWidth;
         }

         updateProgressBarWidth(finalSize);

         // Every child is placed at the top-left and given the whole final size.
         foreach (UIElement child in InternalChildren)
         {
            double x = 0;
            double y = 0;
            if (!Double.IsPositiveInfinity(finalSize.Width) && !Double.IsPositiveInfinity(finalSize.Height))
               child.Arrange(new Rect(new Point(x, y), finalSize));
            else
               child.Arrange(new Rect(new Point(x, y), child.DesiredSize));

         }
         return finalSize;
      }

      protected override Size MeasureOverride(Size availableSize)
      {
         if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
         {
            return new Size();
         }

         if (Double.IsPositiveInfinity(availableSize.Height))
         {
            availableSize.Height = defaultControlHeight;
         }
         if (Double.IsPositiveInfinity(availableSize.Width))
         {
            availableSize.Width = defaultControlWidth;
         }
         updateProgressBarWidth(availableSize);

         // The desired size starts as the last child's desired size. Both axes are finite after
         // the substitutions above, so it is then overwritten with the full available size.
         Size desiredSize = new Size();
         foreach (UIElement child in this.Children)
         {
            child.Measure(availableSize);
            desiredSize = child.DesiredSize;
         }
         if (!Double.IsPositiveInfinity(availableSize.Height))
            desiredSize.Height = availableSize.Height;
         if (!Double.IsPositiveInfinity(availableSize.Width))
            desiredSize.Width = availableSize.Width;

         return desiredSize;
      }

      /// <summary>
      /// The default value is a single TrioProgressValues shared by every indicator. All three
      /// Has*Assigned flags are true and all three ratios are 0.
      /// </summary>
      public static readonly DependencyProperty ProgressValuesProperty =
            DependencyProperty.Register("ProgressValues", typeof(TrioProgressValues),
                                    typeof(TrioProgressIndicator),
          new PropertyMetadata(new TrioProgressValues(),onProgressValuesPropertyChanged));

        /// <summary>
        /// Each stage is capped by the previous one. For example, T=1.2, R1=0.8 and R2=0.9 become
        /// 1, 0.8 and 0.8, and negative values become 0.
        /// </summary>
        private static void normalizeProgressValues(TrioProgressValues values)
        {
            values.TranslatorProgressValue = normalizeProgressValue(values.TranslatorProgressValue);
            values.Reviewer1ProgressValue = normalizeProgressValue(values.Reviewer1ProgressValue, values.TranslatorProgressValue);
            values.Reviewer2ProgressValue = normalizeProgressValue(values.Reviewer2ProgressValue, values.Reviewer1ProgressValue);
        }

        private static double normalizeProgressValue(double value, double referenceMaximum = 1)
        {
            value = Math.Max(value, 0);
            value = Math.Min(value, referenceMaximum);
            return value;
        }

        private void CreateLayout()
        {
            // Index 0 is the translator, 1 is the first reviewer and 2 is the second reviewer; the
            // change callback relies on this order.
            progressBorders = new Border[3];
            progressTexts = new TextBlock[3];

            Grid container = new Grid{
                Height = 20,
                SnapsToDevicePixels = true,
                Width = 180
            };

            for (int i = 0; i < 3; i++)
                container.ColumnDefinitions.Add(new ColumnDefinition{
                Width = new GridLength(1, GridUnitType.Star)
                });

            // Only the outer ends are rounded, so the three bars read as one rounded strip.
            CornerRadius[] corners = new CornerRadius[] {
                new CornerRadius(8, 0, 0, 8),
                new CornerRadius(0, 0, 0, 0),
                new CornerRadius(0, 8, 8, 0)
            };
            for (int i = 0; i < 3; i++)
            {
                CornerRadius corner = corners[i];

                Grid databar = new Grid
                {
                    Width = 60,
                    Height = 20
                };
                Grid.SetColumn(databar, i);
                databar.SnapsToDevicePixels = true;
                SolidColorBrush borderColor = (SolidColorBrush)new BrushConverter().
                    ConvertFrom("#778899");
                Border barBorder = new Border
                {
                    CornerRadius = corner,
                    Height = 20,
                    Width = 60,
                    SnapsToDevicePixels = true,
                    BorderBrush = borderColor,
                    BorderThickness = new Thickness(1)
                };
                // This is a placeholder fill. The change callback replaces it only after
                // ProgressValues is assigned.
                barBorder.Background = TrioProgressIndicator.GenerateProgressBrush(0.25);

                TextBlock text = new TextBlock
                {
                    Width = 60,
                    VerticalAlignment = VerticalAlignment.Center,
                    TextAlignment = TextAlignment.Center
                };

                databar.Children.Add(barBorder);
                databar.Children.Add(text);

                progressBorders[i] = barBorder;
                progressTexts[i] = text;

                container.Children.Add(databar);
            }

            Children.Add(container);
        }

        /// <summary>
        /// The first two stops and the last two stops share a color, which gives a hard edge at the
        /// ratio instead of a fade. For 0.4, the bar is green from 0 to 40% and white from there to
        /// the right edge, running horizontally through the middle.
        /// </summary>
        private static Brush GenerateProgressBrush(double ratio)
        {
            GradientStopCollection stopCollection = new GradientStopCollection();
            SolidColorBrush borderColor = (SolidColorBrush)new BrushConverter().
                ConvertFrom("#778899");
            Color fillColor = (Color)ColorConverter.ConvertFromString("#73EDB8");
            Color fillColor2 = Colors.White;

            stopCollection.Add(new GradientStop(fillColor, 0));
            stopCollection.Add(new GradientStop(fillColor, ratio));
            stopCollection.Add(new GradientStop(fillColor2, ratio));
            stopCollection.Add(new GradientStop(fillColor2, 1));
            LinearGradientBrush brush = new LinearGradientBrush(stopCollection,
                new Point(0, 0.5), new Point(1, 0.5));

            return brush;
        }

        /// <summary>
        /// Size is a struct, so the substitutions here affect only this copy.
        /// </summary>
        private void updateProgressBarWidth(Size availableOrFinalSize)
        {
            if (Double.IsPositiveInfinity(availableOrFinalSize.Height))
            {
                availableOrFinalSize.Height = defaultControlHeight;
            }
            if (Double.IsPositiveInfinity(availableOrFinalSize.Width))
            {
                availableOrFinalSize.Width = defaultControlWidth;
            }
            setProgressBarWidth(availableOrFinalSize.Width);
        }

        private void setProgressBarWidth(double width)
        {
            // Six units are held back before the width is split into three truncated integer
            // widths. For example, a width of 150 gives 144 / 3 = 48 per bar and a 144-wide
            // container.
            double actualWidth = width - 6;
            int progressBarWidth = (int)(actualWidth / 3);

            for (int i = 0; i < 3; i++)
            {
                progressBorders[i].Width = progressBarWidth;
                progressTexts[i].Width = progressBarWidth;
            }

            // This relies on the first child being the Grid from CreateLayout, and on each column
            // grid holding its Border first.
            Grid container = Children[0] as Grid;
            foreach (UIElement child in container.Children)
            {
                Grid branch = child as Grid;
                if (branch != null)
                {
                    branch.Width = progressBarWidth;

                    Border childBorder = branch.Children[0] as Border;
                    if (childBorder != null)
                    {
                        childBorder.Width = progressBarWidth;
                    }
                }
            }
            container.Width = progressBarWidth * 3;
        }

      /// <summary>
      /// Field initializers run before the constructor body, so these defaults are already set when
      /// they become MinHeight and MinWidth.
      /// </summary>
      private double defaultControlHeight = 24;
      private double defaultControlWidth = 150;

      private Border[] progressBorders;
      private TextBlock[] progressTexts;
   }

    public class TrioProgressValues
    {
        /// <summary>
        /// The flags default to true, so a stage with zero progress shows "0%". Setting a flag to
        /// false shows a dash while that stage's value is 0.
        /// </summary>
        public bool HasTranslatorAssigned = true;
        public bool HasReviewer1Assigned = true;
        public bool HasReviewer2Assigned = true;
        public double TranslatorProgressValue;
        public double Reviewer1ProgressValue;
        public double Reviewer2ProgressValue;
    }
}
