using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using RentaZo.Common;
using RentaZo.Utils.Gui;

namespace RentaZo.Controls.WPF.Common.FreeTextSearchControl
{
    /// <summary>
    /// Interaction logic for SearchBoxControl.xaml
    /// </summary>
    [NonLocalized]
    public partial class SearchBoxControl : UserControl, INotifyPropertyChanged, ISearchBoxController
    {
        #region Dependency properties

        /// <summary>
        /// The design-time default shows sample text. At run time the value is null, and
        /// updateWatermark falls back to a resource string.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(SearchBoxControl),
                                                                                                  new PropertyMetadata(DesignerProperties.GetIsInDesignMode(new DependencyObject())
                                                                                                                           ? "search" : null));

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public static readonly DependencyProperty MillisecsBeforeAutoSearchProperty = DependencyProperty.Register
            ("MillisecsBeforeAutoSearch", typeof(int), typeof(SearchBoxControl), new PropertyMetadata(700));

        public int MillisecsBeforeAutoSearch
        {
            get { return (int)GetValue(MillisecsBeforeAutoSearchProperty);}
            set { SetValue(MillisecsBeforeAutoSearchProperty, value);}
        }

        public static readonly DependencyProperty AutomaticSearchOnProperty = DependencyProperty.Register
            ("AutomaticSearchOn", typeof(bool), typeof(SearchBoxControl), new PropertyMetadata(true));

        public bool AutomaticSearchOn
        {
            get { return (bool)GetValue(AutomaticSearchOnProperty); }
            set { SetValue(AutomaticSearchOnProperty, value); }
        }

        #endregion // dependency properties

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public event TextChangedEventHandler TextChanged;

        #endregion // INotifyPropertyChanged Members

        #region Properties

        /// <summary>
        /// List containing the currently shown table of suggestions.
        /// </summary>
        public List<Suggestion> Suggestions
        {
            get { return suggestions; }
            set
            {
                // The setter raises the change notification, but setSuggestions also assigns
                // ItemsSource directly.
                suggestions = value;
                OnPropertyChanged("Suggestions");
            }
        }

        /// <summary>
        /// List containing the currently shown table of suggestions.
        /// </summary>
        private List<Suggestion> suggestions = new List<Suggestion>();

        /// <summary>
        /// Text is raising event only when this property is true
        /// </summary>
        private bool raiseTextChanged = true;

        /// <summary>
        /// Text of rtbSearch before the last text change. Used for the input events.
        /// </summary>
        private string txtBeforeTextChange = "";

        /// <summary>
        /// Timer to handle the multiple key press/delete scenarios.
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// The view model.
        /// </summary>
        private SearchBoxViewModel viewModel;

        /// <summary>
        /// Flag which signals that a suggestion was just selected - thus the suggestion
        /// cannot build up again from the text for a while.
        /// </summary>
        private bool banPopup;

        /// <summary>
        /// Time of the last text change event.
        /// </summary>
        private DateTime timeOfLastTextChange;

        /// <summary>
        /// The last search expression raised.
        /// </summary>
        private string lastSearchExpression;

        /// <summary>
        /// The previous wordinfos - to get which words were changed
        /// </summary>
        private List<WordInfo> previousWordInfos;

        /// <summary>
        /// Current position of the cursor.
        /// </summary>
        private int CaretPosition
        {
            get
            {
                int position = 0;

                // The offset is the total length of all Runs before the caret's Run plus the
                // caret's offset inside it. When the caret is not inside a Run, only the latter
                // counts.
                var run = rtbSearch.CaretPosition.Parent as Run;
                if (run != null)
                {
                    //We are calculating position without the \rn symbols
                    foreach (Block block in rtbSearch.Document.Blocks) //BEWARE: make sure that never have more than one Paragraph
                    {
                        if (block is Paragraph)
                        {
                            if (position != 0)
                            {
                                position++;//sum the length of \r\n symbols between two paragraphs
                            }
                            var paragraph = (Paragraph)block;
                            foreach (Inline inline in paragraph.Inlines)
                            {
                                if (getCaretPosition(ref position, inline, run))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                return position + rtbSearch.CaretPosition.GetTextRunLength(LogicalDirection.Backward);
            }
            set
            {
                int incre = 0;
                foreach (Inline inline in parSearch.Inlines)
                {
                    var run = inline as Run;
                    if (incre + run.Text.Length >= value)
                    {
                        TextPointer temp = run.ContentStart;
                        do
                        {
                            int x = temp.GetTextRunLength(LogicalDirection.Backward);
                            if (x + incre == value)
                            {
                                rtbSearch.CaretPosition = temp;
                                return;
                            }
                        } while ((temp = temp.GetNextInsertionPosition(LogicalDirection.Forward)) != null);
                        return;
                    }
                    incre += run.Text.Length;
                }
            }
        }

        /// <summary>
        /// Brush of the border of the rtbSearch element.
        /// </summary>
        private Brush searchBoxBorderBrush = Brushes.DarkGray;

        #endregion // Properties

        #region Construction

        public SearchBoxControl()
        {
            // This handler is subscribed before InitializeComponent so the view model is captured
            // as soon as a DataContext arrives.
            DataContextChanged += OnDataContextChanged;
            InitializeComponent();
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }
            // The list and the watermark bind to the control itself, not to the inherited view
            // model.
            lstSuggestions.DataContext = this;
            blockWatermark.DataContext = this;

            // TextChanged is wired only at run time, so the designer never runs text handling.
            rtbSearch.TextChanged += txtSearch_TextChanged;	
        }

        /// <summary>
        /// Inserts the selected suggestion into the searchphrase and calls the next search.
        /// </summary>
        private void insertSuggestion()
        {
            string text = GetText();
            if (lstSuggestions.SelectedIndex > -1 && lstSuggestions.SelectedItem is Suggestion)
            {
                Suggestion suggestion = lstSuggestions.SelectedItem as Suggestion;
                // The caret is read before the popup is hidden and the text replaced, because both
                // of those change the document.
                int currentPos = CaretPosition;
                showHidePopup(false);
                raiseTextChanged = false;

                //eliminate the "unfinished" words from the search phrase
                int lastGoodCharPos = getLastWSCharUntilPos(text, currentPos - 1);
                int x = lastGoodCharPos + 1;
                var textBuilder = new StringBuilder(text.Substring(0, x));

                textBuilder.Append(suggestion.TransformedText);
                // A field suggestion gets a colon so the user can go on with its value. A space is
                // always added so the next word starts fresh.
                if (suggestion.SuggestionType == SuggestionTypes.Field)
                {
                    textBuilder.Append(":");
                }
                textBuilder.Append(" ");
                string newText = textBuilder.ToString();
                SetText(textBuilder.ToString());

                if (viewModel.SearchGuiHelper != null)
                {
                    List<WordInfo> wordInfos = viewModel.SearchGuiHelper.GetWordInfos(newText);

                    // This is a full, not differential, highlight, because the whole text was just
                    // replaced.
                    highlightSyntax(wordInfos, false);

                    rtbSearch.CaretPosition = rtbSearch.Document.ContentEnd;
                    startSearchTimerIfNeccessary();
                    updateWatermark(string.IsNullOrEmpty(newText));
                }
                else
                {
                    // Without a helper there is no highlighting. Text handling is called directly,
                    // since raiseTextChanged is off here and the event would be ignored.
                    updateText(newText);
                    handleTextChangedEvent();
                    rtbSearch.CaretPosition = rtbSearch.Document.ContentEnd;
                }

                raiseTextChanged = true;
                rtbSearch.Focus();
            }
        }

        /// <summary>
        /// Called on text changed event of rtbSearch element
        /// </summary>
        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!raiseTextChanged)
            {
                return;
            }
            // The flag is held false for the whole handling because cleanRtbContent and the
            // highlighting rewrite the document. Without it each rewrite would recurse into this
            // handler.
            raiseTextChanged = false;
            TextChanged?.Invoke(sender, e);
            handleTextChangedEvent();
            raiseTextChanged = true;
        }


        /// <summary>
        /// Handles most of the text changed event.
        /// In some cases the text handling is suppressed (see raiseTextChanged flag)
        /// </summary>
        private void handleTextChangedEvent()
        {
            string newText = cleanRtbContent();
            timeOfLastTextChange = DateTime.Now;

            // An empty box skips highlighting entirely, and no background work is queued for it.
            if (viewModel.SearchGuiHelper != null && newText != "")
            {
                // Suggestions are requested only when the text grew, that is on typing, not
                // deleting. Example: "ab" to "abc" passes true; "abc" to "ab" passes false.
                showSyntaxAndSuggestions(newText, txtBeforeTextChange.Length < newText.Length);
            }

            startSearchTimerIfNeccessary();
            updateWatermark(string.IsNullOrEmpty(newText));

            txtBeforeTextChange = newText;

            // With a collapsed selection this sets the foreground for text typed next at the
            // caret, so new characters start black instead of taking the colour of the word before
            // them.
            rtbSearch.Selection.ApplyPropertyValue(ForegroundProperty, Brushes.Black);
        }

        private void startSearchTimerIfNeccessary()
        {
            if (AutomaticSearchOn)
            {
                // Stop and Start restart the interval, which debounces typing. With the default
                // 700 ms, each keystroke within 700 ms of the last delays the search. This needs
                // the timer created in SearchBoxControl_OnLoaded.
                timer.Stop();
                timer.Start();
            }
        }

        /// <summary>
        /// Shows or hides the suggestion popup.
        /// </summary>
        /// <param name="show"></param>
        private void showHidePopup(bool show)
        {
            // If the caret is in middle of a word, hide the suggestions. They will popup only
            // when searching for a new word.
            if (banPopup || CaretPosition < GetText().Length)
            {
                popupSuggestions.IsOpen = false;
                return;
            }

            if (show)
            {
                popupSuggestions.IsOpen = true;
                popupSuggestions.InvalidateVisual();
            }
            else
            {
                popupSuggestions.IsOpen = false;
            }
        }

        private void updateWatermark(bool showWatermark)
        {
            if (showWatermark)
            {
                // A null Watermark falls back to the default text from the resource manager.
                blockWatermark.Content = Watermark ?? RentaZoResourceManager.Instance.GetTrickyString("FreeTextSearch.DefaultWatermark");
            }
            else
            {
                blockWatermark.Content = "";
            }
        }

        private void imgCancelSearch_Click(object sender, RoutedEventArgs e)
        {
            brdCancelSearch.Visibility = Visibility.Visible;
            raiseCancelSearch(true);
        }


        #endregion // Construction

        #region Delegates

        public delegate void SearchFinishedDelegate(bool resultsFound = true);

        #endregion // Delegates

        #region Functions

        private void raiseStartToSearch(string newText)
        {
            // Stopping the timer keeps a pending auto-search from firing again right after an
            // explicit search.
            timer?.Stop();

            // The cancel button appears only when something is being searched.
            if (!string.IsNullOrEmpty(newText))
            {
                brdSearch.Visibility = Visibility.Collapsed;
                brdCancelSearch.Visibility = Visibility.Visible;
            }

            // The same expression is not sent twice in a row. lastSearchExpression is updated even
            // when no command is bound.
            if (viewModel.StartSearchCommand != null && lastSearchExpression != newText)
            {
                viewModel.StartSearchCommand.Execute(new SearchFinishedDelegate(SearchFinished));
            }
            lastSearchExpression = newText;
        }

        private void raiseCancelSearch(bool resetText = true)
        {
            brdCancelSearch.Visibility = Visibility.Collapsed;
            brdSearch.Visibility = Visibility.Visible;
            // The last expression is cleared so the same text can be searched again after a
            // cancel.
            lastSearchExpression = string.Empty;

            if (resetText)
            {
                // banPopup keeps the popup closed while the text is emptied.
                banPopup = true;
                updateText("");
            }
            if (viewModel.CancelSearchCommand != null)
            {
                viewModel.CancelSearchCommand.Execute(null);
            }
        }

        /// <summary>
        /// Changes the colour of the words based on the wordInfo 
        /// </summary>
        /// <param name="wordInfos">list of words split and parameters</param>
        /// <param name="differentialHighlight">take account of what has already been coloured</param>
        private void highlightSyntax(List<WordInfo> wordInfos, bool differentialHighlight)
        {
            TextPointer start;
            // Clones are taken so that later changes to the caller's WordInfo objects cannot alter
            // what was coloured or what is compared next time.
            var newList = wordInfos.Select(w => w.Clone()).ToList();

            //if we want the only changed items to be coloured
            if (differentialHighlight && previousWordInfos != null)
            {
                // Only words from the first one whose highlight differs are recoloured. If the new
                // list matches the old one over its whole length, for instance after deleting a
                // trailing word, nothing is repainted.
                int first = getFirstDifference(previousWordInfos, newList);
                if (first >= newList.Count)
                {
                    //that's all the colouring we need to do
                    return;
                }
                int start2 = newList[first].Start;
                newList = newList.Skip(first).ToList();
                start = getPointerAtCharOffset(rtbSearch.Document.ContentStart, start2);
            }
            else
            {
                start = rtbSearch.Document.ContentStart;
            }
            TextPointer end;
            TextPointer end2 = start;

            for (int i = 0; i < newList.Count; i++)
            {
                int l = newList[i].Length;

                // Each range reaches to the next word's start, so the gap after a word takes that
                // word's colour. Only the last word uses its own Length. Example: words at Start 0
                // (Length 5) and Start 6 (Length 3) give ranges of 6 and 3 characters.
                if (i < newList.Count - 1)
                {
                    l = newList[i + 1].Start - newList[i].Start;
                }

                end = getPointerAtCharOffset(end2, l);
                
                var range = new TextRange(end2, end);

                // Ranges that cover no text, such as past the end of the document, are not given a
                // colour.
                if (range.Text != "")
                {
                    range.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(newList[i].HighlightColor));
                }
                end2 = end;
            }
            // The full list is stored, not the skipped tail, so the next differential pass
            // compares from the first word.
            previousWordInfos = wordInfos.Select(w => w.Clone()).ToList();
        }

        /// <summary>
        /// Get the first instance when the list of words differ 
        /// </summary>
        /// <param name="oldWords">the lists of words that we're checking</param>
        /// <param name="newWords"></param>
        /// <returns>the index of the differing words</returns>
        private int getFirstDifference(List<WordInfo> oldWords, List<WordInfo> newWords)
        {
            // Only the common prefix is compared. When one list is longer, the index just past the
            // shorter one is returned. Example: 3 old words and 5 new equal words give 3.
            int end = oldWords.Count > newWords.Count ? newWords.Count : oldWords.Count;

            for (int i = 0; i < end; i++)
            {
                if (!oldWords[i].AreHighlightValuesEqual(newWords[i]))
                {
                    return i;
                }
            }

            return end;
        }


        /// <summary>
        /// Step backwards in the string until we hit a whitespace character
        /// </summary>
        /// <param name="text"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private int getLastWSCharUntilPos(string text, int pos)
        {
            for (int i = pos; i >= 0; i--)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Finds the text pointer after skipping a certain amount of characters
        /// </summary>
        /// <param name="start">start of the document or where the previous range ended</param>
        /// <param name="length">how many characters to skip</param>
        /// <returns></returns>
        private TextPointer getPointerAtCharOffset(TextPointer start, int length)
        {
            // This walks insertion positions forward until the offset from start reaches length,
            // and stops at the last position if the document ends first. Offsets come from
            // getCharPosition, so this relies on the paragraph holding only Runs, which
            // cleanRtbContent enforces.
            int start2 = getCharPosition(start);

            TextPointer max = start;
            TextPointer prevMax = start;

            while (true)
            {
                max = max.GetNextInsertionPosition(LogicalDirection.Forward);
                if (max == null)
                {
                    //document is finished, apparently
                    return prevMax;
                }
                int newlocation = getCharPosition(max);

                if (newlocation - start2 == length)
                {
                    return max;
                }
                prevMax = max;
            }
        }

        /// <summary>
        /// Get the absolute position of a textpointer
        /// </summary>
        /// <param name="pointer">Pointer which position we are looking for</param>
        /// <returns>Pointers absolute position</returns>
        private int getCharPosition(TextPointer pointer)
        {
            int position = 0;

            // Only sibling Runs before the pointer's Run are summed, and Spans add nothing. A
            // pointer outside a Run gets just the length of the text run behind it.
            var run = pointer.Parent as Run;

            if (run != null)
            {
                for (Inline rn = run.PreviousInline; rn != null; rn = rn.PreviousInline)
                {
                    if (rn is Run)
                    {
                        position += (rn as Run).Text.Length;
                    }
                }
            }
            return position + pointer.GetTextRunLength(LogicalDirection.Backward);
        }

        /// <summary>
        /// Update the text without raising the TextChanged event.
        /// Should only be called internally.
        /// </summary>
        /// <param name="text">text to place into the control</param>
        private void updateText(string text)
        {
            parSearch.Inlines.Clear();
            parSearch.Inlines.Add(new Run(text));
            previousWordInfos = null;
        }
        
        /// <summary>
        /// Cleans the rtb content of invalid content and fills the paragraph with a valid run
        /// </summary>
        /// <returns></returns>
        private string cleanRtbContent()
        {
            // The caret offset is read before any rebuild, because rebuilding the inlines loses
            // the caret. It is restored from this number below.
            int caretBefore = CaretPosition;
            var result = new StringBuilder();

            //decide whether or not to replace content
            bool replaceBlocks = rtbSearch.Document.Blocks.Count != 1 || rtbSearch.Document.Blocks.First() != parSearch;
            bool replaceContent = replaceBlocks;

            foreach (var block in rtbSearch.Document.Blocks)
            {
                if (block is Paragraph)
                {
                    if (result.Length > 0)
                    {
                        // Paragraphs are joined with one space. That is one character, the same
                        // width CaretPosition counts for a paragraph break, so caretBefore still
                        // lines up with this string.
                        result.Append(" "); //Simulate linebreak with space.
                    }
                    var paragraph = (Paragraph)block;
                    foreach (Inline inline in paragraph.Inlines)
                    {
                        appendTextFromInline(result, inline, ref replaceContent);
                    }
                }
            }

            string rtbContent = result.ToString();

            if (replaceBlocks) //document blocks has been changed
            {
                docSearch.Blocks.Clear();
                parSearch = new Paragraph();
                docSearch.Blocks.Add(parSearch);
                raiseCancelSearch(false);
                previousWordInfos = null;	//refresh the wordInfos
            }
            if (replaceContent) //inlines inside the paragraph has been changed
            {
                parSearch.Inlines.Clear();
                // The content is split into two runs at the old caret offset, and the caret is put
                // at the start of the second run. Example: "abc|def" with caret 3 gives runs "abc"
                // and "def", with the caret between them.
                string textBefore = rtbContent.Substring(0, caretBefore);
                string textAfter = rtbContent.Substring(caretBefore);

                parSearch.Inlines.Add(new Run(textBefore));
                var runAfter = new Run(textAfter);
                parSearch.Inlines.Add(runAfter);

                // ReSharper disable once PossibleNullReferenceException
                rtbSearch.CaretPosition = runAfter.ContentStart;
                previousWordInfos = null;	//refresh the wordInfos
            }
            return rtbContent;
        }

        /// <summary>
        /// Recursively appends the inline's text content to the StringBuilder and sets the replaceContent variable
        /// Replaces the whole content if an element which is not a Run or a Span or if a Span contains a not Run element
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="inline"></param>
        /// <param name="replaceContent"></param>
        private void appendTextFromInline(StringBuilder sb, Inline inline, ref bool replaceContent)
        {
            if (inline is Span)
            {
                var span = inline as Span;
                foreach (Inline subInline in span.Inlines)
                {
                    appendTextFromInline(sb, subInline, ref replaceContent);
                }
                // Nested Spans are flattened. Their text is kept, but the paragraph is rebuilt as
                // plain Runs.
                replaceContent = true; //spans have not been put back to their place yet, so current position in document is probably not valid. Avoiding that by replacing content.
            }
            else if (inline is Run)
            {
                var run = inline as Run;
                sb.Append(run.Text);
            }
            else //only Runs and Spans are accepted, changing content to contain the first valid Run, which is in the first Span
            {
                // Inlines other than Run or Span add no text. They force the rebuild, which drops
                // them.
                replaceContent = true;
            }
        }

        /// <summary>
        /// This walks depth-first into Spans and adds the lengths of Runs met before stopAt. It
        /// returns true once stopAt is reached, which stops the outer loop.
        /// </summary>
        private bool getCaretPosition(ref int pos, Inline inline, Run stopAt)
        {
            if (inline is Span)
            {
                var span = inline as Span;
                foreach (Inline subInline in span.Inlines)
                {
                    if (getCaretPosition(ref pos, subInline, stopAt))
                    {
                        return true;
                    }
                }
            }
            else if (inline is Run)
            {
                if (inline == stopAt)
                {
                    return true;
                }
                var run = inline as Run;
                pos += run.Text.Length;
            }	
            return false;
        }


        /// <summary>
        /// Updates the syntax highlighting (and the suggestions, if showSuggestions is true)
        /// </summary>
        /// <param name="text">Text in rtbSearch. Has to be checked whether it is still the same after 250ms.</param>
        /// <param name="showSuggestions">If set to true the suggestions popup is shown.</param>
        private void showSyntaxAndSuggestions(string text, bool showSuggestions)
        {
            // Word analysis and suggestion lookup run on a pool thread. Their results are applied
            // on the UI thread through the dispatcher, because the document and the popup may only
            // be touched there.
            ThreadPool.QueueUserWorkItem(a =>
                                             {
                                                 // If delayed by 250 ms no new text change has happened then highlight and show
                                                 // suggestions
                                                 Thread.Sleep(250);
                                                 // The worker waits 250 ms and gives up if another
                                                 // text change came in meanwhile, because that later
                                                 // change has queued its own worker. Only the last of
                                                 // a burst of keystrokes gets highlighting and
                                                 // suggestions, and the popup is closed while typing
                                                 // continues.
                                                 if ((DateTime.Now - timeOfLastTextChange).TotalMilliseconds < 250)
                                                 {
                                                     rtbSearch.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                                                 new Action(() => showHidePopup(false)));
                                                     return;
                                                 }

                                                 // Start handling from here
                                                 var wordInfos = viewModel.SearchGuiHelper.GetWordInfos(text);
                                                 var suggs = viewModel.SearchGuiHelper.GetSuggestions(text);

                                                 rtbSearch.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                                                                                                       {
                                                                                                                           // The text may have changed while the helper was
                                                                                                                           // working, so results computed for an older text are
                                                                                                                           // dropped rather than coloured onto the wrong
                                                                                                                           // characters.
                                                                                                                           if (GetText() != text)
                                                                                                                           {
                                                                                                                               return;
                                                                                                                           }
                                                                                                                           // Recolouring edits the document, which raises
                                                                                                                           // TextChanged. The flag keeps that from re-entering
                                                                                                                           // handleTextChangedEvent and starting another pass.
                                                                                                                           raiseTextChanged = false;
                                                                                                                           highlightSyntax(wordInfos, true);
                                                                                                                           if (showSuggestions)
                                                                                                                           {
                                                                                                                               setSuggestions(suggs);
                                                                                                                           }
                                                                                                                           raiseTextChanged = true;
                                                                                                                           // banPopup is cleared only after setSuggestions has
                                                                                                                           // run. So the first pass after a ban still keeps the
                                                                                                                           // popup closed, and only later passes, or
                                                                                                                           // Ctrl+Space, can open it.
                                                                                                                           banPopup = false;
                                                                                                                       }));
                                             });
        }

        /// <summary>
        /// Sets the suggestions and shows them in a popup if not blank.
        /// </summary>
        /// <param name="suggestions"> </param>
        private void setSuggestions(List<Suggestion> suggestions)
        {
            Suggestions = suggestions;
            lstSuggestions.ItemsSource = Suggestions;

            // An empty list closes the popup instead of showing an empty box.
            if (Suggestions.Count == 0)
            {
                showHidePopup(false);
                return;
            }

            // The list width is estimated at 10 units per character of the longest suggestion,
            // never below MinWidth, plus 4. Example: 20 characters give 204; 8 characters give 80,
            // raised to 150, so 154.
            int maxLength = 10 * Suggestions.Max(s => s.Text.Length);
            // ReSharper disable once CompareOfFloatsByEqualityOperator
            lstSuggestions.Width = (maxLength < lstSuggestions.MinWidth ? lstSuggestions.MinWidth : maxLength) + 4;

            // The popup is anchored to the caret's character rectangle, so it opens under the word
            // being typed.
            setPopupPlacement(rtbSearch.CaretPosition.GetCharacterRect(LogicalDirection.Forward));
            lstSuggestions.SelectedIndex = 0;
            showHidePopup(true);
        }

        /// <summary>
        /// Insert the currently selected suggestion into the search text box
        /// when this list is clicked.
        /// </summary>
        private void lstSuggestions_MouseUp(object sender, MouseButtonEventArgs e)
        {
            insertSuggestion();
        }

        /// <summary>
        /// Restarts the background thread. If no subsequent call is called within a timeframe the 
        /// thread will fire off a quick search.
        /// </summary>
        /// <param name="sender">sender object.</param>
        /// <param name="eventArgs">eventArgs.</param>
        private void searchStarterTimerOnTick(object sender, EventArgs eventArgs)
        {
            timer.Stop();

            string text = GetText();
            if (!string.IsNullOrEmpty(text))
            {
                raiseStartToSearch(text);
            }
        }

        #endregion

        private void OnPropertyChanged(string name)
        {
            var pc = PropertyChanged;
            if (pc != null)
            {
                pc(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Handling the click on the search icon
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgSearch_Click(object sender, RoutedEventArgs e)
        {
            string text = GetText();
            if (!string.IsNullOrEmpty(text))
            {
                raiseStartToSearch(text);
            }
        }

        /// <summary>
        /// Handling the click on the modification icon
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgModify_OnClick(object sender, RoutedEventArgs e)
        {
            if (viewModel.SearchGuiHelper != null)
            {
                viewModel.SearchGuiHelper.ShowEditForm(viewModel.SearchBoxController);
            }
        }

        /// <summary>
        /// Initializes the searchbox's setting according to its datacontext
        /// </summary>
        /// <param name="sender">the control itself</param>
        /// <param name="e"></param>
        private void SearchBoxControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject())) return;
            timer = new DispatcherTimer();
            // The Tick handler is attached only if automatic search is on at load. Later switches
            // go through TurnOnOffAutomaticSearch.
            if (AutomaticSearchOn)
            {
                timer.Tick += searchStarterTimerOnTick;
            }

            updateWatermark(string.IsNullOrEmpty(GetText()));
            // The interval is read once here, so changing MillisecsBeforeAutoSearch after load has
            // no effect on the timer.
            timer.Interval = TimeSpan.FromMilliseconds(MillisecsBeforeAutoSearch);

        }

        /// <summary>
        /// this popup shouldn't show when the cursor is between two words 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RtbSearch_OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            string text = GetText();
            // Moving the caret back into the text closes the popup.
            if (text.Length > CaretPosition)
            {
                showHidePopup(false);
            }
        }

        /// <summary>
        /// Scroll to relevant word in the suggestions list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LstSuggestions_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // This keeps the item chosen with Up or Down visible in the list.
            if (e.AddedItems.Count > 0)
            {
                ((ListBox)sender).ScrollIntoView(e.AddedItems[0]);
            }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var vm = DataContext as SearchBoxViewModel;
            if (vm == null)
            {
                // Any other DataContext, including null, throws. The control cannot work without a
                // SearchBoxViewModel.
                throw new Exception("Not appropriate datacontext");
            }
            viewModel = vm;
            // The view model gets this control as its controller, and the edit form receives that
            // controller.
            viewModel.SearchBoxController = this;
        }

        private void onSuggestionListKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    showHidePopup(false);
                    break;
            }
        }

        /// <summary>
        /// set the location of the popup relative to the text
        /// </summary>
        /// <param name="placementRect"></param>
        private void setPopupPlacement(Rect placementRect)
        {
            popupSuggestions.PlacementTarget = rtbSearch;
            popupSuggestions.PlacementRectangle = placementRect;
            lstSuggestions.SelectedIndex = 0;
        }

        /// <summary>
        /// Handle keyboard arrow presses and space
        /// </summary>
        private void rtbSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Back:
                    showHidePopup(false);
                    break;
                // Up and Down are always handled, even with the popup closed, so they only move
                // the suggestion selection.
                case Key.Down:
                    if (lstSuggestions.SelectedIndex < lstSuggestions.Items.Count - 1)
                    {
                        lstSuggestions.SelectedIndex++;
                    }
                    e.Handled = true;
                    break;
                case Key.Up:
                    if (lstSuggestions.SelectedIndex > 0)
                    {
                        lstSuggestions.SelectedIndex--;
                    }
                    e.Handled = true;
                    break;
                // Enter inserts the selected suggestion while the popup is open, and otherwise
                // starts a search.
                case Key.Enter:
                    if (popupSuggestions.IsOpen)
                    {
                        insertSuggestion();
                    }
                    else
                    {
                        raiseStartToSearch(GetText());
                    }
                    e.Handled = true;
                    rtbSearch.Focus();
                    break;
                // Escape with the popup closed clears a non-empty query and cancels. With the
                // popup open it is dealt with on key up.
                case Key.Escape:
                    if (!popupSuggestions.IsOpen)
                    {
                        if (!string.IsNullOrEmpty(GetText()))
                        {
                            raiseCancelSearch(true);
                        }
                        docSearch.Focus();
                    }
                    break;
                case Key.Space:
                    // Ctrl+Space lifts the ban and asks for suggestions at once, skipping the 250
                    // ms wait.
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        banPopup = false;
                        if (viewModel.SearchGuiHelper != null)
                        {
                            setSuggestions(viewModel.SearchGuiHelper.GetSuggestions(GetText()));
                        }
                    }
                    break;
                case Key.Tab:
                    showHidePopup(false);
                    break;
            }
        }

        /// <summary>
        /// Escape key has to be caught on key up - otherwise this keyboard press is eaten by the main window
        /// and causes the whole floating window to be closed unintentionally
        /// </summary>
        /// <param name="sender"> </param>
        /// <param name="e"> </param>
        private void rtbSearch_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Marking Escape handled here stops it from reaching the enclosing window.
            if (e.Key == Key.Escape && popupSuggestions.IsOpen)
            {
                showHidePopup(false);
                e.Handled = true;
            }
        }


        /// <summary>
        /// Function which triggers whenever a search has finished
        /// </summary>
        /// <param name="resultsFound">if it has found results or not</param>
        public void SearchFinished(bool resultsFound)
        {
            //setting back the buttons unless we started typing since the search began
            if (!resultsFound || string.IsNullOrWhiteSpace(GetText()))
            {
                brdCancelSearch.Visibility = Visibility.Hidden;
                brdSearch.Visibility = Visibility.Visible;
            }
        }

        public void TurnOnOffAutomaticSearch(bool turnOn)
        {
            // Returning when nothing changes keeps the Tick handler from being added or removed
            // twice.
            if (AutomaticSearchOn == turnOn)
            {
                return;
            }
            AutomaticSearchOn = turnOn;

            if (AutomaticSearchOn)
            {
                timer.Tick += searchStarterTimerOnTick;
            }
            else
            {
                timer.Tick -= searchStarterTimerOnTick;
            }
        }

        public string GetText()
        {
            var result = new StringBuilder();
            // Passing a throwaway flag means GetText only reads. It never triggers a rebuild.
            bool dummy = false; //we won't replace anything, so this is dummy variable
            foreach (Inline inline in parSearch.Inlines)
            {
                appendTextFromInline(result, inline, ref dummy);
            }
            return result.ToString();
        }

        public void SetText(string text)
        {
            string oldText = GetText();

            //updates the text, if it has to
            banPopup = true;
            // Equal text is not rewritten, so previousWordInfos survives and differential
            // highlighting continues.
            if (oldText != text)
            {
                updateText(text);
            }

            //set the caret to the end
            rtbSearch.CaretPosition = rtbSearch.Document.ContentEnd;

            //run the search
            raiseStartToSearch(text);
        }

        public Brush SearchBoxBorderBrush
        {
            get { return searchBoxBorderBrush; }
            set
            {
                // Reference comparison avoids a change notification when the same brush is set
                // again.
                if (value == searchBoxBorderBrush) return;
                searchBoxBorderBrush = value;
                OnPropertyChanged("SearchBoxBorderBrush");
            }
        }

        private void RtbSearch_OnGotFocus(object sender, RoutedEventArgs e)
        {
            SearchBoxBorderBrush = Brushes.LightSlateGray;
        }

        private void RtbSearch_OnLostFocus(object sender, RoutedEventArgs e)
        {
            SearchBoxBorderBrush = Brushes.DarkGray;
        }
    }
}
