/*
 * Shows a translation hit in three read-only rich text boxes: the current source segment, the
 * hit's source side and its target, with differences or matched parts coloured. Each Update method
 * stores itself in lastUpdate, resets the boxes to a styled "$" placeholder and writes each text
 * through setTextToOutsmartRtb. That method swaps the placeholder in the RTF for Unicode escapes,
 * so the text takes the placeholder's formatting, and highlights are then applied by selecting
 * ranges. UpdateHit picks the Update method from the hit's runtime type. Initialize must run
 * first: it sets the language pair, fonts and right-to-left flags, and subscribes to appearance
 * changes, which replay the last update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Utils.Gui;
using Segment = RentaZo.CoreStructures.Segment;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Translation {
  [NonLocalized]
  public class TextCompareCtrl : RentaZo.Translation.Lookup.SegmentCompareControlBase {
    private System.ComponentModel.Container components = null;
    private Panel panel1;
    private RichTextBox memRichTextBox;
    private RichTextBox currRichTextBox;
    private RichTextBox richTextTarget;
    private Panel panelCurr;
    private Panel panelMem;
    private Panel panelTarget;
    private const int numColors = 5;
    /// <summary>
    /// Comparison data painted by printColoredText. It is set by UpdateDisplay and
    /// UpdatePatchedMatch, and is also read when an appearance change repaints with no stored
    /// lastUpdate.
    /// </summary>
    private RentaZo.CoreStructures.TextCompareData td;
    /// <summary>
    /// Language pair from Initialize; while it is null, every language check below reports false.
    /// </summary>
    private LanguagePair lp;
    /// <summary>
    /// Font family and size per side, filled by getFontParameters from the editor options and used
    /// to build the fonts the boxes get.
    /// </summary>
    private string srcFontFamily;
    private string trgFontFamily;
    private float srcFontSize;
    private float trgFontSize;
    /// <summary>
    /// Chooses the branch taken in TextCompareCtrl_Resize; Horizontal is set only by
    /// SetHorizontalOrientation, which also supplies hitMeta.
    /// </summary>
    private Orientation statusControlOrientation = Orientation.Vertical;
    private HitMetaControl hitMeta;
    /// <summary>
    /// Replays the last SimpleUpdate, UpdateLSC, UpdateFragAss or UpdatePatchedMatch call with the
    /// same arguments. UpdateDisplay sets it to null so a repaint falls back to td.
    /// </summary>
    private Action lastUpdate;
    // The regular fonts of the boxes, built once per font settings and not disposed while shown:
    // a box may keep the very font it is given (Mono's RichTextBox does).
    private Font srcFont;
    private Font trgFont;

    /// <summary>
    /// Whether the source language is CCJK.
    /// </summary>
    private bool isSourceCCJK {
      get {
        // With no language pair or no source language, every source check reports false, so
        // getFontParameters keeps the Alfa family and size and the source boxes stay
        // left-to-right.
        if (this.lp == null || this.lp.Source == null)
          return false;
        return LanguageData.IsCCJK(this.lp.Source);
      }
    }

    /// <summary>
    /// Whether the source language is Chinese.
    /// </summary>
    private bool isSourceChinese {
      get {
        if (this.lp == null || this.lp.Source == null)
          return false;
        return LanguageData.IsChinese(this.lp.Source.LangCode);
      }
    }

    /// <summary>
    /// Whether the source language is Japanese.
    /// </summary>
    private bool isSourceJapanese {
      get {
        if (this.lp == null || this.lp.Source == null)
          return false;
        return LanguageData.IsJapanese(this.lp.Source.LangCode);
      }
    }

    /// <summary>
    /// Whether the source language is Korean.
    /// </summary>
    private bool isSourceKorean {
      get {
        if (this.lp == null || this.lp.Source == null)
          return false;
        return LanguageData.IsKorean(this.lp.Source.LangCode);
      }
    }

    /// <summary>
    /// Whether the target language is CCJK.
    /// </summary>
    private bool isTargetCCJK {
      get {
        // The target checks use the same fallback, reporting false without a target language.
        if (this.lp == null || this.lp.Target == null)
          return false;
        return LanguageData.IsCCJK(this.lp.Target);
      }
    }

    /// <summary>
    /// Whether the target language is Chinese.
    /// </summary>
    private bool isTargetChinese {
      get {
        if (this.lp == null || this.lp.Target == null)
          return false;
        return LanguageData.IsChinese(this.lp.Target.LangCode);
      }
    }

    /// <summary>
    /// Whether the target language is Japanese.
    /// </summary>
    private bool isTargetJapanese {
      get {
        if (this.lp == null || this.lp.Target == null)
          return false;
        return LanguageData.IsJapanese(this.lp.Target.LangCode);
      }
    }

    /// <summary>
    /// Whether the target language is Korean.
    /// </summary>
    private bool isTargetKorean {
      get {
        if (this.lp == null || this.lp.Target == null)
          return false;
        return LanguageData.IsKorean(this.lp.Target.LangCode);
      }
    }

    /// <summary>
    /// Whether the source language is RTL.
    /// </summary>
    private bool isSourceRTL {
      get {
        if (this.lp == null || this.lp.Source == null)
          return false;
        return LanguageData.IsRTL(this.lp.Source);
      }
    }

    /// <summary>
    /// Whether the target language is RTL.
    /// </summary>
    private bool isTargetRTL {
      get {
        if (this.lp == null || this.lp.Target == null)
          return false;
        return LanguageData.IsRTL(this.lp.Target);
      }
    }

    public TextCompareCtrl() {
      //
      // The InitializeComponent() call is required for Windows Forms designer support.
      //
      InitializeComponent();

      // In the designer the control only builds its child controls and wires no mouse handlers.
      if (DesignHelper.IsDesigning()) {
        return;
      }

      // The same handler is attached to the control and to each box, so mouse movement over any
      // part of it reaches that handler.
      this.MouseMove += this.onMouseMove;
      this.currRichTextBox.MouseMove += this.onMouseMove;
      this.memRichTextBox.MouseMove += this.onMouseMove;
      this.richTextTarget.MouseMove += this.onMouseMove;
    }

    /// <summary>
    /// Gets font parameters based on language.
    /// </summary>
    private void getFontParameters() {
      EditboxOptions options = EditboxOptions.Instance;
      // Clearing the cached fonts makes the next cleanRichTextBoxes build them again from the new
      // family and size.
      this.srcFont = null;
      this.trgFont = null;

      // Source font family:
      this.srcFontFamily = options.EditorFontFamilyAlfa;
      this.srcFontSize = options.CompareFontSizeAlfa;

      // Family and size are chosen separately: Chinese, Japanese or Korean each pick their own
      // family, while the CCJK size applies whenever IsCCJK is true. A language that IsCCJK
      // accepts but none of the three checks match therefore keeps the Alfa family with the CCJK
      // size.
      if (this.isSourceChinese) {
        this.srcFontFamily = options.EditorFontFamilyChinese;
      } else if (this.isSourceJapanese) {
        this.srcFontFamily = options.EditorFontFamilyJapanese;
      } else if (this.isSourceKorean) {
        this.srcFontFamily = options.EditorFontFamilyKorean;
      }

      if (this.isSourceCCJK) {
        this.srcFontSize = options.CompareFontSizeCcjk;
      }

      // Target font family:
      this.trgFontFamily = options.EditorFontFamilyAlfa;
      this.trgFontSize = options.CompareFontSizeAlfa;

      if (this.isTargetChinese) {
        this.trgFontFamily = options.EditorFontFamilyChinese;
      } else if (this.isTargetJapanese) {
        this.trgFontFamily = options.EditorFontFamilyJapanese;
      } else if (this.isTargetKorean) {
        this.trgFontFamily = options.EditorFontFamilyKorean;
      }

      if (this.isTargetCCJK) {
        this.trgFontSize = options.CompareFontSizeCcjk;
      }
    }

    public override void Initialize(LanguagePair lp) {
      // Must run before any Update call, because the placeholder fonts in cleanRichTextBoxes are
      // built from the family and size set here.
      this.lp = lp;
      this.getFontParameters();

      // Fonts initialization:
      this.currRichTextBox.Font = new Font(this.srcFontFamily, this.srcFontSize);
      this.memRichTextBox.Font = new Font(this.srcFontFamily, this.srcFontSize);
      this.richTextTarget.Font = new Font(this.trgFontFamily, this.trgFontSize);

      // Stays subscribed until Dispose removes it; each appearance change then reloads the fonts
      // and repaints through UpdateFontSizes.
      TranslationHitsAppearance.TranslationHitsAppearanceChanged += this.UpdateFontSizes;

      // Both source boxes follow the source language's direction and the target box follows the
      // target's; with no language pair all three stay left-to-right.
      this.currRichTextBox.RightToLeft = this.isSourceRTL ? RightToLeft.Yes : RightToLeft.No;
      this.memRichTextBox.RightToLeft = this.isSourceRTL ? RightToLeft.Yes : RightToLeft.No;
      this.richTextTarget.RightToLeft = this.isTargetRTL ? RightToLeft.Yes : RightToLeft.No;
    }

    public void SimpleUpdate(string curr, string mem, string target) {
      // The lambda captures the three strings, so UpdateFontSizes can repaint the same texts after
      // a font change.
      this.lastUpdate = () => this.SimpleUpdate(curr, mem, target);
      // Cleaning first puts the "$" placeholder back in every box. Without it,
      // setTextToOutsmartRtb finds nothing to replace and the box keeps its old text.
      cleanRichTextBoxes();
      setTextToOutsmartRtb(this.memRichTextBox, mem);
      setTextToOutsmartRtb(this.currRichTextBox, curr);
      setTextToOutsmartRtb(this.richTextTarget, target);
    }
    /// <summary>
    /// Updates the LSC display.
    /// </summary>
    /// <param name="ls">The LSC segment being saved.</param>
    /// <param name="lscHit">The LSC hit.</param>
    public void UpdateLSC(Segment ls, LSCHit lscHit) {
      this.lastUpdate = () => this.UpdateLSC(ls, lscHit);
      this.cleanRichTextBoxes();
      // LSC hits show only the current source with the hit range marked; the other two boxes end
      // up empty.
      this.printLSCHighlights(ls, lscHit);
    }

    public void UpdateFragAss(Segment ls, FragmentAssemblerHit fh)
    {
      this.lastUpdate = () => this.UpdateFragAss(ls, fh);
      this.cleanRichTextBoxes();
      this.printFragHighlights(ls, fh);
    }

    public void UpdatePatchedMatch(Segment ls, PatchedHit ph)
    {
      this.lastUpdate = () => this.UpdatePatchedMatch(ls, ph);
      // td is set before painting, because printPatchedMatchHighlights first draws the ordinary
      // comparison from it.
      this.td = ph.TextCompareData;
      this.cleanRichTextBoxes();
      this.printPatchedMatchHighlights(ls, ph);
    }

    /// <summary>
    /// Update control to represent new comparative data.
    /// </summary>
    /// <param name="td"></param>
    public void UpdateDisplay(TextCompareData td, bool clean = true) {
      // Clearing lastUpdate makes UpdateFontSizes repaint from td instead of replaying an older
      // hit.
      this.lastUpdate = null;
      this.td = td;
      // With clean set to false the boxes are not reset, so the texts written by printColoredText
      // only appear where a "$" placeholder is still in the box's RTF.
      if (clean) {
        this.cleanRichTextBoxes();
      }
      if (td == null) {
        return;
      }
      printColoredText();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      // A second Dispose call returns here, so components and the event handler are released only
      // once.
      if (this.IsDisposed) {
        return;
      }
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);

      // ** NOTE: if an events is not unsubscribed from, the object containing the event (this control), will not be GC'd, thus make memory leaks 
      TranslationHitsAppearance.TranslationHitsAppearanceChanged -= this.UpdateFontSizes;
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.panel1 = new System.Windows.Forms.Panel();
      this.panelCurr = new System.Windows.Forms.Panel();
      this.panelMem = new System.Windows.Forms.Panel();
      this.panelTarget = new System.Windows.Forms.Panel();
      this.richTextTarget = new System.Windows.Forms.RichTextBox();
      this.memRichTextBox = new System.Windows.Forms.RichTextBox();
      this.currRichTextBox = new System.Windows.Forms.RichTextBox();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel1
      // 
      this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.panel1.Controls.Add(this.panelTarget);
      this.panel1.Controls.Add(this.panelMem);
      this.panel1.Controls.Add(this.panelCurr);
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(192, 182);
      this.panel1.TabIndex = 0;
      // 
      // panelCurr
      // 
      this.panelCurr.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.panelCurr.Controls.Add(this.currRichTextBox);
      this.panelCurr.Location = new System.Drawing.Point(0, 0);
      this.panelCurr.Name = "panelCurr";
      this.panelCurr.Size = new System.Drawing.Size(192, 30);
      this.panelCurr.TabIndex = 0;
      this.panelCurr.BackColor = Color.FromArgb(255,160,160,160);
      this.panelCurr.Padding = new System.Windows.Forms.Padding(1);
      // 
      // panelMem
      // 
      this.panelMem.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.panelMem.Controls.Add(this.memRichTextBox);
      this.panelMem.Location = new System.Drawing.Point(0, 32);
      this.panelMem.Name = "panelMem";
      this.panelMem.Size = new System.Drawing.Size(192, 30);
      this.panelMem.TabIndex = 0;
      this.panelMem.BackColor = System.Drawing.Color.FromArgb(255, 160, 160, 160);
      this.panelMem.Padding = new System.Windows.Forms.Padding(1);
      // 
      // panelTarget
      // 
      this.panelTarget.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.panelTarget.Controls.Add(this.richTextTarget);
      this.panelTarget.Location = new System.Drawing.Point(0, 62);
      this.panelTarget.Name = "panelTarget";
      this.panelTarget.Size = new System.Drawing.Size(192, 30);
      this.panelTarget.TabIndex = 0;
      this.panelTarget.BackColor = System.Drawing.Color.FromArgb(255, 160, 160, 160);
      this.panelTarget.Padding = new System.Windows.Forms.Padding(1);
      // 
      // richTextTarget
      // 
      this.richTextTarget.BackColor = System.Drawing.SystemColors.Window;
      this.richTextTarget.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.richTextTarget.DetectUrls = false;
      this.richTextTarget.Location = new System.Drawing.Point(1, 1);
      this.richTextTarget.Name = "richTextTarget";
      this.richTextTarget.ReadOnly = true;
      this.richTextTarget.Size = new System.Drawing.Size(188, 28);
      this.richTextTarget.TabIndex = 2;
      this.richTextTarget.Text = "";
      this.richTextTarget.Dock = System.Windows.Forms.DockStyle.Fill;
      // 
      // memRichTextBox
      // 
      this.memRichTextBox.AutoSize = true;
      this.memRichTextBox.BackColor = System.Drawing.SystemColors.Window;
      this.memRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.memRichTextBox.DetectUrls = false;
      this.memRichTextBox.Location = new System.Drawing.Point(1, 1);
      this.memRichTextBox.Name = "memRichTextBox";
      this.memRichTextBox.ReadOnly = true;
      this.memRichTextBox.Size = new System.Drawing.Size(188, 28);
      this.memRichTextBox.TabIndex = 1;
      this.memRichTextBox.Text = "";
      this.memRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
      // 
      // currRichTextBox
      // 
      this.currRichTextBox.AutoSize = true;
      this.currRichTextBox.BackColor = System.Drawing.SystemColors.Window;
      this.currRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.currRichTextBox.DetectUrls = false;
      this.currRichTextBox.Location = new System.Drawing.Point(1, 1);
      this.currRichTextBox.Name = "currRichTextBox";
      this.currRichTextBox.ReadOnly = true;
      this.currRichTextBox.Size = new System.Drawing.Size(188, 28);
      this.currRichTextBox.TabIndex = 0;
      this.currRichTextBox.Text = "";
      this.currRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
      // 
      // TextCompareCtrl
      // 
      this.Controls.Add(this.panel1);
      this.Name = "TextCompareCtrl";
      this.Size = new System.Drawing.Size(192, 96);
      this.Resize += new System.EventHandler(this.TextCompareCtrl_Resize);
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.ResumeLayout(false);
    }
    #endregion

    /// <summary>
    /// Overridden so we can set the context menu on our rich text boxes.
    /// This is needed specifically for the inconsistency matches pop up
    /// which has two text compare control alongside with one other.
    /// </summary>
    protected override void OnContextMenuStripChanged(EventArgs e) {
      base.OnContextMenuStripChanged(e);

      // Each box gets the control's menu, so a right-click inside a box opens the same menu as one
      // on the control.
      this.currRichTextBox.ContextMenuStrip = this.ContextMenuStrip;
      this.memRichTextBox.ContextMenuStrip = this.ContextMenuStrip;
      this.richTextTarget.ContextMenuStrip = this.ContextMenuStrip;
    }

    public void TextCompareCtrl_Resize(object sender, EventArgs e) {
      // Column layout: with a client height of 96, h = 92 / 3 + 2 = 32 and the panels start at 0,
      // 31 and 62. Neighbouring panels therefore overlap by one pixel row and their grey borders
      // merge.
      if (this.statusControlOrientation == Orientation.Vertical) {
        int h = (this.ClientSize.Height - 4) / 3 + 2;
        int w = this.ClientSize.Width;
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        panelCurr.Location = new Point(0, 0);
        panelMem.Location = new Point(0, h - 1);
        panelTarget.Location = new Point(0, 2 * h - 2);
        panelCurr.Height = h;
        panelMem.Height = h;
        panelTarget.Height = h;
        panelCurr.Width = w;
        panelMem.Width = w;
        panelTarget.Width = w;
        this.panel1.ResumeLayout(false);
        this.ResumeLayout(false);
      } else {
        // Grid layout: with a 192 by 96 client area, w = 95 and h = 47. The source boxes take the
        // left column at y 0 and 49, the target the top-right cell at x 97 and the hit metadata
        // the bottom-right cell, each cell 95 by 47 with a two-pixel gap.
        int h = (this.ClientSize.Height - 2) / 2;
        int w = (this.ClientSize.Width - 2) / 2;
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        panelCurr.Location = new Point(0, 0);
        panelMem.Location = new Point(0, h + 2);
        panelTarget.Location = new Point(w + 2, 0);
        if (this.hitMeta != null) {
          this.hitMeta.Location = new Point(w + 2, h + 2);
        }
        panelCurr.Height = h;
        panelMem.Height = h;
        panelTarget.Height = h;
        panelCurr.Width = w;
        panelMem.Width = w;
        panelTarget.Width = w;
        this.hitMeta.Size = new Size(w, h);
        this.hitMeta.Invalidate();
        this.panel1.ResumeLayout(false);
        this.ResumeLayout(false);
      }
    }

    /// <summary>
    /// Puts the text into the rich text box by replacing the placeholder in its RTF with Unicode escapes.
    /// </summary>
    /// <param name="rtb"></param>
    /// <param name="text"></param>
    private static void setTextToOutsmartRtb(RichTextBox rtb, string text) {
      var sb = new StringBuilder(text.Length * 7);
      foreach (char c in text) {
        int ic = (int)c;
        sb.Append(@"\u");
        sb.Append(ic);
        sb.Append("?");
      }


      // Every "$" in the RTF is replaced, and the escaped text takes the colour, background and
      // font that the placeholder was given; an empty text just removes the placeholder.
      var rft = rtb.Rtf;
      rft = rft.Replace("$", sb.ToString());
      rtb.Rtf = rft;
    }

    /// <summary>
    /// Reset contents and styles for all richtextboxes.
    /// </summary>
    private void cleanRichTextBoxes() {
      // The fonts are built lazily and reused by later cleans until getFontParameters clears them;
      // both source boxes share one font object.
      InvokeHelper.SyncInvoke(this, new Action(() => {
        Font fnt0 = this.srcFont ??= new Font(new FontFamily(this.srcFontFamily), this.srcFontSize, FontStyle.Regular);
        Font fnt1 = this.trgFont ??= new Font(new FontFamily(this.trgFontFamily), this.trgFontSize, FontStyle.Regular);

        // Each box is reset to a single selected "$" with the default text colour, its own
        // background and the regular font, which is what setTextToOutsmartRtb's text then
        // inherits. A disposed box is skipped.
        if (!this.currRichTextBox.IsDisposed) {
          this.currRichTextBox.Text = "$";
          this.currRichTextBox.Select(0, this.currRichTextBox.Text.Length);
          this.currRichTextBox.SelectionColor = EditboxOptions.Instance.TextColorArgb;
          this.currRichTextBox.SelectionBackColor = this.currRichTextBox.BackColor;
          this.currRichTextBox.SelectionFont = fnt0;
        }

        if (!this.memRichTextBox.IsDisposed) {
          this.memRichTextBox.Text = "$";
          this.memRichTextBox.Select(0, this.memRichTextBox.Text.Length);
          this.memRichTextBox.SelectionColor = EditboxOptions.Instance.TextColorArgb;
          this.memRichTextBox.SelectionBackColor = this.memRichTextBox.BackColor;
          this.memRichTextBox.SelectionFont = fnt0;
        }

        if (!this.richTextTarget.IsDisposed) {
          this.richTextTarget.Text = "$";
          this.richTextTarget.Select(0, this.richTextTarget.Text.Length);
          this.richTextTarget.SelectionColor = EditboxOptions.Instance.TextColorArgb;
          this.richTextTarget.SelectionBackColor = this.richTextTarget.BackColor;
          this.richTextTarget.SelectionFont = fnt1;
        }
      }));
    }

    private void cleanTargetRichTextBox() {
      // Resets only the target box to the styled placeholder and leaves the source boxes as
      // printed; it still fills the source font cache.
      InvokeHelper.SyncInvoke(this, new Action(() => {
        Font fnt0 = this.srcFont ??= new Font(new FontFamily(this.srcFontFamily), this.srcFontSize, FontStyle.Regular);
        Font fnt1 = this.trgFont ??= new Font(new FontFamily(this.trgFontFamily), this.trgFontSize, FontStyle.Regular);

        if (!this.richTextTarget.IsDisposed) {
          this.richTextTarget.Text = "$";
          this.richTextTarget.Select(0, this.richTextTarget.Text.Length);
          this.richTextTarget.SelectionColor = EditboxOptions.Instance.TextColorArgb;
          this.richTextTarget.SelectionBackColor = this.richTextTarget.BackColor;
          this.richTextTarget.SelectionFont = fnt1;
        }
      }));
    }

    private void printLSCHighlights(Segment ls, LSCHit lscHit) {
      // The current box shows the segment with tags; the other two get an empty text, which only
      // removes their placeholder.
      setTextToOutsmartRtb(this.currRichTextBox, ls.FinalTextWithTags());
      setTextToOutsmartRtb(this.memRichTextBox, "");
      setTextToOutsmartRtb(this.richTextTarget, "");

      RentaZo.Controls.Application.UserSettings.ExtendedAppearanceOptions o = RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.ExtendedAppearanceOptions40;

      // The hit range comes in change-tracked coordinates and is mapped to the final text before
      // selection, so it lines up with the text written above.
      IntRange r = ls.ChangeTrackedRange2FinalRange(lscHit.RangeInSource);
      this.currRichTextBox.Select(r.Start, r.Length);
      this.currRichTextBox.SelectionBackColor = o.TMHitColorLite;
    }

    private void printFragHighlights(Segment ls, FragmentAssemblerHit fh) {
      // Both source boxes show the same segment. The top stays plain and the middle marks the
      // source spans each fragment covers, while the target shows the assembled segment with the
      // matching spans in the same colour.
      setTextToOutsmartRtb(this.currRichTextBox, ls.FinalTextWithTags());
      setTextToOutsmartRtb(this.memRichTextBox, ls.FinalTextWithTags());
      setTextToOutsmartRtb(this.richTextTarget, fh.AssembledSegment.FinalTextWithTags());

      RentaZo.Controls.Application.UserSettings.ExtendedAppearanceOptions o = RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.ExtendedAppearanceOptions40;

      // Each fragment selects its span in both boxes first and then colours both selections by hit
      // type; a type not listed here leaves the spans with their placeholder background.
      foreach (UnitedHit hit in fh.FragmentInfos)
      {
        int start = hit.StartPosInSourceSegment;
        int end = hit.StartPosInSourceSegment + hit.LengthInSourceSegment;
        this.memRichTextBox.Select(start, end-start);
        this.richTextTarget.Select(hit.StartPosInAssembledSegment, hit.LengthInAssembledSegment);

        if (hit.OriginalHitType == UnitedHit.HitType.VeldeVik)
        {
          this.memRichTextBox.SelectionBackColor = o.AutoHitColorLite;
          this.richTextTarget.SelectionBackColor = o.AutoHitColorLite;
        }
        else if (hit.OriginalHitType == UnitedHit.HitType.TB)
        {
          this.memRichTextBox.SelectionBackColor = o.TBHitColorLite;
          this.richTextTarget.SelectionBackColor = o.TBHitColorLite;
        }
        else if (hit.OriginalHitType == UnitedHit.HitType.TM)
        {
          this.memRichTextBox.SelectionBackColor = o.TMHitColorLite;
          this.richTextTarget.SelectionBackColor = o.TMHitColorLite;
        }
        else if (hit.OriginalHitType == UnitedHit.HitType.Fragment_finder)
        {
          this.memRichTextBox.SelectionBackColor = o.FragHitColorLite;
          this.richTextTarget.SelectionBackColor = o.FragHitColorLite;
        }
      }
    }

    private void printPatchedMatchHighlights(Segment ls, PatchedHit ph)
    {
      // Draws the regular comparison from td into all three boxes. The target box is then reset
      // and refilled with the patched target, since printColoredText leaves it without a
      // placeholder.
      this.printColoredText();

      this.cleanTargetRichTextBox();
      setTextToOutsmartRtb(this.richTextTarget, ph.PatchedTarget.FinalTextWithTags());

      RentaZo.Controls.Application.UserSettings.ExtendedAppearanceOptions o = RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.ExtendedAppearanceOptions40;

      // Every option in every list is visited, and hits with a negative start in the assembled
      // segment are skipped. TM hits use LSCHitColor here, unlike the lite TM colour in
      // printFragHighlights.
      foreach (KeyValuePair<int, List<PatchedHit.Option>> item in ph.Options)
      {
        foreach (PatchedHit.Option option in item.Value)
        {
          UnitedHit hit = option.Hit;
          if (hit.StartPosInAssembledSegment >= 0)
          {
            this.richTextTarget.Select(hit.StartPosInAssembledSegment, hit.LengthInAssembledSegment);

            if (hit.OriginalHitType == UnitedHit.HitType.VeldeVik)
            {
              this.richTextTarget.SelectionBackColor = o.AutoHitColorLite;
            }
            else if (hit.OriginalHitType == UnitedHit.HitType.NonTrans)
            {
              this.richTextTarget.SelectionBackColor = o.NonTransColorLite;
            }
            else if (hit.OriginalHitType == UnitedHit.HitType.TB)
            {
              this.richTextTarget.SelectionBackColor = o.TBHitColorLite;
            }
            else if (hit.OriginalHitType == UnitedHit.HitType.TM)
            {
              this.richTextTarget.SelectionBackColor = o.LSCHitColor;
            }
            else if (hit.OriginalHitType == UnitedHit.HitType.Fragment_finder)
            {
              this.richTextTarget.SelectionBackColor = o.FragHitColorLite;
            }
            else if (hit.OriginalHitType == UnitedHit.HitType.Substitution || hit.OriginalHitType == UnitedHit.HitType.CombinedMatch)
            {
              this.richTextTarget.SelectionBackColor = o.FragHitColorLite;
            }
            else if (hit.OriginalHitType == UnitedHit.HitType.FragmentFinderHit)
            {
              this.richTextTarget.SelectionBackColor = o.FragHitColorLite;
            }
          }
        }
      }
    }

    /// <summary>
    /// Maps the decoration to one FontStyle, and any other value gives Regular, which drops bold or
    /// italic already on the selection. The new font keeps the selection font's family and size, so
    /// a smaller sub- or superscript font set earlier stays small.
    /// </summary>
    private void setSelectionStyle(RichTextBox rtb, CompareBoxLayoutSettings.ChangedTextStyle style) {
      var fntstyle = FontStyle.Regular;

      switch (style.TextStyle) {
        case CompareBoxLayoutSettings.TextDecorationStyles.Bold:
          fntstyle = FontStyle.Bold;
          break;
        case CompareBoxLayoutSettings.TextDecorationStyles.Italic:
          fntstyle = FontStyle.Italic;
          break;
        case CompareBoxLayoutSettings.TextDecorationStyles.Strikethrough:
          fntstyle = FontStyle.Strikeout;
          break;
        case CompareBoxLayoutSettings.TextDecorationStyles.Underlined:
          fntstyle = FontStyle.Underline;
          break;
      }

      rtb.SelectionFont = new Font(rtb.SelectionFont, fntstyle);
    }

    /// <summary>
    /// Sets text selection font style w.r.t. a segment markup.
    /// </summary>
    /// <param name="rtb">RichTextBox under consideration.</param>
    /// <param name="ms">MarkupStyle.</param>
    private void setSelectionStyle(RichTextBox rtb, ExtendedAppearanceOptions.MarkupStyles40 ms) {
      // None leaves the selection font untouched. In the other overload, an unmatched style resets
      // the font to Regular.
      if (ms == ExtendedAppearanceOptions.MarkupStyles40.None)
        return;

      FontStyle fntstyle = FontStyle.Regular;
      switch (ms) {
        case ExtendedAppearanceOptions.MarkupStyles40.Bold:
          fntstyle = FontStyle.Bold;
          break;
        case ExtendedAppearanceOptions.MarkupStyles40.Italic:
          fntstyle = FontStyle.Italic;
          break;
        case ExtendedAppearanceOptions.MarkupStyles40.Underline:
          fntstyle = FontStyle.Underline;
          break;
        case ExtendedAppearanceOptions.MarkupStyles40.Strikeout:
          fntstyle = FontStyle.Strikeout;
          break;
      }

      Font fnt = new Font(rtb.SelectionFont, fntstyle);
      rtb.SelectionFont = fnt;
    }

    /// <summary>
    /// Prints out the LS with coloring based on the colors in the TextCompareData from this.td.
    /// </summary>
    private void printColoredText() {
      InvokeHelper.SyncInvoke(this, new Action(() => {
        // Any disposed box stops painting, and a missing td or source segment empties all three
        // boxes.
        if (this.currRichTextBox.IsDisposed || this.memRichTextBox.IsDisposed || this.richTextTarget.IsDisposed) {
          return;
        }
        if (this.td == null || this.td.currSegment == null || this.td.memSegment == null) {
          this.currRichTextBox.Text = "";
          this.memRichTextBox.Text = "";
          this.richTextTarget.Text = "";
          return;
        }
        // The target uses FinalTextWithTags while both source boxes use the segment's
        // TextWithTags.
        if (this.td.targetSegment != null) {
          setTextToOutsmartRtb(this.richTextTarget, this.td.targetSegment.FinalTextWithTags());
        }
        else {
          this.richTextTarget.Text = "";
        }

        setTextToOutsmartRtb(this.currRichTextBox, this.td.currSegment.Segment.TextWithTags());
        setTextToOutsmartRtb(this.memRichTextBox, this.td.memSegment.Segment.TextWithTags());

        var styles = MQLayoutSettings.Instance.CompareBoxLayoutSettingsSchemeAware;

        // Words and currColors are read by the same index, so currColors needs at least as many
        // entries as Words. Each word's plain-text range is mapped to formatted positions before
        // selection, and codes without a case here, such as 0, keep the placeholder styling.
        AnalyzedSegment.Word[] words1 = this.td.currSegment.Words;
        for (int i = 0; i < words1.Length; i++) {
          IntRange r = this.td.currSegment.Segment.FinalPlainTextRange2FormattedRange(words1[i].Start, words1[i].Length);
          this.currRichTextBox.Select(r.Start, r.Length);
          switch (this.td.currColors[i]) {
            case 3: // unchanged
              this.currRichTextBox.SelectionColor = EditboxOptions.Instance.TextColorArgb;
              break;

            case 2: // changed
              this.currRichTextBox.SelectionColor = styles.TraditionalViewChanges.ForegroundColor;
              this.currRichTextBox.SelectionBackColor = styles.TraditionalViewChanges.BackgroundColor;
              setSelectionStyle(this.currRichTextBox, styles.TraditionalViewChanges);
              break;

            case 1: // added
              this.currRichTextBox.SelectionColor = styles.TraditionalViewInsertion.ForegroundColor;
              this.currRichTextBox.SelectionBackColor = styles.TraditionalViewInsertion.BackgroundColor;
              setSelectionStyle(this.currRichTextBox, styles.TraditionalViewInsertion);
              break;

            case 4: // different case
              this.currRichTextBox.SelectionColor = styles.TraditionalViewDifferentCase.ForegroundColor;
              this.currRichTextBox.SelectionBackColor = styles.TraditionalViewDifferentCase.BackgroundColor;
              setSelectionStyle(this.currRichTextBox, styles.TraditionalViewDifferentCase);
              break;
          }
        }

        // Sub- and superscript characters get a font two thirds of the base size and are shifted
        // by half the base size, truncated to a whole number. For a size 12 font, that is an
        // 8-point font shifted by 6.
        int currSizeDiff = (int)(this.srcFontSize * 0.5);
        Font currFnt = null;

        // Format currSegment:
        for (int i = 0; i != this.td.currSegment.Segment.Text.Length; ++i) {
          FormattedChar ch = this.td.currSegment.Segment.Text[i];
          if (ch.IsFmtSub || ch.IsFmtSuper) {
            if (currFnt == null) {
              currFnt = new Font(new FontFamily(this.srcFontFamily), this.srcFontSize / 1.5f, FontStyle.Regular);
            }

            this.currRichTextBox.Select(i, 1);
            this.currRichTextBox.SelectionCharOffset = ch.IsFmtSub ? -currSizeDiff : currSizeDiff;
            this.currRichTextBox.SelectionFont = currFnt;
          }
        }

        // Format memSegment:
        for (int i = 0; i != this.td.memSegment.Segment.Text.Length; ++i) {
          FormattedChar ch = this.td.memSegment.Segment.Text[i];
          if (ch.IsFmtSub || ch.IsFmtSuper) {
            if (currFnt == null) {
              currFnt = new Font(new FontFamily(this.srcFontFamily), this.srcFontSize / 1.5f, FontStyle.Regular);
            }

            this.memRichTextBox.Select(i, 1);
            this.memRichTextBox.SelectionCharOffset = ch.IsFmtSub ? -currSizeDiff : currSizeDiff;
            this.memRichTextBox.SelectionFont = currFnt;
          }
        }

        // Format targetSegment:
        int trgSizeDiff = (int)(this.trgFontSize * 0.5);
        Font trgFnt = null;

        if (this.td.targetSegment != null) {
          for (int i = 0; i != this.td.targetSegment.FinalText.Length; ++i) {
            FormattedChar ch = this.td.targetSegment.FinalText[i];
            if (ch.IsFmtSub || ch.IsFmtSuper) {
              if (trgFnt == null) {
                trgFnt = new Font(new FontFamily(this.trgFontFamily), this.trgFontSize / 1.5f, FontStyle.Regular);
              }

              this.richTextTarget.Select(i, 1);
              this.richTextTarget.SelectionCharOffset = ch.IsFmtSub ? -trgSizeDiff : trgSizeDiff;
              this.richTextTarget.SelectionFont = trgFnt;
            }
          }
        }

        // Memory words are coloured after the sub- and superscript pass, so setSelectionStyle here
        // builds on the smaller font for those characters. Code 0 marks removed words and uses the
        // insertion style, and code 1 has no case here.
        AnalyzedSegment.Word[] words = this.td.memSegment.Words;
        for (int i = 0; i < words.Length; i++) {
          IntRange r = this.td.memSegment.Segment.FinalPlainTextRange2FormattedRange(words[i].Start, words[i].Length);
          this.memRichTextBox.Select(r.Start, r.Length);

          switch (this.td.memColors[i]) {
            case 3: // unchanged
              this.memRichTextBox.SelectionColor = EditboxOptions.Instance.TextColorArgb;
              break;

            case 2: // changed
              this.memRichTextBox.SelectionColor = styles.TraditionalViewChanges.ForegroundColor;
              this.memRichTextBox.SelectionBackColor = styles.TraditionalViewChanges.BackgroundColor;
              setSelectionStyle(this.memRichTextBox, styles.TraditionalViewChanges);
              break;

            case 0: // removed
              this.memRichTextBox.SelectionColor = styles.TraditionalViewInsertion.ForegroundColor;
              this.memRichTextBox.SelectionBackColor = styles.TraditionalViewInsertion.BackgroundColor;
              setSelectionStyle(this.memRichTextBox, styles.TraditionalViewInsertion);
              break;

            case 4: // different case
              this.memRichTextBox.SelectionColor = styles.TraditionalViewDifferentCase.ForegroundColor;
              this.memRichTextBox.SelectionBackColor = styles.TraditionalViewDifferentCase.BackgroundColor;
              setSelectionStyle(this.memRichTextBox, styles.TraditionalViewDifferentCase);
              break;
          }
        }
      }));
    }

    private void UpdateFontSizes() {
      // A change in appearance reloads the font settings and repaints the boxes from the last
      // shown hit, or from the last stored td.
      InvokeHelper.SyncInvoke(this, new Action(() => {
        // Fonts are reloaded before the replay, so the replayed update cleans the boxes with
        // freshly built fonts.
        this.getFontParameters();
        if (this.lastUpdate != null) {
          this.lastUpdate();
          return;
        }
        this.cleanRichTextBoxes();
        this.printColoredText();
      }));
    }

    #region ILookupPaneControl Members
    public override void SetVerticalOrientation() {
      // Returning to the column layout detaches the metadata control; the panels are arranged
      // again on the next resize.
      this.statusControlOrientation = Orientation.Vertical;
      if (this.panel1.Controls.Contains(this.hitMeta)) {
        this.panel1.Controls.Remove(this.hitMeta);
      }
      this.hitMeta = null;
    }

    public override void SetHorizontalOrientation(HitMetaControl hitMeta) {
      // Uses the same cell size as the grid branch of TextCompareCtrl_Resize and puts the metadata
      // control in the bottom-right cell. Any earlier one is removed first, so panel1 holds only
      // one, and the three panels move only on the next resize.
      int h = (this.ClientSize.Height - 2) / 2;
      int w = (this.ClientSize.Width - 2) / 2;
      this.statusControlOrientation = Orientation.Horizontal;
      if (this.panel1.Controls.Contains(this.hitMeta)) {
        this.panel1.Controls.Remove(this.hitMeta);
      }
      this.hitMeta = hitMeta;
      this.hitMeta.Location = new Point(w + 2, h + 2);
      this.hitMeta.Size = new Size(w, h);
      this.panel1.Controls.Add(this.hitMeta);
    }

    public override void UpdateHit(Segment currentSource, ITextPairProvider hit) {
      // With no hit, the current source is shown alone, or all three boxes are emptied when there
      // is no source either.
      if (hit == null) {
        if (currentSource != null) {
          this.SimpleUpdate(((SegmentFinalView)currentSource).TextWithTags() ?? string.Empty, string.Empty, string.Empty);
        }
        else {
          this.SimpleUpdate(string.Empty, string.Empty, string.Empty);
        }
      }
      else if(hit is LSCHit) {
        this.UpdateLSC(currentSource, (LSCHit)hit);
      }
      else if (hit is FragmentAssemblerHit) {
        this.UpdateFragAss(currentSource, (FragmentAssemblerHit)hit);
      }
      else if (hit is PatchedHit)
      {
        this.UpdatePatchedMatch(currentSource, (PatchedHit)hit);
      }
      else if (hit is RentaZo.TranslationMemory.Common.TMHitClient) {
        this.UpdateDisplay(((RentaZo.TranslationMemory.Common.TMHitClient) hit).TextCompareData);
      }
      else if (hit is IFuzzyHit) {
        this.UpdateDisplay(((IFuzzyHit)hit).TextCompareData);
      }
      else {
        // Any other provider is shown as plain texts: the current source and the provider's two
        // texts, each cast to SegmentFinalView.
        this.SimpleUpdate(((SegmentFinalView)currentSource).TextWithTags(), ((SegmentFinalView)hit.GetText1).TextWithTags(), ((SegmentFinalView)hit.GetText2).TextWithTags());
      }
    }
    #endregion
  }
}
