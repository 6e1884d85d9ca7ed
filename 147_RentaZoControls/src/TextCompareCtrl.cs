/*
 * Shows a current segment, a memory segment and a target translation in three read-only rich text
 * boxes, and colours the differences or matched ranges between them. It also holds the Row and
 * GridRow base classes used for grid rows. InitLangPair chooses fonts and reading direction from
 * the language pair. Each update method then calls cleanRichTextBoxes, which leaves a formatted
 * "$" placeholder in every box, and setTextToOutsmartRtb swaps that placeholder for the real text
 * before ranges are selected and coloured. A static font-size event redraws from the last
 * TextCompareData, and Resize lays the boxes out either as three stacked rows or as a two-by-two
 * grid that includes hitMeta.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.TranslationEnvironment.Common;
using LSCHit = RentaZo.CoreStructures.LSCHit;
using TextCompareData = RentaZo.CoreStructures.TextCompareData;

namespace RentaZo.Controls
{
	/// <summary>
	/// Summary description for TextCompareCtrl.
	/// </summary>
	[RentaZoLocalized]
	public class TextCompareCtrl : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private const int numColors = 5;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.RichTextBox memRichTextBox;
		private System.Windows.Forms.RichTextBox currRichTextBox;
		private System.Windows.Forms.RichTextBox richTextTarget;
		/// <summary>
		/// Non-null only in horizontal orientation: SetHorizontalOrientation sets it, and
		/// SetVerticalOrientation removes it from the panel and clears it.
		/// </summary>
		private HitMetaControl hitMeta = null;

		/// <summary>
		/// Last value given to UpdateDisplay, kept so UpdateFontSizes can repaint it; it stays
		/// stored even when null.
		/// </summary>
		private TextCompareData td;
		/// <summary>
		/// Null until InitLangPair runs; while it is null, every language property below returns
		/// false, so the general font and left-to-right layout are used.
		/// </summary>
		private LanguagePair lp;

		/// <summary>
		/// Set by getFontParameters and read by cleanRichTextBoxes, which every update method calls
		/// first, so they hold whatever the last getFontParameters call chose.
		/// </summary>
		string srcFontFamily;
		string trgFontFamily;
		float srcFontSize;
		float trgFontSize;

		/// <summary>
		/// Selects the branch taken by TextCompareCtrl_Resize; it starts vertical, with no hitMeta.
		/// </summary>
		private Orientation statusControlOrientation = Orientation.Vertical;

		public TextCompareCtrl()
		{
			InitializeComponent();
			// In the designer, returns before the mouse handlers are attached.
			if (DesignHelper.IsDesigning())
				return;
			// The control and all three boxes share one handler, so MouseOverControl fires
			// wherever the pointer moves over this control.
			this.MouseMove += onMouseMove;
			this.currRichTextBox.MouseMove += onMouseMove;
			this.memRichTextBox.MouseMove += onMouseMove;
			this.richTextTarget.MouseMove += onMouseMove;
		}

		/// <summary>
		/// Family and size are chosen separately for each side. The family is replaced for a
		/// Chinese code (prefix "zho"), "jpn" or "kor", while the size changes whenever
		/// LanguageData.IsCCJK is true. A language that IsCCJK accepts but that matches none of the
		/// three codes therefore keeps the general family and gets the CCJK size.
		/// </summary>
		private void getFontParameters()
		{
			UserApplicationData uad = UserApplicationData.Instance;
			srcFontFamily = uad.TextFontFamily;
			srcFontSize = uad.CompareFontSize;

			if (isSourceChinese)
			{
				srcFontFamily = uad.TextFontFamilyChinese;
			}
			else if (isSourceJapanese)
			{
				srcFontFamily = uad.TextFontFamilyJapanese;
			}
			else if (isSourceKorean)
			{
				srcFontFamily = uad.TextFontFamilyKorean;
			}

			if (isSourceCCJK)
				srcFontSize = uad.CcjkCompareFontSize;

			trgFontFamily = uad.TextFontFamily;
			trgFontSize = uad.CompareFontSize;

			if (isTargetChinese)
			{
				trgFontFamily = uad.TextFontFamilyChinese;
			}
			else if (isTargetJapanese)
			{
				trgFontFamily = uad.TextFontFamilyJapanese;
			}
			else if (isTargetKorean)
			{
				trgFontFamily = uad.TextFontFamilyKorean;
			}

			if (isTargetCCJK)
				trgFontSize = uad.CcjkCompareFontSize;
		}

		public void InitLangPair(LanguagePair lp)
		{
			this.lp = lp;
			getFontParameters();

			// The current and memory boxes both use the source font because both show
			// source-language text; only the target box uses the target font.
			currRichTextBox.Font = new Font(srcFontFamily, srcFontSize);
			memRichTextBox.Font = new Font(srcFontFamily, srcFontSize);
			richTextTarget.Font = new Font(trgFontFamily, trgFontSize);

			// The handler is removed before it is added, so repeated calls subscribe it once.
			RichTextAdapter.TranslationResultsFontSizeChangedEvent -= UpdateFontSizes;
			RichTextAdapter.TranslationResultsFontSizeChangedEvent += UpdateFontSizes;

			// Reading direction is set per side, so a right-to-left source with a left-to-right
			// target flips only the first two boxes.
			currRichTextBox.RightToLeft = this.isSourceRTL ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No;
			memRichTextBox.RightToLeft = this.isSourceRTL ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No;
			richTextTarget.RightToLeft = this.isTargetRTL ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No;
		}


		public void SimpleUpdate(string curr, string mem, string target)
		{
			// Cleaning must come first, because setTextToOutsmartRtb inserts text only where the
			// "$" placeholder written here stands.
			cleanRichTextBoxes();

			setTextToOutsmartRtb(this.memRichTextBox, mem);
			setTextToOutsmartRtb(this.currRichTextBox, curr);
			setTextToOutsmartRtb(this.richTextTarget, target);
		}

		/// <summary>
		/// Only the current box gets text here; the memory and target boxes are filled with empty
		/// strings, which replace their placeholders.
		/// </summary>
		public void UpdateLSC(Segment ls, LSCHit lscHit)
		{
			cleanRichTextBoxes();
			printLSCHilites(ls, lscHit);
		}

		public void UpdateFragAss(Segment ls, FragmentAssemblerHit fh)
		{
			cleanRichTextBoxes();
			printFragHilites(ls, fh);
		}

		public void UpdateDisplay(TextCompareData td)
		{
			this.td = td;
			// The boxes are reset even when td is null, so null leaves each box holding only the
			// "$" placeholder.
			cleanRichTextBoxes();
			if (td == null)
				return;

			printColoredText();
		}

		#region My Events

		public event MouseOverControlEventHandler MouseOverControl;

		/// <summary>
		/// Passes this rather than sender, so subscribers always receive the whole control, even
		/// when the event comes from one of the boxes.
		/// </summary>
		private void onMouseMove(object sender, MouseEventArgs e)
		{
			if (MouseOverControl != null)
			{
				MouseOverControl(this);
			}
		}
		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The event is static, so without this removal it would keep a reference to the
				// disposed control and keep calling UpdateFontSizes on it.
				RichTextAdapter.TranslationResultsFontSizeChangedEvent -= UpdateFontSizes;
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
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
			this.panel1.Controls.Add(this.richTextTarget);
			this.panel1.Controls.Add(this.memRichTextBox);
			this.panel1.Controls.Add(this.currRichTextBox);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(192, 182);
			this.panel1.TabIndex = 0;
			// 
			// richTextTarget
			// 
			this.richTextTarget.BackColor = System.Drawing.SystemColors.Window;
			this.richTextTarget.DetectUrls = false;
			this.richTextTarget.Location = new System.Drawing.Point(0, 64);
			this.richTextTarget.Name = "richTextTarget";
			this.richTextTarget.ReadOnly = true;
			this.richTextTarget.Size = new System.Drawing.Size(192, 32);
			this.richTextTarget.TabIndex = 2;
			this.richTextTarget.Text = "";
			// 
			// memRichTextBox
			// 
			this.memRichTextBox.AutoSize = true;
			this.memRichTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.memRichTextBox.DetectUrls = false;
			this.memRichTextBox.Location = new System.Drawing.Point(0, 32);
			this.memRichTextBox.Name = "memRichTextBox";
			this.memRichTextBox.ReadOnly = true;
			this.memRichTextBox.Size = new System.Drawing.Size(192, 32);
			this.memRichTextBox.TabIndex = 1;
			this.memRichTextBox.Text = "";
			// 
			// currRichTextBox
			// 
			this.currRichTextBox.AutoSize = true;
			this.currRichTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.currRichTextBox.DetectUrls = false;
			this.currRichTextBox.Location = new System.Drawing.Point(0, 0);
			this.currRichTextBox.Name = "currRichTextBox";
			this.currRichTextBox.ReadOnly = true;
			this.currRichTextBox.Size = new System.Drawing.Size(192, 32);
			this.currRichTextBox.TabIndex = 0;
			this.currRichTextBox.Text = "";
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
		/// Each language test below returns false when lp or the relevant side is null, so callers
		/// never need their own null check.
		/// </summary>
		private bool isSourceCCJK
		{
			get
			{
				if (lp == null || lp.Source == null)
					return false;
				return RentaZo.Languages.LanguageData.IsCCJK(lp.Source.LangCode);
			}
		}

		/// <summary>
		/// Matches on the "zho" prefix, so any code that begins with it counts as Chinese; Japanese
		/// and Korean below need an exact code.
		/// </summary>
		private bool isSourceChinese
		{
			get { if (lp == null || lp.Source == null) return false; else return lp.Source.LangCode.StartsWith("zho"); }
		}

		private bool isSourceJapanese
		{
			get { if (lp == null || lp.Source == null) return false; else return lp.Source.LangCode == "jpn"; }
		}

		private bool isSourceKorean
		{
			get { if (lp == null || lp.Source == null) return false; else return lp.Source.LangCode == "kor"; }
		}

		private bool isTargetCCJK
		{
			get 
			{
				if (lp == null || lp.Target == null)
					return false;
				return RentaZo.Languages.LanguageData.IsCCJK(lp.Target.LangCode);
			}
		}

		private bool isTargetChinese
		{
			get { if (lp == null || lp.Target == null) return false; else return lp.Target.LangCode.StartsWith("zho"); }
		}

		private bool isTargetJapanese
		{
			get { if (lp == null || lp.Target == null) return false; else return lp.Target.LangCode == "jpn"; }
		}

		private bool isTargetKorean
		{
			get { if (lp == null || lp.Target == null) return false; else return lp.Target.LangCode == "kor"; }
		}

		private bool isSourceRTL
		{
			get
			{
				if (lp == null || lp.Source == null)
					return false;
				return (RentaZo.Languages.LanguageData.IsRTL(lp.Source.LangCode));
			}
		}

		private bool isTargetRTL
		{
			get
			{
				if (lp == null || lp.Target == null)
					return false;
				return (RentaZo.Languages.LanguageData.IsRTL(lp.Target.LangCode));
			}
		}

		/// <summary>
		/// The boxes cover the control's surface, so the control's context menu is copied to each
		/// of them to make a right-click over the text show it.
		/// </summary>
		protected override void OnContextMenuStripChanged(EventArgs e)
		{
			base.OnContextMenuStripChanged(e);
			this.currRichTextBox.ContextMenuStrip = this.ContextMenuStrip;
			this.memRichTextBox.ContextMenuStrip = this.ContextMenuStrip;
			this.richTextTarget.ContextMenuStrip = this.ContextMenuStrip;
		}

		/// <summary>
		/// Vertical: with ClientSize.Height 98, (98 - 4) / 3 = 31, so the boxes sit at y 0, 33 and
		/// 66, each 31 high with a 2-pixel gap. Horizontal: with a 98 by 200 client, the cells are
		/// 48 high and 99 wide, so current is at (0,0), memory at (0,50), target at (101,0) and
		/// hitMeta at (101,50).
		/// </summary>
		public void TextCompareCtrl_Resize(object sender, EventArgs e)
		{
			if (statusControlOrientation == Orientation.Vertical)
			{
				int height = (this.ClientSize.Height - 4) / 3;

				int width = this.ClientSize.Width;

				// Layout is suspended while the boxes move, so all changes apply together when it
				// resumes.
				panel1.SuspendLayout();
				this.SuspendLayout();

				currRichTextBox.Location = new Point(0, 0);
				memRichTextBox.Location = new Point(0, height + 2);
				richTextTarget.Location = new Point(0, 2 * height + 4);

				currRichTextBox.Height = height;
				memRichTextBox.Height = height;
				richTextTarget.Height = height;

				currRichTextBox.Width = width;
				memRichTextBox.Width = width;
				richTextTarget.Width = width;

				panel1.ResumeLayout(false);
				this.ResumeLayout(false);
			}
			else
			{
				int height = (this.ClientSize.Height - 2) / 2;
				int width = (this.ClientSize.Width - 2) / 2;

				panel1.SuspendLayout();
				this.SuspendLayout();

				currRichTextBox.Location = new Point(0, 0);
				memRichTextBox.Location = new Point(0, height + 2);
				richTextTarget.Location = new Point(width + 2, 0);
				if (hitMeta != null)
					hitMeta.Location = new Point(width + 2, height + 2);

				currRichTextBox.Height = height;
				memRichTextBox.Height = height;
				richTextTarget.Height = height;

				currRichTextBox.Width = width;
				memRichTextBox.Width = width;
				richTextTarget.Width = width;

				hitMeta.Size = new Size(width, height);
				hitMeta.Invalidate();

				panel1.ResumeLayout(false);
				this.ResumeLayout(false);
			}
		}

		private static void setTextToOutsmartRtb(RichTextBox rtb, string text)
		{
			string currentRtf = rtb.Rtf;

			// Capacity assumes about seven RTF characters for each input character.
			StringBuilder sb = new StringBuilder(text.Length * 7);
			for (int i = 0; i != text.Length; ++i)
			{
				char ch = text[i];
				int chCode = (int)ch;
				sb.Append(@"\u");
				sb.Append(chCode.ToString());
				sb.Append("?");
			}
			currentRtf = currentRtf.Replace("$", sb.ToString());
			rtb.Rtf = currentRtf;
		}
		
		/// <summary>
		/// Resets each box that is not disposed to a single "$", selects it, and gives it the
		/// normal text colour, the box background and a regular source or target font. The
		/// placeholder then carries this formatting when setTextToOutsmartRtb replaces it.
		/// </summary>
		private void cleanRichTextBoxes()
		{
			ExtendedAppearanceOptions40 ao = UserApplicationData.Instance.ExtendedAppearanceOptions40;
			UserApplicationData uad = UserApplicationData.Instance;
			
			FontFamily srcFamily = new FontFamily(srcFontFamily);
			FontFamily trgFamily = new FontFamily(trgFontFamily);
			Font srcFont = new Font(srcFamily, srcFontSize, FontStyle.Regular);
			Font trgFont = new Font(trgFamily, trgFontSize, FontStyle.Regular);

			if (!currRichTextBox.IsDisposed)
			{
				currRichTextBox.Text = "$";
				currRichTextBox.Select(0, currRichTextBox.Text.Length);
				currRichTextBox.SelectionColor = UserApplicationData.Instance.NormalColor;
				currRichTextBox.SelectionBackColor = currRichTextBox.BackColor;
				currRichTextBox.SelectionFont = srcFont;
			}

			if (!memRichTextBox.IsDisposed)
			{
				memRichTextBox.Text = "$";
				memRichTextBox.Select(0, memRichTextBox.Text.Length);
				memRichTextBox.SelectionColor = UserApplicationData.Instance.NormalColor;
				memRichTextBox.SelectionBackColor = memRichTextBox.BackColor;
				memRichTextBox.SelectionFont = srcFont;
			}

			if (!richTextTarget.IsDisposed)
			{
				richTextTarget.Text = "$";
				richTextTarget.Select(0, richTextTarget.Text.Length);
				richTextTarget.SelectionColor = UserApplicationData.Instance.NormalColor;
				richTextTarget.SelectionBackColor = richTextTarget.BackColor;
				richTextTarget.SelectionFont = trgFont;
			}

			// The fonts are created for this call only and released once all three boxes have been
			// formatted.
			srcFont.Dispose();
			trgFont.Dispose();
			srcFamily.Dispose();
			trgFamily.Dispose();
		}

		private void printLSCHilites(Segment ls, LSCHit lscHit)
		{
			setTextToOutsmartRtb(this.currRichTextBox, ls.TextWithTags);
			setTextToOutsmartRtb(this.memRichTextBox, "");
			setTextToOutsmartRtb(this.richTextTarget, "");

			ExtendedAppearanceOptions40 ao = UserApplicationData.Instance.ExtendedAppearanceOptions40;

			int startInTextWithTags;
			int lengthInTextWithTags;
			// The hit range refers to source text without tags, while the box shows TextWithTags,
			// so the range is shifted with AdjustRangeForTags before it is selected.
			ls.AdjustRangeForTags(lscHit.RangeInSource.Start.Value, lscHit.RangeInSource.Length, out startInTextWithTags, out lengthInTextWithTags);
			this.currRichTextBox.Select(startInTextWithTags, lengthInTextWithTags);
			this.currRichTextBox.SelectionBackColor = ao.TMHitColorLite;
		}

		/// <summary>
		/// The memory box repeats the source text so it can mark which source ranges each fragment
		/// covers, and the target box shows the assembled text. Source ranges are shifted for tags,
		/// but target ranges are used as given. Hits of a type other than AT, PTB or MT are
		/// selected but not coloured.
		/// </summary>
		private void printFragHilites(Segment ls, FragmentAssemblerHit fh)
		{
			setTextToOutsmartRtb(this.currRichTextBox, ls.TextWithTags);
			setTextToOutsmartRtb(this.memRichTextBox, ls.TextWithTags);
			setTextToOutsmartRtb(this.richTextTarget, fh.GetText2.Text.ToString());

			ExtendedAppearanceOptions40 ao = UserApplicationData.Instance.ExtendedAppearanceOptions40;

			int startInTextWithTags;
			int lengthInTextWithTags;

			foreach (UnitedHit hit in fh.FragmentInfos)
			{
				ls.AdjustRangeForTags(hit.StartPosInSourceSegment, hit.LengthInSourceSegment, out startInTextWithTags, out lengthInTextWithTags);
				this.memRichTextBox.Select(startInTextWithTags, lengthInTextWithTags);
				this.richTextTarget.Select(hit.StartPosInAssembledSegment, hit.LengthInAssembledSegment);
				if (hit.OriginalHitType == UnitedHit.HitType.AT)
				{
					this.memRichTextBox.SelectionBackColor = ao.AutoHitColorLite;
					this.richTextTarget.SelectionBackColor = ao.AutoHitColorLite;
				}
				else if (hit.OriginalHitType == UnitedHit.HitType.PTB)
				{
					this.memRichTextBox.SelectionBackColor = ao.TBHitColorLite;
					this.richTextTarget.SelectionBackColor = ao.TBHitColorLite;
				}
				else if (hit.OriginalHitType == UnitedHit.HitType.MT)
				{
					this.memRichTextBox.SelectionBackColor = ao.TMHitColorLite;
					this.richTextTarget.SelectionBackColor = ao.TMHitColorLite;
				}
			}
		}

		/// <summary>
		/// Maps one markup setting to a single FontStyle and builds a font from the current
		/// selection font with that style, so Bold replaces any italic rather than adding to it.
		/// None leaves the font unchanged, and an unlisted value gives a regular font.
		/// </summary>
		private void setSelectionStyle(RichTextBox rtb, ExtendedAppearanceOptions40.MarkupStyles40 ms)
		{
			if (ms == ExtendedAppearanceOptions40.MarkupStyles40.None)
				return;
			FontStyle fs = FontStyle.Regular;
			switch (ms)
			{
				case ExtendedAppearanceOptions40.MarkupStyles40.Bold:
					fs = FontStyle.Bold;
					break;
				case ExtendedAppearanceOptions40.MarkupStyles40.Italic:
					fs = FontStyle.Italic;
					break;
				case ExtendedAppearanceOptions40.MarkupStyles40.Underline:
					fs = FontStyle.Underline;
					break;
				case ExtendedAppearanceOptions40.MarkupStyles40.Strikeout:
					fs = FontStyle.Strikeout;
					break;
			}
			Font ft = new Font(rtb.SelectionFont, fs);
			rtb.SelectionFont = ft;
		}

		private void printColoredText()
		{
			// Stops if any box is disposed; otherwise missing td data clears all three boxes,
			// including the "$" placeholders.
			if (currRichTextBox.IsDisposed || memRichTextBox.IsDisposed || richTextTarget.IsDisposed)
				return;
			if (td == null || td.currSegment == null || td.memSegment == null)
			{
				currRichTextBox.Text = "";
				memRichTextBox.Text = "";
				this.richTextTarget.Text = "";
				return;
			}

			try
			{
				if (td.targetSegment != null)
				{
					// The target segment is passed through BuildWords and its FormattedText is
					// shown; no word colouring is applied to the target.
					setTextToOutsmartRtb(this.richTextTarget, RentaZo.CoreStructures.AnalyzedSegment.BuildWords(td.targetSegment).FormattedText);
				}
				else
					this.richTextTarget.Text = "";

				setTextToOutsmartRtb(this.currRichTextBox, td.currSegment.FormattedText);
				setTextToOutsmartRtb(this.memRichTextBox, td.memSegment.FormattedText);

				ExtendedAppearanceOptions40 ao = UserApplicationData.Instance.ExtendedAppearanceOptions40;
			
				int i;
				// Word ranges are 0-based positions in the text without tags; aa shifts them by the
				// number of tags at or before the word, so they match the text with tags that is
				// shown. For example, Start=4 with two tags before it selects from index 6.
				for (i = 0; i < td.currSegment.Words.Length; ++i)
				{
					List<int> listt = new List<int>();
					foreach (RentaZo.CoreStructures.AnalyzedSegment.Tag t in td.currSegment.Tags)
					{
						listt.Add(t.Pos);
					}

					int aa = listt.Count(p => p <= td.currSegment.Words[i].Start);
					currRichTextBox.Select(td.currSegment.Words[i].Start + aa, td.currSegment.Words[i].Length);

					// currColors is indexed in step with Words, so entry i holds the word type for
					// word i. A value that matches none of these cases keeps the formatting left
					// by cleanRichTextBoxes.
					switch(td.currColors[i])
					{
						case (int)TextCompareData.WordTypes.EQUAL:
							currRichTextBox.SelectionColor = UserApplicationData.Instance.NormalColor;
							break;
						case (int)TextCompareData.WordTypes.CHANGE:
							currRichTextBox.SelectionColor = ao.ChangeColor;
							currRichTextBox.SelectionBackColor = ao.ChangeColorLite;
							setSelectionStyle(currRichTextBox, ao.ChangeStyle);
							break;
						case (int)TextCompareData.WordTypes.INSERTION:
							currRichTextBox.SelectionColor = ao.InsertionColor;
							currRichTextBox.SelectionBackColor = ao.InsertionColorLite;
							setSelectionStyle(currRichTextBox, ao.InsertionStyle);
							break;
						case (int)TextCompareData.WordTypes.CASE:
							currRichTextBox.SelectionColor = ao.CaseDiffColor;
							currRichTextBox.SelectionBackColor = ao.CaseDiffColorLite;
							setSelectionStyle(currRichTextBox, ao.CaseDiffStyle);
							break;
					}

					// Matches "not underlined" and does nothing, so underline values have no effect
					// on the display.
					switch (td.currUnderlines[i])
					{
						case false:
							break;
					}
				}
			
				int aa1;
				for(i=0; i<td.memSegment.Words.Length; ++i)
				{
					List<int> listt1 = new List<int>();
					foreach (RentaZo.CoreStructures.AnalyzedSegment.Tag t in td.memSegment.Tags)
					{
						listt1.Add(t.Pos);
					}

					// The memory words are shifted the same way, using the memory segment's own
					// tag positions.
					aa1 = listt1.Count(p => p <= td.memSegment.Words[i].Start);
					memRichTextBox.Select(td.memSegment.Words[i].Start + aa1, td.memSegment.Words[i].Length);
					
					switch(td.memColors[i])
					{
						case (int)TextCompareData.WordTypes.EQUAL:
							memRichTextBox.SelectionColor = UserApplicationData.Instance.NormalColor;
							break;
						case (int)TextCompareData.WordTypes.CHANGE:
							memRichTextBox.SelectionColor = ao.ChangeColor;
							memRichTextBox.SelectionBackColor = ao.ChangeColorLite;
							setSelectionStyle(memRichTextBox, ao.ChangeStyle);
							break;
						case (int)TextCompareData.WordTypes.DELETION:
							// Deleted words in the memory text use the insertion colours and
							// style, the same as inserted words in the current text.
							memRichTextBox.SelectionColor = ao.InsertionColor;
							memRichTextBox.SelectionBackColor = ao.InsertionColorLite;
							setSelectionStyle(memRichTextBox, ao.InsertionStyle);
							break;
						case (int)TextCompareData.WordTypes.CASE:
							memRichTextBox.SelectionColor = ao.CaseDiffColor;
							memRichTextBox.SelectionBackColor = ao.CaseDiffColorLite;
							setSelectionStyle(memRichTextBox, ao.CaseDiffStyle);
							break;
					}

					switch (td.memUnderlines[i])
					{
						case false:
							break;
					}
				}
			}
			catch (NullReferenceException err)
			{
				Console.WriteLine("Attribute not initialized in TextCompare class! " + err.StackTrace);
			}
		}

		/// <summary>
		/// Handles the static font-size event by reading the settings again, resetting the boxes
		/// and redrawing from td. Text shown by SimpleUpdate, UpdateLSC or UpdateFragAss is not
		/// kept, so it is replaced by the last UpdateDisplay data or by empty boxes.
		/// </summary>
		private void UpdateFontSizes()
		{
			getFontParameters();
			cleanRichTextBoxes();
			printColoredText();
		}

		/// <summary>
		/// Only removes hitMeta; the boxes keep their positions until the next Resize runs the
		/// vertical layout.
		/// </summary>
		public void SetVerticalOrientation()
		{
			statusControlOrientation = Orientation.Vertical;
 
			if (panel1.Controls.Contains(hitMeta))
				panel1.Controls.Remove(hitMeta);

			hitMeta = null;
		}

		/// <summary>
		/// Places the new hitMeta in the lower-right cell using the same formula as the horizontal
		/// Resize branch, after removing any earlier one from the panel. The three boxes are not
		/// moved until the next Resize.
		/// </summary>
		public void SetHorizontalOrientation(HitMetaControl hitMeta)
		{
			int height = (this.ClientSize.Height - 2) / 2;
			int width = (this.ClientSize.Width - 2) / 2;

			statusControlOrientation = Orientation.Horizontal;

			if (panel1.Controls.Contains(this.hitMeta))
				panel1.Controls.Remove(this.hitMeta);

			this.hitMeta = hitMeta;

			this.hitMeta.Location = new Point(width + 2, height + 2);
			this.hitMeta.Size = new Size(width, height);
			panel1.Controls.Add(this.hitMeta);
		}
	}

	#region Row classes

	/// <summary>
	/// This class can be inherited to construct a row for the Grid class.
	/// </summary>
	public class Row : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Static, so one value is shared by every row; it is -1 until something sets it.
		/// </summary>
		protected static int indexColumnMinWidth = -1;
		protected static int textBoxMinWidth = 20;
		protected bool blockLayout = false;
		public bool needsCheckPoint = false;

		/// <summary>
		/// This should return the minimum width the grid should display of a column that can abruptly carry messages representing a lot of possible states
		/// This static proterty should return the same no matter how this row is constructed, but
		/// it is an integral part of a row, so it is here.
		/// </summary>
		public static int IndexColumnMinWidth
		{
			get
			{
				return indexColumnMinWidth;
			}
			set
			{
				indexColumnMinWidth = value;
			}
		}

		/// <summary>
		/// This should return the minimum width of a text box in this row.  This static proterty should return the same no matter how this row is constructed, but
		/// it is an integral part of a row, so it is here.
		/// </summary>
		public static int TextBoxMinWidth
		{
			get
			{
				return textBoxMinWidth;
			}
			set
			{
				textBoxMinWidth = value;
			}
		}

		public Row() : base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The finalizer and Dispose both call SaveData, except for TMDirectEditRow; Dispose does
		/// so only when disposing. An override can therefore run on the finalizer thread.
		/// </summary>
		~Row()
		{
			if (!(this is TMDirectEditRow))
				SaveData();
		}

		private void InitializeComponent()
		{
			this.Name = "Row";
		}

		/// <summary>
		/// If anything in the grid cell is cached, it should go here.
		/// This gets called when the user clicks on a grid box (which is the inner
		/// panel of the Grid class)
		/// </summary>
		public virtual void UpdateActiveGUIRow()
		{

		}

		public virtual void UpdateLayout()
		{
		}

		/// <returns>true if something in the grad was changed</returns>
		public virtual bool SaveData()
		{
			// The base row saves nothing and reports no change.
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			// SaveData runs before base.Dispose, while the row's controls are still undisposed.
			if (disposing && !(this is TMDirectEditRow))
				SaveData();
			base.Dispose(disposing);
		}

		public virtual void FocusRow()
		{
			this.Focus();
		}
	}

	/// <summary>
	/// This is the template for a row that has up/down/cross/info controls on it
	/// that are hooked up to various aids to grids.  This presumes a grid containing records
	/// may require to be dynamically selected so that a record may be edited.
	/// </summary>
	public class GridRow : Row
	{
		/// <summary>
		/// Starts at -1 and is set by the owner. IsActive compares it with the grid's ActiveRow, so
		/// a row left at -1 counts as active only when ActiveRow is also -1.
		/// </summary>
		protected int sourceIndex;

		private System.ComponentModel.IContainer components = null;

		public GridRow() : base()
		{
			InitializeComponent();

			this.sourceIndex = -1;
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#region properties
		public int SourceIndex
		{
			get { return this.sourceIndex; }
			set { this.sourceIndex = value; }
		}
		#endregion

		public virtual void SetInactive()
		{
		}

		protected bool IsActive()
		{
			// A row that is not directly inside a Grid is never active.
			if (ParentGrid == null)
				return false;
			return ParentGrid.ActiveRow == this.SourceIndex;
		}
		
		protected virtual void SetActive()
		{		
			// Marks this row as active by writing its index to the parent grid.
			ParentGrid.ActiveRow = this.SourceIndex;
		}

		public virtual int GetPreferredHeight()
		{
			return this.PreferredSize.Height;
		}

		/// <summary>
		/// This should be defined if it ever could be populated.  If there is some reason
		/// that the grid may not have a parent Grid (A Grid that is a parent of this Row),
		/// then this grid may return null.
		/// </summary>
		protected Grid ParentGrid
		{
			get
			{
				// The "as" cast yields null when the direct parent is anything other than a Grid,
				// for example a panel inside one.
				return this.Parent as Grid;
			}
		}
	}

	#endregion
}
