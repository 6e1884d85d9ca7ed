/*
 * A WPF search box built on a RichTextBox whose text is kept as a flat list of Runs in one
 * paragraph. On each text change the control hands the text to the SearchParser, recolors the
 * words the parser reports, refreshes the suggestion popup at the caret and restarts a debounce
 * timer whose tick runs the start-search command. Keys in the box move through the suggestions,
 * insert one, start a search or cancel it. Start and cancel swap two border elements and run the
 * bound commands. The start command receives a callback so the caller can reset the buttons when
 * nothing was found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using RentaZo.Common;
using Bridarix.Utils.GUI;
using RichTextBox = System.Windows.Controls.RichTextBox;


namespace RentaZo.Controls.WPF.Common.Legacy
{
	/// <summary>
	/// Interaction logic for SearchBoxControl.xaml
	/// </summary>
	[RentaZo.Common.RentaZoLocalized]
	public partial class SearchBoxControl : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// RaiseStartToSearch executes this command with a SearchFinishedDelegate as the parameter,
		/// so the command can call back with false to restore the search button.
		/// </summary>
		public static readonly DependencyProperty StartSearchCommandProperty = DependencyProperty.Register(
			"StartSearchCommand",
			typeof (ICommand),
			typeof (SearchBoxControl),
			new PropertyMetadata(null, null));

		public ICommand StartSearchCommand {
			get { return (ICommand) GetValue(StartSearchCommandProperty); }
			set { SetValue(StartSearchCommandProperty, value); }
		}

		public static readonly DependencyProperty CancelSearchCommandProperty = DependencyProperty.Register(
			"CancelSearchCommand",
			typeof (ICommand),
			typeof (SearchBoxControl),
			new PropertyMetadata(null, null));

		public ICommand CancelSearchCommand {
			get { return (ICommand) GetValue(CancelSearchCommandProperty); }
			set { SetValue(CancelSearchCommandProperty, value); }
		}

		public static readonly DependencyProperty ParserProperty = DependencyProperty.Register(
			"Parser",
			typeof (SearchParser),
			typeof (SearchBoxControl),
			new PropertyMetadata(null, null));

		public SearchParser Parser {
			get { return (SearchParser) GetValue(ParserProperty); }
			set { SetValue(ParserProperty, value); }
		}

		/// <summary>
		/// The default comes from the resource manager, except in design mode, where it is empty.
		/// </summary>
		public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
			"Watermark",
			typeof (string),
			typeof (SearchBoxControl),
			new PropertyMetadata(DesignerProperties.GetIsInDesignMode(new DependencyObject()) ? string.Empty : RentaZoResourceManager.Instance.GetTrickyString("FreeTextSearch.DefaultWatermark")));

		public string Watermark {
			get { return (string) GetValue(WatermarkProperty); }
			set { SetValue(WatermarkProperty, value); }
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		public event TextChangedEventHandler TextChanged;

		/// <summary>
		/// The default of true leaves the cancel button showing; only false or blank text resets it
		/// in SearchFinished.
		/// </summary>
		public delegate void SearchFinishedDelegate(bool resultsFound = true);

		/// <summary>
		/// Debounce: every text change restarts the timer, so the search starts 700 ms after the
		/// last keystroke; emptied text only stops it. The Tick handler stops the timer, so each
		/// restart gives only one search.
		/// </summary>
		private readonly DispatcherTimer timer = new DispatcherTimer {Interval = TimeSpan.FromMilliseconds(700)};

		/// <summary>
		/// Bound through DataContext; it is only ever replaced as a whole through Suggestions,
		/// which raises PropertyChanged.
		/// </summary>
		private List<string> suggestions = new List<string>();

		public SearchBoxControl()
		{
			InitializeComponent();

			// In design mode the constructor stops here, so the timer, localization and
			// TextChanged handler are never set up.
			if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
				return;

			ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);

			timer.Stop();
			timer.Tick += (s, args) => {
				timer.Stop();
				RaiseStartToSearch();
			};

			// Pointing both at this control lets their bindings read Suggestions and Watermark.
			lstSuggestions.DataContext = this;
			blockWatermark.DataContext = this;

			rtbSearch.TextChanged += txtSearch_TextChanged;
		}

		#region Suggestion handling

		/// <summary>
		/// Escape inside the list only closes the popup and does not cancel the search.
		/// </summary>
		private void onSuggestionListKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key) {
				case Key.Escape:
					popupSuggestions.IsOpen = false;
					break;
			}
		}

		private void setPopupPlacement(Rect placementRect)
		{
			popupSuggestions.PlacementTarget = rtbSearch;
			popupSuggestions.PlacementRectangle = placementRect;
			// Each reposition, including every caret move via selection change, resets the
			// highlighted suggestion to the first one.
			lstSuggestions.SelectedIndex = 0;
		}

		private void rtbSearch_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key) {
				case Key.Down:
					if (lstSuggestions.SelectedIndex < lstSuggestions.Items.Count - 1)
						lstSuggestions.SelectedIndex++;
					// Down is marked handled so the caret stays put; Up is not, so the box still
					// processes it.
					e.Handled = true;
					break;
				case Key.Up:
					if (lstSuggestions.SelectedIndex > 0)
						lstSuggestions.SelectedIndex--;
					break;
				case Key.Enter:
					// With the popup closed, Enter starts the search at once instead of waiting
					// for the timer.
					if (popupSuggestions.IsOpen) {
						insertSuggestion();
					}
					else {
						RaiseStartToSearch();
					}
					e.Handled = true;
					rtbSearch.Focus();
					break;
				case Key.Escape:
					if (popupSuggestions.IsOpen) {
						popupSuggestions.IsOpen = false;
					}
					else {
						RaiseCancelSearch();
					}
					docSearch.Focus();
					break;
				case Key.Space:
					// The equality check means Ctrl+Space only counts when Control is the sole
					// modifier held.
					if (Keyboard.Modifiers == ModifierKeys.Control) {
						Parser.StrExpression = GetText();
						Suggestions = Parser.GetSuggestions();
						if (lstSuggestions.Items.Count == 0) {
							popupSuggestions.IsOpen = false;
							break;
						}
						setPopupPlacement(rtbSearch.CaretPosition.GetCharacterRect(LogicalDirection.Forward));
						popupSuggestions.IsOpen = true;
					}
					break;
			}
		}

		private void insertSuggestion()
		{
			string text = GetText();
			if (lstSuggestions.SelectedIndex > -1) {
				string newWord = lstSuggestions.SelectedItem.ToString();
				int caretPos = CaretPosition;
				// Finds the start of the word before the caret, e.g. text "abc de" with caret 6
				// gives LastIndexOf(' ', 5) = 3, so 4; with no space it gives -1 + 1 = 0. Text
				// after the caret is dropped.
				int startSearchWord = caretPos > 0 ? text.LastIndexOf(' ', caretPos - 1) + 1 : 0;
				string newSearchString = text.Substring(0, startSearchWord) + newWord;
				SetText(newSearchString);
				rtbSearch.CaretPosition = rtbSearch.Document.ContentEnd;
				rtbSearch.Focus();
				popupSuggestions.IsOpen = false;
			}
		}
		#endregion

		#region Textchanged

		/// <summary>
		/// Parser must be set before the first text change, because it is used here without a
		/// check.
		/// </summary>
		private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
		{
			// HighlightSyntax rebuilds the inlines, which would raise TextChanged again; the
			// handler is detached until the rebuild and timer restart are done.
			rtbSearch.TextChanged -= txtSearch_TextChanged;
			if (TextChanged != null)
				TextChanged(sender, e);
			string text = GetText();
			// When all text is gone, a fresh paragraph is added so that parSearch, which GetText,
			// SetText and HighlightSyntax all use, is again the paragraph inside docSearch.
			if (text == "") {
				docSearch.Blocks.Clear();
				parSearch = new Paragraph();
				docSearch.Blocks.Add(parSearch);
			}
			Parser.StrExpression = text;
			HighlightSyntax(Parser.GetWordInfos());

			Suggestions = Parser.GetSuggestions();

			startSearchTimerIfNeccessary(text);
			rtbSearch.TextChanged += txtSearch_TextChanged;
			updateWatermark(string.IsNullOrEmpty(text));

			int caretPos = CaretPosition;
			// No popup is shown when the caret is at offset 0.
			if (rtbSearch == null || caretPos == 0)
				return;
			if (lstSuggestions.Items.Count == 0) {
				popupSuggestions.IsOpen = false;
				return;
			}
			setPopupPlacement(rtbSearch.CaretPosition.GetCharacterRect(LogicalDirection.Forward));
			popupSuggestions.IsOpen = true;
		}

		private void startSearchTimerIfNeccessary(string text)
		{
			// Stopping first restarts the 700 ms wait; empty text leaves the timer stopped, so
			// clearing never searches.
			timer.Stop();
			if (!string.IsNullOrEmpty(text))
				timer.Start();
		}

		private void updateWatermark(bool showWatermark)
		{
			if (showWatermark) {
				blockWatermark.Text = Watermark;
			}
			else {
				blockWatermark.Text = "";
			}
		}

		#endregion

		/// <summary>
		/// Each inline is cast to Run, so the paragraph must hold only Runs, as HighlightSyntax and
		/// SetText build it.
		/// </summary>
		public string GetText()
		{
			var insertText = new StringBuilder();
			foreach (Inline inline in parSearch.Inlines) {
				insertText.Append(((Run) inline).Text);
			}
			return insertText.ToString();
		}

		public void SetText(string text)
		{
			parSearch.Inlines.Clear();
			parSearch.Inlines.Add(new Run(text));
		}

		#region Button click event handling

		private void imgCancelSearch_Click(object sender, RoutedEventArgs e)
		{
			brdCancelSearch.Visibility = Visibility.Visible;
			RaiseCancelSearch();
		}

		public void RaiseStartToSearch()
		{
			// Swaps to the cancel button until SearchFinished or RaiseCancelSearch swaps back.
			brdSearch.Visibility = Visibility.Collapsed;
			brdCancelSearch.Visibility = Visibility.Visible;
			if (StartSearchCommand != null)
				StartSearchCommand.Execute(new SearchFinishedDelegate(SearchFinished));
		}

		public void RaiseCancelSearch()
		{
			brdCancelSearch.Visibility = Visibility.Collapsed;
			brdSearch.Visibility = Visibility.Visible;
			// Clearing the text raises TextChanged, which stops the debounce timer because the
			// text is empty.
			SetText("");
			if (CancelSearchCommand != null)
				CancelSearchCommand.Execute(null);
		}

		public void SearchFinished(bool resultsFound)
		{
			if (!resultsFound || string.IsNullOrWhiteSpace(GetText())) {
				// Hidden rather than Collapsed keeps the cancel button's layout space.
				brdCancelSearch.Visibility = Visibility.Hidden;
				brdSearch.Visibility = Visibility.Visible;
			}
		}

		#endregion

		#region Highlight syntax

		/// <summary>
		/// Words must be sorted by Start, must not overlap and must lie inside the text; gaps
		/// become plain Runs. For "ab cd" with words (0,2) and (3,2) the runs are "ab", " ", "cd".
		/// The caret offset is saved before the rebuild and restored afterward.
		/// </summary>
		public void HighlightSyntax(List<Word> wordInfos)
		{
			int charCount = this.getCharPosition(rtbSearch.CaretPosition);
			string strExpression = GetText();
			parSearch.Inlines.Clear();
			int i = 0;
			foreach (Word wordInfo in wordInfos) {
				if (wordInfo.Start > i)
					parSearch.Inlines.Add(new Run(strExpression.Substring(i, wordInfo.Start - i)));
				var run = new Run(strExpression.Substring(wordInfo.Start, wordInfo.Length));
				run.Foreground = wordInfo.HighlightColor;
				parSearch.Inlines.Add(run);
				i = wordInfo.Start + wordInfo.Length;
			}
			if (i != strExpression.Length)
				parSearch.Inlines.Add(new Run(strExpression.Substring(i, strExpression.Length - i)));

			rtbSearch.CaretPosition = this.getPointerAtCharOffset(rtbSearch.Document.ContentStart, charCount);
		}

		/// <summary>
		/// Steps forward one insertion position at a time until the summed offset equals the
		/// target; it does not check for the document end.
		/// </summary>
		private TextPointer getPointerAtCharOffset(TextPointer start, int numbertOfChars)
		{
			TextPointer pointer = start;
			int charCount;
			do {
				pointer = pointer.GetNextInsertionPosition(LogicalDirection.Forward);
				charCount = this.getCharPosition(pointer);
			} while (charCount != numbertOfChars);
			return pointer;
		}

		/// <summary>
		/// The offset is the total length of the Runs before the pointer's Run plus the text in its
		/// own Run behind the pointer.
		/// </summary>
		private int getCharPosition(TextPointer pointer)
		{
			int charCount = 0;
			var run = pointer.Parent as Run;
			if (run != null)
				for (var inline = run.PreviousInline;
					inline != null;
					inline = inline.PreviousInline) {
					charCount += (inline as Run).Text.Length;
				}
			return charCount + pointer.GetTextRunLength(LogicalDirection.Backward);
		}

		/// <summary>
		/// The getter counts the same way as getCharPosition, but from the caret.
		/// </summary>
		public int CaretPosition
		{
			get
			{
				int count = 0;
				var run = rtbSearch.CaretPosition.Parent as Run;
				if (run != null)
					for (Inline prevInline = run.PreviousInline;
						prevInline != null;
						prevInline = prevInline.PreviousInline) {
						count += (prevInline as Run).Text.Length;
					}
				return count + rtbSearch.CaretPosition.GetTextRunLength(LogicalDirection.Backward);
			}

			set
			{
				int charCount = 0;
				foreach (Inline inline in parSearch.Inlines) {
					var run = inline as Run;
					// Picks the first Run whose end reaches the value, then walks its positions.
					// With runs "ab" and "cd" and value 3, the first Run gives 2 < 3, so charCount
					// becomes 2; in "cd" a backward length of 1 gives 1 + 2 = 3.
					if (charCount + run.Text.Length >= value) {
						TextPointer pointer = run.ContentStart;
						do {
							int runCharCount = pointer.GetTextRunLength(LogicalDirection.Backward);
							if (runCharCount + charCount == value) {
								rtbSearch.CaretPosition = pointer;
								break;
							}
						} while ((pointer = pointer.GetNextInsertionPosition(LogicalDirection.Forward)) != null);
						break;
					}
					charCount += run.Text.Length;
				}
			}
		}
		#endregion

		#region Suggestion list event handling

		private void lstSuggestions_MouseDown(object sender, MouseButtonEventArgs e)
		{
			insertSuggestion();
		}

		/// <summary>
		/// Setting replaces the list and raises PropertyChanged so the bound list refreshes.
		/// </summary>
		public List<string> Suggestions
		{
			get { return suggestions; }
			set
			{
				this.suggestions = value;
				this.OnPropertyChanged("Suggestions");
			}
		}

		#endregion

		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) {
				handler(this, new PropertyChangedEventArgs(name));
			}
		}

		private void imgSearch_Click(object sender, RoutedEventArgs e)
		{
			RaiseStartToSearch();
		}

		private void imgModify_OnClick(object sender, RoutedEventArgs e)
		{
			// Opens a modal editor that gets this control to work with.
			EditSearchExpressionForm form = new EditSearchExpressionForm(this);
			form.ShowDialog();
		}

		private void SearchBoxControl_OnLoaded(object sender, RoutedEventArgs e)
		{
			// The box starts empty, so the watermark is shown on load.
			this.updateWatermark(true);
		}

		private void RtbSearch_OnSelectionChanged(object sender, RoutedEventArgs e)
		{
			// Keeps the popup at the caret whenever the caret moves.
			setPopupPlacement(rtbSearch.CaretPosition.GetCharacterRect(LogicalDirection.Forward));
		}
	}
}
