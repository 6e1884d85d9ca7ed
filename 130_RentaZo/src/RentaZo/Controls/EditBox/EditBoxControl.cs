using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Bridarix.Utils;
using MouseSB;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using Uniscribe;

namespace RentaZo.Controls.EditBox
{
    /// <summary>
    /// The edit box of one segment (in no part; written from the callers of IEditBox): a RichTextBox showing the
    /// content's text with every tag as one marker character. The tags, the formatting and the highlights of each
    /// character are kept beside the text and follow every edit, typed or made through IEditBox. The box has no
    /// tracked changes: tracked positions and contents are the visible ones.
    /// </summary>
    internal class EditBoxControl : RichTextBox, IEditBox
    {
        private const char MARK = '\u25C6';
        private readonly Func<ImeContext> imeContext;
        private readonly Case caseHandler;
        private readonly SBH sbh;
        private List<InlineObject> tags = new List<InlineObject>();
        private List<Attr> attrs = new List<Attr>();
        private List<HLObject> hls = new List<HLObject>();
        private string shown = "";
        private int quiet; // the box itself is changing its text or selection
        private bool edited; // FirstEdit raised since the last SetContent
        private EditBoxColors bgColor;
        private IAppearanceOptions appearance;
        private Pair<uint, List<string>>[] grHL;
        private List<CachedSpellingError> spellingErrors = new List<CachedSpellingError>();
        private readonly Dictionary<int, Match> pendingWords = new Dictionary<int, Match>();
        private int lastItemID;
        private int lastTextHeight; // the text height last laid out or reported (ItemSizeChanged)
        private readonly Dictionary<FontStyle, Font> styledFonts = new Dictionary<FontStyle, Font>(); // of fontsOf, for render
        private Font fontsOf;

        public EditBoxControl(Language lang, Func<ImeContext> imeContext)
        {
            this.imeContext = imeContext;
            caseHandler = new Case(lang);
            sbh = new SBH(this);
            BorderStyle = BorderStyle.None;
            ScrollBars = RichTextBoxScrollBars.None;
            DetectUrls = false;
            AcceptsTab = true;
            RTL = lang != null && LanguageData.IsRTL(lang);
            RightToLeft = RTL ? RightToLeft.Yes : RightToLeft.No;
        }

        #region Settings

        public bool Test { get; set; }
        public int VPos { get; set; }
        public EditBoxOptions Options { get; } = new EditBoxOptions();
        public ITextProvider TextProvider { get; set; }
        public IAppearanceOptions AppearanceOptions
        {
            get { return appearance; }
            set { appearance = value; BGColor = bgColor; render(); }
        }
        public IGraphicsProvider GraphicsProvider { get; set; }
        public bool ExternalItemSizeRequest { get; set; }
        // This box (a RichTextBox) shows the system caret, which only the focused box has and which the box that loses
        // the focus hides by itself: there is nothing to suppress.
        public bool SupressCaret { set { } }
        public int MaxHeight { get; set; }
        public int YBorder { get; set; }
        public int XBorder { get; set; }
        public bool DoubleClickEnabled { get; set; } = true; // the hit rows switch it off
        public bool RTL { get; private set; }
        public bool Dirty { get; set; }
        public bool Truncated { get; set; }
        public bool UpDownLeaves { get; set; }
        public bool Overwrite { get; set; }
        public int[] EnabledSignalHighlightDoubleClick { get; set; }
        public global::EditBox.IAutoCorrectEnvironment AutoCorrectEnvironment { get; set; }
        public IAutoCompleteSource AutoCompleteSource { get; set; }
        public QueryAutoPickHandlerDelegate QueryAutoPickHandler { get; set; }
        public IEditSpellingProvider SpellingProvider { get; set; }
        public SBH SBH => sbh;

        /// <summary>
        /// The background's colour slot; a transparent one (UseBackColor, or a slot the appearance lacks) keeps the box's own
        /// BackColor, which a text box can't make transparent.
        /// </summary>
        public EditBoxColors BGColor
        {
            get { return bgColor; }
            set { bgColor = value; if (color(value) != Color.Transparent) BackColor = color(value); }
        }

        /// <summary>
        /// Sets a typing option by its name (Bold, Italic, Underline, Superscript, Subscript); a selection takes it too.
        /// </summary>
        public void SetOption(string name, object value)
        {
            typeof(EditBoxOptions).GetProperty(name).SetValue(Options, value);
            if (HasSelection)
                reformat(a => typingAttr(a)); // raises PosFormatChanged
            else
                PosFormatChanged?.Invoke();
        }

        private Color color(EditBoxColors c) => AppearanceOptions?.GetColor(c) ?? Options.GetColor(c);

        #endregion

        #region Events

        public event ItemSizeChangedHandler ItemSizeChanged;
        public event KeyPressedHandler KeyPressed;
        public event KeySoundHandler KeySound;
        public event FirstEditHandler FirstEdit;
        public event CaretRunOutAtTopHandler CaretRunOutAtTop;
        public event CaretRunOutAtBottomHandler CaretRunOutAtBottom;
        public event TabPressedHandler TabPressed;
        public event InsertionShortcutPressedHandler InsertionShortcut;
        public event GridNavigationKeyHandler GridNavigationKey;
        public event DragDropHandler DragDropH;
        public event DragOverHandler DragOverH;
        public event FormatDisplayHandler PosFormatChanged;
        public event HLCursorIXDelegate HLCursorIXGetter;
        public event HLMarkupDelegate HLMarkupGetter;
        public event HiddenCursorDelegate HiddenCursorPropHandler;
        public event TagInsModeDelegate TagInsModeGetter;
        public event TrackChangesOnDelegate TrackChangesOnGetter;
        public event TrackChangesShowDelegate TrackChangesShowGetter;
        public event TagInsertedOrRemovedDelegate TagInsertedOrRemoved;
        public event HLTooltipsForMarkedTextDelegate HLTooltipsForMarkedTextGetter;
        public event UndoRedoNotifier UndoRedoChanged;
        public event TrackedSignalHighlightDoubleClickHandler TrackedSignalHighlightDoubleClick;
        public event SpellingCompleteDelegate SpellingComplete;
        public event TagTextHandler TagText;
        public event GetInsertTagsHandler GetInsertTags;
        public event ShowSuggestionsForToggleCaseDelegate ShowSuggestionsForToggleCaseGetter;

        // The control's own events of these names have other handler types.
        private MouseClickHandler mouseClick;
        private MouseDoubleClickHandler mouseDoubleClick;
        private SelectionChangedHandler selectionChanged;
        private LostFocusHandler lostFocus;
        private GotFocusHandler gotFocus;
        event MouseClickHandler IEditBox.MouseClick { add { mouseClick += value; } remove { mouseClick -= value; } }
        event MouseDoubleClickHandler IEditBox.MouseDoubleClick { add { mouseDoubleClick += value; } remove { mouseDoubleClick -= value; } }
        event SelectionChangedHandler IEditBox.SelectionChanged { add { selectionChanged += value; } remove { selectionChanged -= value; } }
        event LostFocusHandler IEditBox.LostFocus { add { lostFocus += value; } remove { lostFocus -= value; } }
        event GotFocusHandler IEditBox.GotFocus { add { gotFocus += value; } remove { gotFocus -= value; } }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            mouseClick?.Invoke(this, e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            mouseDoubleClick?.Invoke(this, e);
            int i = GetCharIndexFromPosition(e.Location);
            var t = DoubleClickEnabled && i < hls.Count ? hls[i]?.Items.FirstOrDefault(x => EnabledSignalHighlightDoubleClick?.Contains(x.First) == true) : null;
            if (t != null) TrackedSignalHighlightDoubleClick?.Invoke(t.First, i);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (imeContext != null)
                ImeMode = imeContext().IsNative ? ImeMode.On : ImeMode.Off;
            gotFocus?.Invoke();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            lostFocus?.Invoke();
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            DragOverH?.Invoke(this, drgevent, true);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            DragDropH?.Invoke(this, drgevent, true);
        }

        /// <summary>
        /// The caret and the typing formatting (taken from the character before the caret) follow the selection.
        /// </summary>
        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (quiet > 0) return;
            Attr a = attrs.Count == 0 ? Attr.Default : attrs[Math.Max(0, Math.Min(SelectionStart, attrs.Count) - 1)];
            Options.Bold = a.bold; Options.Italic = a.italic; Options.Underline = a.underline;
            Options.Superscript = a.super; Options.Subscript = a.sub;
            selectionChanged?.Invoke();
            PosFormatChanged?.Invoke();
        }

        /// <summary>
        /// The host sees every key first; then the grid its navigation keys; Tab and Up/Down out of the first/last
        /// line leave the box.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            KeyPressed?.Invoke(e);
            if (!e.Handled && GridNavigationKey != null && GridNavigationKey(e, false))
                e.Handled = true;
            else if (!e.Handled && e.KeyCode == Keys.Tab && !e.Control && TabPressed != null)
            {
                TabPressed(this);
                e.Handled = true;
            }
            else if (!e.Handled && !e.Shift && (e.KeyCode == Keys.Up && GetLineFromCharIndex(SelectionStart) == 0 && CaretRunOutAtTop != null
                || e.KeyCode == Keys.Down && GetLineFromCharIndex(SelectionStart) == GetLineFromCharIndex(TextLength) && CaretRunOutAtBottom != null))
            {
                int x = GetPositionFromCharIndex(SelectionStart).X;
                if (e.KeyCode == Keys.Up) CaretRunOutAtTop(this, x);
                else CaretRunOutAtBottom(this, x);
                e.Handled = true;
            }
            if (e.Handled) e.SuppressKeyPress = true;
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (ReadOnly && !char.IsControl(e.KeyChar))
                KeySound?.Invoke();
            base.OnKeyPress(e);
        }

        #endregion

        #region Content

        public bool Empty => shown.Length == 0;
        public int ContentSize => shown.Length;
        public int TrackedContentSize => shown.Length;
        public EditContent Content => part(0, shown.Length);
        public EditContent TrackedContent => Content;
        public EditContent SelectedContent => part(SelStart, SelEnd);
        public EditContent TrackedSelectedContent => SelectedContent;

        /// <summary>
        /// Shows a new content: not an edit (no undo item, not dirty); the next edit is the first one.
        /// </summary>
        public void SetContent(EditContent content, bool RTL, bool createShadow = false, bool includesSpellingFlags = false, bool grammarIngnoreOnce = false)
        {
            this.RTL = RTL;
            RightToLeft = RTL ? RightToLeft.Yes : RightToLeft.No;
            show(content);
            edited = false;
            spellingErrors.Clear();
            pendingWords.Clear();
        }

        public Segment Segment => Content.ToSegment();

        /// <summary>
        /// The content of [from, to): the text with a placeholder where a tag stands, and copies of the tags.
        /// </summary>
        private EditContent part(int from, int to)
        {
            char[] text = shown.ToCharArray(from, to - from);
            List<InlineObject> ts = new List<InlineObject>();
            foreach (InlineObject t in tags.Where(t => t.Pos >= from && t.Pos < to))
            {
                InlineObject c = (InlineObject)t.Clone();
                c.Pos -= from;
                text[c.Pos] = '\uFFFC';
                ts.Add(c);
            }
            return new EditContent(new string(text), attrs.GetRange(from, to - from).ToArray(), ts.ToArray(), hls.GetRange(from, to - from).ToArray());
        }

        private static EditContent concat(params EditContent[] parts)
        {
            List<InlineObject> ts = new List<InlineObject>();
            int at = 0;
            foreach (EditContent p in parts)
            {
                foreach (InlineObject t in p.Tags)
                {
                    InlineObject c = (InlineObject)t.Clone();
                    c.Pos += at;
                    ts.Add(c);
                }
                at += p.Length;
            }
            return new EditContent(string.Concat(parts.Select(p => p.Text)), parts.SelectMany(p => p.Attrs).ToArray(), ts.ToArray(), parts.SelectMany(p => p.HLs).ToArray());
        }

        /// <summary>
        /// Puts ins in place of [start, end) of the kept content (the control's text follows in render);
        /// true when tags went or came.
        /// </summary>
        private bool splice(int start, int end, EditContent ins)
        {
            int delta = ins.Length - (end - start);
            bool tagsChanged = tags.RemoveAll(t => t.Pos >= start && t.Pos < end) > 0 || ins.Tags.Length > 0;
            foreach (InlineObject t in tags.Where(t => t.Pos >= end))
                t.Pos += delta;
            foreach (InlineObject t in ins.Tags)
            {
                InlineObject c = (InlineObject)t.Clone();
                c.Pos += start;
                tags.Add(c);
            }
            tags.Sort((a, b) => a.Pos.CompareTo(b.Pos));
            attrs.RemoveRange(start, end - start);
            attrs.InsertRange(start, ins.Attrs);
            hls.RemoveRange(start, end - start);
            hls.InsertRange(start, ins.HLs);
            shown = shown.Substring(0, start) + ins.Text.Replace('\uFFFC', MARK) + shown.Substring(end);
            return tagsChanged;
        }

        private void show(EditContent content)
        {
            tags.Clear();
            attrs.Clear();
            hls.Clear();
            shown = "";
            splice(0, 0, content);
            render();
        }

        /// <summary>
        /// Writes the kept content into the control: tag markers in the tag colour, formatting and highlights.
        /// </summary>
        private void render()
        {
            quiet++;
            int selStart = SelectionStart, selLength = SelectionLength;
            Text = shown;
            SelectAll();
            SelectionFont = Font;
            SelectionColor = ForeColor;
            SelectionBackColor = BackColor;
            SelectionCharOffset = 0;
            if (fontsOf != Font) // no styled font is shown now: those of an older Font go
            {
                foreach (Font f in styledFonts.Values) f.Dispose();
                styledFonts.Clear();
                fontsOf = Font;
            }
            HashSet<int> tagPos = new HashSet<int>(tags.Select(t => t.Pos));
            for (int i = 0; i < shown.Length; i++)
            {
                Attr a = attrs[i];
                HLObject hl = hls[i];
                bool tag = tagPos.Contains(i);
                if (a.fontKey == 0 && !tag && (hl == null || hl.Items.Count == 0))
                    continue;
                Select(i, 1);
                FontStyle st = (a.bold ? FontStyle.Bold : 0) | (a.italic ? FontStyle.Italic : 0) | (a.underline ? FontStyle.Underline : 0);
                if (!styledFonts.TryGetValue(st, out Font f)) styledFonts[st] = f = new Font(Font, st);
                SelectionFont = f;
                SelectionCharOffset = a.super ? 3 : a.sub ? -3 : 0;
                if (tag)
                    SelectionColor = color(EditBoxColors.ITagBorder);
                if (hl != null && hl.Items.Count > 0)
                    SelectionBackColor = color(EditBoxColors.Highlight0 + Math.Abs(hl.Items[0].First) % 15);
            }
            Select(Math.Min(selStart, shown.Length), Math.Max(0, Math.Min(selLength, shown.Length - selStart)));
            quiet--;
        }

        /// <summary>
        /// A typed edit: the changed stretch (text before and after it kept) takes the typing formatting, its tags go.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            string now = Text;
            if (quiet > 0 || now == shown) return;
            TextTools.ChangedStretch(shown, now, out int p, out int s);
            EditContent before = Content;
            bool tagsChanged = splice(p, shown.Length - s, plain(now.Substring(p, now.Length - p - s)));
            if (!edited)
            {
                edited = true;
                FirstEdit?.Invoke();
            }
            changed(before, tagsChanged, Texts.URType);
        }

        private EditContent plain(string s) => new EditContent(s, Enumerable.Repeat(typingAttr(Attr.Default), s.Length).ToArray(), null);

        private Attr typingAttr(Attr a)
        {
            a.bold = Options.Bold; a.italic = Options.Italic; a.underline = Options.Underline;
            a.super = Options.Superscript; a.sub = Options.Subscript;
            return a;
        }

        /// <summary>
        /// An edit through IEditBox: the caret goes after the inserted content (or the content is selected).
        /// </summary>
        private void replace(int start, int end, EditContent ins, Texts what, bool select = false)
        {
            EditContent before = Content;
            bool tagsChanged = splice(start, end, ins);
            quiet++;
            Select(0, 0);
            render();
            SetSelection(select ? start : start + ins.Length, start + ins.Length);
            quiet--;
            changed(before, tagsChanged, what);
            OnSelectionChanged(EventArgs.Empty);
        }

        private void changed(EditContent before, bool tagsChanged, Texts what)
        {
            Dirty = true;
            if (tagsChanged) TagInsertedOrRemoved?.Invoke();
            UndoRedoChanged?.Invoke(new UndoItem(before, Content, TextProvider?.GetText(what) ?? what.ToString()));
            sizeChanged();
        }

        private void sizeChanged()
        {
            int h = TextHeight(Width, 0);
            if (h != lastTextHeight) { lastTextHeight = h; ItemSizeChanged?.Invoke(); }
        }

        private void reformat(Func<Attr, Attr> f)
        {
            int s = SelStart, e = SelEnd;
            EditContent sel = SelectedContent;
            for (int i = 0; i < sel.Attrs.Length; i++)
                sel.Attrs[i] = f(sel.Attrs[i]);
            replace(s, e, sel, Texts.URFormat, true);
        }

        public void InsertChar(char c)
        {
            if (Overwrite && !HasSelection && SelStart < shown.Length)
                Replace(SelStart, SelStart + 1, c.ToString());
            else
                ReplaceSel(c.ToString());
        }

        public void Replace(int start, int end, string s) => replace(start, end, plain(s), Texts.URReplace);
        public void Replace(int start, int end, EditContent toInsert) => replace(start, end, toInsert, Texts.URReplace);
        public void ReplaceSel(string s) => replace(SelStart, SelEnd, plain(s), Texts.URReplace);
        public void ReplaceSel(EditContent toInsert) => replace(SelStart, SelEnd, toInsert, Texts.URReplace);

        public void ReplaceAll(EditContent toInsert, bool caretAtStart)
        {
            replace(0, shown.Length, toInsert, Texts.URReplace);
            if (caretAtStart) SetCaretHome();
        }

        public bool ApplyFormatting(Attr newAttr)
        {
            if (!HasSelection) return false;
            reformat(a => newAttr);
            return true;
        }

        public bool IsFirstCapitalized => shown.Any(char.IsLetter) && char.IsUpper(shown.First(char.IsLetter));

        /// <summary>
        /// Turns the selection (or the word at the caret) from lower case to capitalized, from upper case to lower
        /// case, else to upper case, by the case rules of the box's language.
        /// </summary>
        public void ToggleCase()
        {
            int s = SelStart, e = SelEnd;
            if (!HasSelection)
            {
                Match w = Regex.Matches(shown, @"\w+").Cast<Match>().FirstOrDefault(m => m.Index <= SelStart && SelStart <= m.Index + m.Length);
                if (w == null) return;
                s = w.Index; e = w.Index + w.Length;
            }
            EditContent sel = part(s, e);
            string t = sel.Text;
            EditContent n = caseHandler.ToggledContent(sel, t == t.ToLower() ? Case.Type.firstcap : t == t.ToUpper() ? Case.Type.nocaps : Case.Type.allcaps);
            replace(s, e, n, Texts.URToggleCase, true);
        }

        public void MoveSelectedWordsRight()
        {
            int s = SelStart, e = SelEnd, g = e, w;
            while (g < shown.Length && char.IsWhiteSpace(shown[g])) g++;
            for (w = g; w < shown.Length && !char.IsWhiteSpace(shown[w]); w++) ;
            if (!HasSelection || w == g) return;
            replace(s, w, concat(part(g, w), part(e, g), part(s, e)), Texts.URMove);
            SetSelection(w - (e - s), w);
        }

        public void MoveSelectedWordsLeft()
        {
            int s = SelStart, e = SelEnd, g = s, w;
            while (g > 0 && char.IsWhiteSpace(shown[g - 1])) g--;
            for (w = g; w > 0 && !char.IsWhiteSpace(shown[w - 1]); w--) ;
            if (!HasSelection || w == g) return;
            replace(w, e, concat(part(s, e), part(g, s), part(w, g)), Texts.URMove);
            SetSelection(w, w + e - s);
        }

        public void Recycle()
        {
            SetContent(EditContent.EmptyContent, RTL);
            Dirty = false;
        }

        #endregion

        #region Undo / redo

        /// <summary>
        /// One edit of the box: the content before and after it.
        /// </summary>
        private class UndoItem : IUndoRedo
        {
            public readonly EditContent Before, After;

            public UndoItem(EditContent before, EditContent after, string text)
            {
                Before = before;
                After = after;
                Text = DisplayText = text;
            }

            public bool Mark { get; set; }
            public string DisplayText { get; set; }
            public string Text { get; }
            public object Clone() => MemberwiseClone();
        }

        public void Undo(IUndoRedo urItem) => restore(((UndoItem)urItem).Before);
        public void Redo(IUndoRedo urItem) => restore(((UndoItem)urItem).After);

        public void Undo(List<IUndoRedo> urItems)
        {
            for (int i = urItems.Count - 1; i >= 0; i--)
                Undo(urItems[i]);
        }

        public void Redo(List<IUndoRedo> urItems)
        {
            foreach (IUndoRedo item in urItems)
                Redo(item);
        }

        private void restore(EditContent content)
        {
            show(content);
            Dirty = true;
            SetCaretEnd();
            sizeChanged();
        }

        /// <summary>
        /// Every edit is an undo item of its own, so there is no run of edits to end.
        /// </summary>
        public void BreakAccumulation() { }

        #endregion

        #region Selection and caret

        public bool HasSelection => SelectionLength > 0;
        public int SelStart => SelectionStart;
        public int SelEnd => SelectionStart + SelectionLength;
        public int InsPos => SelectionStart;
        public CharIndex TrackedSelStart => new CharIndex(SelStart);
        public CharIndex TrackedSelEnd => new CharIndex(SelEnd);
        public CharIndex TrackedInsPos => new CharIndex(InsPos);
        public int SegmentPos(int pos) => pos;

        public void SetSelection(int visibleStart, int visibleEnd) => Select(Math.Min(visibleStart, visibleEnd), Math.Abs(visibleEnd - visibleStart));
        public void TrackedSetSelection(CharIndex trackedStart, CharIndex trackedEnd) => SetSelection(trackedStart.Value, trackedEnd.Value);
        public void FinalSetSelection(int finalStart, int finalEnd) => SetSelection(finalStart, finalEnd);
        public void ClearSelection() => Select(SelectionStart, 0);
        public void SelectAllText() => SelectAll();
        public void SetCaret(int visiblePos) => Select(visiblePos, 0);
        public void TrackedSetCaret(CharIndex trackedpos) => Select(trackedpos.Value, 0);
        public void SetCaretHome() => Select(0, 0);
        public void SetCaretEnd() => Select(TextLength, 0);
        public void SetFocus() => Focus();

        /// <summary>
        /// Focuses the box and puts the caret at the point (in the box's space).
        /// </summary>
        public void SimulateClick(int xp, int yp)
        {
            Focus();
            SetCaret(GetCharIndexFromPosition(new Point(xp, yp)));
        }

        public Rectangle GetCaretRectangle() => new Rectangle(GetPositionFromCharIndex(SelStart), new Size(1, Font.Height));

        public Rectangle SelectionRectangle()
        {
            Point a = GetPositionFromCharIndex(SelStart), b = GetPositionFromCharIndex(SelEnd);
            return Rectangle.FromLTRB(Math.Min(a.X, b.X), a.Y, Math.Max(a.X, b.X), b.Y + Font.Height);
        }

        public Point GetNotificationPos()
        {
            Rectangle r = GetCaretRectangle();
            return PointToScreen(new Point(r.X, r.Bottom));
        }

        public bool HandleWheel(MouseEventArgs e) => false;

        #endregion

        #region Size

        public int LineHeight => Font.Height;

        /// <summary>
        /// The height of the text wrapped at width, with the borders; at most maxHeight where that is positive.
        /// </summary>
        public int TextHeight(int width, int maxHeight)
        {
            int h = 2 * YBorder + (shown.Length == 0 ? 0 : TextRenderer.MeasureText(shown, Font,
                new Size(Math.Max(1, width - 2 * XBorder), int.MaxValue), TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl).Height);
            return maxHeight > 0 ? Math.Min(h, maxHeight) : h;
        }

        public void SetSize(int width, int minHeight)
        {
            Size = new Size(width, Math.Max(minHeight, lastTextHeight = TextHeight(width, 0)));
        }

        #endregion

        #region Clipboard

        public void CopyToClipBoard(bool cut)
        {
            if (!HasSelection) return;
            Clipboard.SetText(SelectedContent.Text.Replace("\uFFFC", ""));
            if (cut) replace(SelStart, SelEnd, EditContent.EmptyContent, Texts.URCut);
        }

        public bool CanPasteFromClipboard => Clipboard.ContainsText();

        public void PasteFromClipBoard(bool purgeSpecialChars)
        {
            string t = Clipboard.GetText();
            replace(SelStart, SelEnd, plain(purgeSpecialChars ? new string(t.Where(c => !char.IsControl(c)).ToArray()) : t), Texts.URPaste);
        }

        #endregion

        #region Spelling

        public bool HasSpellingProvider => SpellingProvider != null;
        public bool AllItemsSpellChecked => pendingWords.Count == 0;

        public CachedSpellingError[] SpellingErrors
        {
            get { return spellingErrors.ToArray(); }
            set { spellingErrors = value == null ? new List<CachedSpellingError>() : value.ToList(); }
        }

        public List<GrammarErrorWithIgnoreOnce> GrammarErrors { get; set; } = new List<GrammarErrorWithIgnoreOnce>();

        /// <summary>
        /// Sends every word of the text to the spelling provider; the errors come back through ResultsReady.
        /// </summary>
        public void SpellcheckRemainingItems()
        {
            if (SpellingProvider != null)
                SpellingProvider.Analyze(this, words());
        }

        public void SendForGrammar(bool includesSpelling)
        {
            if (SpellingProvider != null)
                SpellingProvider.Analyze(this, includesSpelling ? words() : new SpellingItem[0], new GrammarItem((uint)++lastItemID, Content.TagSplitText));
        }

        private SpellingItem[] words()
        {
            spellingErrors.Clear();
            pendingWords.Clear();
            List<SpellingItem> items = new List<SpellingItem>();
            foreach (Match m in Regex.Matches(shown, @"\w+"))
            {
                pendingWords[++lastItemID] = m;
                items.Add(new SpellingItem(lastItemID, m.Value));
            }
            return items.ToArray();
        }

        public void ResultsReady(SpellingResult[] results, GrammarResult grammarResult)
        {
            foreach (SpellingResult r in results ?? new SpellingResult[0])
                if (pendingWords.TryGetValue(r.ItemID, out Match m))
                {
                    pendingWords.Remove(r.ItemID);
                    if (r.SpellingError) spellingErrors.Add(new CachedSpellingError(m.Index, m.Length, false));
                }
            if (grammarResult != null)
                GrammarErrors = grammarResult.Errors.Select(g => new GrammarErrorWithIgnoreOnce(g.Start, g.Length)).ToList();
            if (pendingWords.Count == 0) SpellingComplete?.Invoke(this);
        }

        public CachedSpellingError SpellingErrorInPos(Point screenPos, out string word, ref Rectangle boundary)
        {
            int i = GetCharIndexFromPosition(PointToClient(screenPos));
            CachedSpellingError err = spellingErrors.FirstOrDefault(x => x.Start <= i && i < x.Start + x.Length);
            word = err == null ? null : shown.Substring(err.Start, err.Length);
            if (err != null) boundary = rangeRectangle(err.Start, err.Length);
            return err;
        }

        public CachedSpellingError GrammarErrorInPos(Point screenPos, ref Rectangle boundary)
        {
            int i = GetCharIndexFromPosition(PointToClient(screenPos));
            GrammarErrorWithIgnoreOnce g = GrammarErrors?.FirstOrDefault(x => !x.IgnoreOnce && x.Start <= i && i < x.Start + x.Length);
            if (g == null) return null;
            boundary = rangeRectangle(g.Start, g.Length);
            return new CachedSpellingError(g.Start, g.Length, true);
        }

        private Rectangle rangeRectangle(int start, int length)
        {
            Point a = GetPositionFromCharIndex(start), b = GetPositionFromCharIndex(start + length);
            return RectangleToScreen(Rectangle.FromLTRB(a.X, a.Y, Math.Max(a.X, b.X), a.Y + Font.Height));
        }

        #endregion

        #region Highlights

        /// <summary>
        /// One highlight object per character (null where there is none).
        /// </summary>
        public HLObject[] HLList
        {
            get { return hls.ToArray(); }
            set
            {
                for (int i = 0; i < hls.Count; i++)
                    hls[i] = value != null && i < value.Length ? value[i] : null;
                render();
            }
        }

        /// <summary>
        /// Adds the highlights of value to those the characters have (none: null, as the concordance's other side gives
        /// without a target filter).
        /// </summary>
        public void AppendHLList(HLObject[] value)
        {
            for (int i = 0; i < Math.Min(hls.Count, value?.Length ?? 0); i++)
                if (value[i] != null)
                    hls[i] = highlights(hls[i]?.Items.Concat(value[i].Items) ?? value[i].Items);
            render();
        }

        /// <summary>
        /// Removes the highlights of a type (key: the type, an int or an enum value).
        /// </summary>
        public bool RemoveHL(object key)
        {
            int type = Convert.ToInt32(key);
            bool removed = false;
            for (int i = 0; i < hls.Count; i++)
                if (hls[i] != null && hls[i].Items.Any(x => x.First == type))
                {
                    hls[i] = highlights(hls[i].Items.Where(x => x.First != type));
                    removed = true;
                }
            render();
            return removed;
        }

        /// <summary>
        /// A new highlight object (those handed out, e.g. kept for undo, stay as they are).
        /// </summary>
        private static HLObject highlights(IEnumerable<Pair<int, string>> items)
        {
            HLObject h = new HLObject();
            h.Items.AddRange(items);
            return h;
        }

        public HLObject[] AddHLToSelection(HLObject toAdd)
        {
            HLObject[] add = new HLObject[hls.Count];
            for (int i = SelStart; i < SelEnd; i++)
                add[i] = toAdd;
            AppendHLList(add);
            return HLList;
        }

        /// <summary>
        /// No highlight here carries a Guid key, so none is replaced.
        /// </summary>
        public bool ReplaceHLGuid(Guid oldKey, Guid newKey, int newType, string newText) => false;

        public Guid TopMostCommentGuidAtPos(Point screenPos) => Guid.Empty;

        public void SetGrHL(Pair<uint, List<string>>[] value) => grHL = value;

        /// <summary>
        /// The texts of the grammar highlight of the character at the point.
        /// </summary>
        public string[] GrHLList(Point screenPos)
        {
            int i = GetCharIndexFromPosition(PointToClient(screenPos));
            return grHL != null && i < grHL.Length && grHL[i]?.Second != null ? grHL[i].Second.ToArray() : new string[0];
        }

        #endregion

        #region Autocomplete, autopick, track changes (the box offers none of them)

        public void ACKill() { }
        public bool ACActive => false;
        public bool ACAutoPickMode => false;
        public void DisplayTagPicker() { }
        public void HLAutoPickItem(int finalStart, int finalEnd) { }
        public void ClearAutoPickItems() { }
        public void ActivateAutoPickItem(int finalStart, int finalEnd, bool activate) { }
        public bool SelectNextChange() => false;
        public bool SelectPrevChange() => false;
        public void Accept() { }
        public void Reject() { }
        public bool CanAcceptReject() => false;

        #endregion

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
                foreach (Font f in styledFonts.Values) f.Dispose();
        }

        #region Mouse messages

        public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink) => false;
        public bool OnMouseLeft(object sender) => false;

        #endregion
    }
}
