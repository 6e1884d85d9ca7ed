/*
 * Multi-value converter that fits a language list into a column. It expects the collection, the
 * column width and the target TextBlock as values 0, 1 and 2. It keeps at most two names plus a
 * "+N" tail with a language word, measures them in the TextBlock's font against 84% of the width,
 * and shortens the tail when they overflow. GetToolTip returns the full list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using RentaZo.Common;

namespace RentaZo.ClientBackup.Wizard.Common
{
    class LanguageCollectionToStringConverter : IMultiValueConverter
    {
        public const string LanguageSeparator = ", ";

        private string textLanguage = RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.ScopeItem.Language");
        private string textLanguages= RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.ScopeItem.Languages");

        /// <summary>
        /// Stored on each Convert call and read by MeasureString, so measuring depends on Convert
        /// having set it first.
        /// </summary>
        private System.Windows.Controls.TextBlock textBlock;

        internal static string GetToolTip(IReadOnlyCollection<string> languages)
        {
            return string.Join(LanguageSeparator, languages) ?? string.Empty;
        }

        public object Convert(
            object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(values[0] is IEnumerable<string> collection))
                return values[0];

            this.textBlock = (System.Windows.Controls.TextBlock)values[2];
            if (this.textBlock == null || textBlock.Parent == null)
                return string.Empty;

            double columnWidth = (double)values[1] * 0.84;
            int itemCount = collection.Count();
            var languages = new List<string>();
            if (itemCount <= 2)
            {
                languages.AddRange(collection);
            }
            else
            {
                // For five languages A to E the list becomes A, B and "+3" with the plural word;
                // for three it uses the singular word.
                int count = itemCount - 2;
                languages.AddRange(collection.Take(2));
                languages.Add(string.Format("+{0} {1}", count, count > 1 ? textLanguages : textLanguage));
            }

            double textSize = 0;
            var index = 0;
            for (; index < languages.Count; index++)
            {
                var language = languages[index];
                // Each item counts its width plus 2. The loop stops at the first item that pushes
                // the total past the limit, so index is how many items fit.
                textSize += (this.MeasureString(language).Width + 2);

                if (textSize > columnWidth)
                    break;
            }

            return textSize > columnWidth ? GetJoinedString(columnWidth, collection, languages, index) : string.Join(LanguageSeparator, languages) ?? string.Empty;

        }

        private string GetJoinedString(double columnWidth, IEnumerable<string> collection, IEnumerable<string> newCollection, int index)
        {
            // The tail counts every item of the full collection that did not fit, with the
            // language word only when fewer than two fit. For example, 6 languages with index 1
            // give "+5" and the plural word.
            string lastValue = string.Format("+{0}{1}", collection.Count() - index,
                                                    index < 2 ? collection.Count() - index > 1 ? " " + textLanguages : " " + textLanguage : ""
                                                    );

            var wholeItemSize = MeasureString(lastValue).Width;

            // When no item fits and even the tail overflows, the text becomes the bare total count
            // without "+".
            if (index == 0)
            {
                if (wholeItemSize > columnWidth)
                    lastValue = collection.Count().ToString();
            }
            else if (index == 1)
            {
                // With one item fitting, the word is dropped if the first item and tail together
                // overflow. With two fitting, the tail is always a bare "+N".
                if (wholeItemSize + MeasureString(newCollection.ElementAt(0)).Width > columnWidth)
                    lastValue = "+" + (collection.Count() - 1).ToString();
            }
            else if (index == 2)
            {
                lastValue = "+" + (collection.Count() - 2).ToString();
            }

            var languages = new List<string>();
            languages.AddRange(newCollection.Take(index));
            languages.Add(lastValue);

            return string.Join(LanguageSeparator, languages);
        }

        private System.Windows.Size MeasureString(string text)
        {
            var formattedText = new FormattedText(
                 text,
                 CultureInfo.CurrentCulture,
                 System.Windows.FlowDirection.LeftToRight,
                 new Typeface(this.textBlock.FontFamily, this.textBlock.FontStyle, this.textBlock.FontWeight, this.textBlock.FontStretch),
                 this.textBlock.FontSize,
                 Brushes.Black,
                 new NumberSubstitution(), 1);

            return new System.Windows.Size(formattedText.Width, formattedText.Height);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
