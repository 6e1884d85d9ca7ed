using System;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace RentaZo.CommonControls.RegexAssistant
{
    /// <summary>
    /// The HighlightSupportedTextBlock control consists of a TextBlock with highlighting
    /// functionality.
    /// </summary>
    internal class HighlightSupportedTextBlock : TextBlock
    {
        #region Properties

        /// <summary>
        /// The SelectedText property. This property defines the text
        /// in the Text property that must be highlighted.
        /// </summary>
        public static readonly DependencyProperty SelectedTextProperty =
            DependencyProperty.Register(
                "SelectedText",
                typeof(string),
                typeof(HighlightSupportedTextBlock),
                new PropertyMetadata(string.Empty, SelectedTextPropertychanged));


        /// <summary>
        /// The HighlightForeground property. This brush is used for 
        /// the foreground if a word to be highlighted.
        /// </summary>
        public static readonly DependencyProperty HighlightForegroundProperty =
            DependencyProperty.Register(
                "HighlightForeground",
                typeof(Brush),
                typeof(HighlightSupportedTextBlock),
                new PropertyMetadata(Brushes.White));

        /// <summary>
        /// The HighlightBackground property. This brush is used for 
        /// the background if a word to be highlighted.
        /// </summary>
        public static readonly DependencyProperty HighlightBackgroundProperty =
            DependencyProperty.Register(
                "HighlightBackground",
                typeof(Brush),
                typeof(HighlightSupportedTextBlock),
                new PropertyMetadata(Brushes.Blue, HighlightBackgroundPropertyChanged));

        public static void HighlightBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var d1 = d as HighlightSupportedTextBlock;
            if (d1 != null)
            {
                // This callback and the SelectedText callback are the only places that rebuild the
                // inlines; HighlightForeground registers no callback.
                d1.OnTextChanged(d1.Text, d1.SelectedText);
            }
        }

        static HighlightSupportedTextBlock()
        {
            // With this override the theme looks up a style keyed by this type instead of the
            // TextBlock style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(HighlightSupportedTextBlock),
                new FrameworkPropertyMetadata(typeof(HighlightSupportedTextBlock)));
        }

        /// <summary>
        /// Get or sets the text for highlighting. It is a dependency property.
        /// </summary>
        public string SelectedText
        {
            get { return (string)GetValue(SelectedTextProperty); }
            set { SetValue(SelectedTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the foreground of a highlighted word. It is a dependency
        /// property.
        /// </summary>
        public Brush HighlightForeground
        {
            get { return (Brush)GetValue(HighlightForegroundProperty); }
            set { SetValue(HighlightForegroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of a highlighted word. It is a dependency
        /// property.
        /// </summary>
        public Brush HighlightBackground
        {
            get { return (Brush)GetValue(HighlightBackgroundProperty); }
            set { SetValue(HighlightBackgroundProperty, value); }
        }

         #endregion

        #region Events
        private static void SelectedTextPropertychanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var t = d as HighlightSupportedTextBlock;
            if (t != null)
            {
                // The new value comes from the event args, because it is the value that triggered
                // this callback.
                t.OnTextChanged(t.Text, e.NewValue as string);
            }
        }
        
        #endregion  

        #region Methods

        /// <summary>
        /// Rebuilds the inlines from scratch. Text between matches becomes plain runs and each
        /// match becomes a highlighted run. Matching ignores case and uses the invariant culture.
        /// Example: text "abcABC" with "bc" gives "a", [bc], "A", [BC].
        /// </summary>
        private void OnTextChanged(string text, string selectedText)
        {
            // Clear the text block of any content.
            Inlines.Clear();

            //// If the string we are inserting is empty we are done.
            if (String.IsNullOrWhiteSpace(text))
            {
                // Empty or whitespace-only text leaves the block empty.
                return;
            }

            //// If there are no words to be highlighted just print all of the text using the
            //// Foreground and Background.
            if (String.IsNullOrWhiteSpace(selectedText))
            {
                // This run sets no brushes of its own, so it shows the block's own Foreground and
                // Background.
                var textRun = new Run(text);

                Inlines.Add(textRun);
                return;
            }

            int previousIndex;
            int selectedLength = selectedText.Length;
            var actualIndex = 0;

            for (;;)
            {
                //// Look for a word to highlight.
                previousIndex = actualIndex;
                // A start index equal to text.Length returns -1 rather than throwing, so a match
                // that ends the text still finishes the loop.
                actualIndex = text.IndexOf(selectedText, actualIndex, StringComparison.InvariantCultureIgnoreCase);

                //// If we did not find a word to highlight insert the text and return.
                if (actualIndex == -1)
                {
                    Run run;
                    // previousIndex is 0 only when nothing matched, so the whole text goes out as
                    // one plain run.
                    if (previousIndex > 0)
                    {
                        run = CreateRun(text.Substring(previousIndex, text.Length - previousIndex),
                            false);
                    }
                    else
                    {
                        run = CreateRun(text, false);
                    }

                    Inlines.Add(run);
                    return;
                }

                //// If the match is at the current position highlight it.
                if (previousIndex == actualIndex)
                {
                    // The highlighted slice is cut from text, not from selectedText, so the
                    // original casing is kept.
                    Inlines.Add(CreateRun(text.Substring(previousIndex, selectedLength), true));
                    // Skipping past the whole match means matches never overlap: "aaa" with "aa"
                    // highlights only the first two letters. selectedText is not blank here, so
                    // the index always moves forward.
                    actualIndex += selectedLength;
                    continue;
                }

                //// Add the text from the end of the previous match to the begining of
                //// the new match with Foreground and Background.
                Inlines.Add(CreateRun(text.Substring(previousIndex, (actualIndex - previousIndex)), false));
            }
        }

        private Run CreateRun(string text, bool isHighlighted)
        {
            // The brushes are copied when the run is built. A later change to Foreground or
            // Background does not reach existing runs until the inlines are rebuilt.
            return new Run(text)
            {
                Foreground = isHighlighted ? HighlightForeground : Foreground,
                Background = isHighlighted ? HighlightBackground : Background
            };
        }

        /// <summary>
        /// Measures text in this block's font at 1 pixel per dip. The brush has no effect on the
        /// size.
        /// </summary>
        public Size MeasureString(string text)
        {
            var formattedText = new FormattedText(
                text,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch),
                FontSize,
                Brushes.Black,
                new NumberSubstitution(),
                1);

            return new Size(formattedText.Width, formattedText.Height);
        }

        #endregion
    }
}
