/*
 * Lets a user edit an ordered list of regex tagging rules and see a live HTML preview of tags
 * inserted into sample text. The list box is bound through bsRules to the configuration's Rules
 * list, so Add, Change, Delete and reordering edit that list in place and then call updatePreview
 * and OnChanged. Editor fields feed updateButtonStates, which gates every rule-editing action.
 * Several handlers create a RegexFilterConfiguration on demand and rebind bsRules to it. The
 * initializing flag keeps some programmatic loads from being reported as changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using System.Text.RegularExpressions;

using Bridarix.Utils;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI; // the built ConverterConfiguratorControlBase (013)
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using RentaZo.CoreStructures;

using RentaZo.CommonControls.RegexAssistant;

namespace RentaZo.DocConverters.RegexTagger
{
	public partial class RegexTaggerConfigControl : ConverterConfiguratorControlBase
	{
		/// <summary>
		/// Lines are split and rejoined on this exact pair, so text with bare "\n" breaks is
		/// previewed as one line with no &lt;br /&gt;.
		/// </summary>
		private const string LineBreak = "\r\n";

		private RegexConverter converter;
		/// <summary>
		/// Last pattern from txtRegex that compiled, or null when the text does not parse; Add and
		/// Change stay disabled while it is null.
		/// </summary>
		private Regex selectedRegex = null;
		/// <summary>
		/// Sample given by AddSampleFiles; while non-null it is shown instead of the stored
		/// ExampleText, and edits to the box are neither saved nor reported as changes.
		/// </summary>
		private string exmpleText = null;
		/// <summary>
		/// Only the first element is used, shown in place of the primary sample while
		/// cbSeeAlreadyMatchedText is checked.
		/// </summary>
		private string[] secondaryExampleTexts = null;
		private bool initializing = false;
		/// <summary>
		/// Lets browserResult_DocumentCompleted re-render the preview only the first time it fires.
		/// </summary>
		private bool updated = false;

		public override void AddSampleFiles(string primarySample, string[] additionalSamples, bool configModificationAllowedIfNeeded)
		{
			if (!configModificationAllowedIfNeeded)
				return;

			if (primarySample == null)
				return;

			// exmpleText must be set before txtExample.Text, because the TextChanged handler this
			// raises reads it to decide not to store the text or raise OnChanged.
			this.initializing = true;

			this.exmpleText = primarySample;
			this.txtExample.Text = this.exmpleText;
			secondaryExampleTexts = additionalSamples;

			this.initializing = false;
		}

		public RegexTaggerConfigControl(RegexConverter converter)
		{
			InitializeComponent();
			ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			// In the designer there is no converter, so setup stops before it is used.
			if (Bridarix.Utils.DesignHelper.IsDesigning())
				return;

			this.converter = converter;
			if (this.converter.Configuration != null)
				this.loadOptionsFromConfiguration();
			this.exmpleText = null;
			this.initializing = false;
			this.txtRegex.LocationKey = this.txtTagName.LocationKey = "RegexSupportedField.RegexTagger";
			this.txtRegex.SetReplaceSibling(this.txtTagName);

			// Marks the loaded state as unchanged, so later edits compare against it.
			this.ResetChanged();
		}

		public override DocumentConverterConfigurationBase Configuration
		{
			get { return this.converter.Configuration; }
			set
			{
				// A value that is not a RegexFilterConfiguration becomes null; loading is then
				// skipped and the controls keep their previous values.
				this.converter.Configuration = value as RegexFilterConfiguration;
				if (this.converter.Configuration != null)
					this.loadOptionsFromConfiguration();
				this.ResetChanged();
			}
		}

		private void loadOptionsFromConfiguration()
		{
			this.initializing = true;

			// Binding is suspended while the data source is swapped to the new Rules list.
			this.bsRules.SuspendBinding();
			this.bsRules.DataSource = (this.converter.Configuration.Data as RegexFilterConfiguration).Rules;
			this.bsRules.ResumeBinding();
			// Called directly to refill the editor fields from the new current rule, or defaults
			// when the list is empty.
			this.lstRules_SelectedIndexChanged(null, null);

			this.cbHandlesTabsAndNewlines.Checked = (this.converter.Configuration.Data as RegexFilterConfiguration).HandlesTabsAndNewlines;
			this.cbSeeAlreadyMatchedText.Checked = (this.converter.Configuration.Data as RegexFilterConfiguration).SeeAlreadyMatchedText;
			// A sample passed to AddSampleFiles takes precedence over the example text saved in
			// the configuration.
			if (this.exmpleText == null)
				this.txtExample.Text = (this.converter.Configuration.Data as RegexFilterConfiguration).ExampleText;
			else
				this.txtExample.Text = this.exmpleText;
			this.updatePreview();

			this.updateButtonStates();
			this.initializing = false;
		}

		private void updateButtonStates()
		{
			// Adding needs a non-empty pattern, non-empty display text and a pattern that
			// compiled.
			this.btnAdd.Enabled =
				!string.IsNullOrEmpty(this.txtRegex.Text) &&
				!string.IsNullOrEmpty(this.txtTagName.Text) &&
				this.selectedRegex != null;
			this.btnChange.Enabled = this.btnAdd.Enabled && this.lstRules.SelectedItem != null;
			this.btnDelete.Enabled = this.lstRules.SelectedItem != null;

			// Up and Down need exactly one selected item that is not at that end; with 3 rules and
			// index 2 selected, Up is enabled and Down is not.
			this.linkRuleUp.Enabled = this.lstRules.SelectedIndices.Count == 1 && this.lstRules.SelectedIndices[0] != 0;
			this.linkRuleDown.Enabled = this.lstRules.SelectedIndices.Count == 1 &&
				this.lstRules.SelectedIndices[0] != this.lstRules.Items.Count - 1;
		}

		private TaggerRule getRule()
		{
			// Open maps to Start, Close to End, and anything else to Empty; the callers' buttons
			// are enabled only after the same text compiled into selectedRegex.
			TaggerRule rule = new TaggerRule(
				new Regex(this.txtRegex.Text),
				this.rbOpenTag.Checked ? InlineTagTypes.Start :
					(this.rbCloseTag.Checked ? InlineTagTypes.End : InlineTagTypes.Empty),
				this.cbRequired.Checked,
				this.txtTagName.Text);
			return rule;
		}

		private void updatePreview()
		{
			// Clearing the document and opening a new one gives Write an empty page instead of
			// appending to the old preview.
			this.browserResult.DocumentText = "";
			this.browserResult.Document.OpenNew(false);

			if (!String.IsNullOrEmpty(this.txtExample.Text))
			{
				List<TaggerRule> rulesToApply = new List<TaggerRule>();
				// In selected-rule mode with no selection the list stays empty, and getHtml shows
				// the plain escaped text.
				if (this.rbAllRules.Checked)
					rulesToApply.AddRange((this.converter.Configuration.Data as RegexFilterConfiguration).Rules);
				else if (this.lstRules.SelectedItems.Count > 0)
					rulesToApply.Add(this.lstRules.SelectedItem as TaggerRule);

				this.browserResult.Document.Write(this.getHtml(rulesToApply));
			}
			else
				this.browserResult.Document.Write(this.getEmptyHtml());
		}

		private string getHtml(List<TaggerRule> rules)
		{
			string html = string.Empty;
			string resultText = string.Empty;
			// With no rules the text is only escaped, so no tags appear.
			if (rules.Count == 0)
				resultText = this.escapeHtml(this.txtExample.Text);
			else
				resultText = this.insertTags(this.txtExample.Text, rules);

			// insertTags rejoins lines with CRLF, and this turns each of them into a visible line
			// break.
			html = "<html><body style='margin: 2px 3px 2px 4px; padding: 0; " +
				"font-size: 8.25pt; font-family: Tahoma, Verdana, sans-serif;'>" +
				resultText.Replace(LineBreak, "<br />") +
				"</body></html>";

			return html;
		}

		private string getEmptyHtml()
		{
			return "<html><body style='margin: 2px 3px 2px 4px; padding: 0; " +
				"font-size: 8.25pt; font-family: Tahoma, Verdana, sans-serif;'></body></html>";
		}

		private string insertTags(string text, List<TaggerRule> rules)
		{
			StringBuilder sb = new StringBuilder();
			RegexTagger regexTagger = new RegexTagger(rules.ToArray());
			bool extractFunctionality = this.cbSeeAlreadyMatchedText.Checked;
			// Blank lines are dropped, so "a\r\n\r\nb" previews as "a" and "b" with a single break
			// between them.
			string[] lines = text.Split(new string[] { LineBreak }, StringSplitOptions.RemoveEmptyEntries);
		 
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				
				// Each line is tagged as its own segment, so a match can never span a line break.
				SegmentBuilder segmentBuilder = new SegmentBuilder();
				segmentBuilder.AppendString(line, null);
				Segment result = regexTagger.InsertTags(segmentBuilder.ToSegment(), new List<RentaZo.CoreStructures.RowDecorations.SegmentRange>(), extractFunctionality);

				for (CharIndex ti = new CharIndex(0); ti < result.Text.Length; ti++)
				{
					FormattedChar ch = result.Text[ti];
					// Markers produce no text; only inline tags named mq:rxt-req or mq:rxt are
					// rendered, and every other marker is skipped.
					if (ch.IsMarker)
					{
						if(ch.IsInlineTag)
						{
							InlineTag tag = result.GetInlineTagAtPos(ti);
                     if (tag.Name == "mq:rxt-req" || tag.Name == "mq:rxt")
                     {
								sb.Append(this.getTagString(tag));
                     }
						}
					}
					else
					{
						// Plain characters are escaped one by one, since the result mixes escaped
						// text with tag markup.
						sb.Append(this.escapeHtml(ch.CharValue));
					}
				}
				// Breaks go only between lines, never after the last one.
				if (i != lines.Length - 1)
					sb.Append(LineBreak);
			}
			return sb.ToString();
		}

		private string getTagString(InlineTag inlineTag)
		{
			string tagString = string.Empty;
			string displTagText = inlineTag.GetAttr("displaytext").ValueString;
			// A Start tag with display text "b" shows as red <b>, End as </b>, Empty as <b/>; any
			// other type yields an empty string.
			switch (inlineTag.TagType)
			{
				case InlineTagTypes.Start:
					tagString = "<span style=\"color:#FF0000;\">&lt;" + this.escapeHtml(displTagText) + "&gt;</span>";
					break;
				case InlineTagTypes.End:
					tagString = "<span style=\"color:#FF0000;\">&lt;/" + this.escapeHtml(displTagText) + "&gt;</span>";
					break;
				case InlineTagTypes.Empty:
					tagString = "<span style=\"color:#FF0000;\">&lt;" + this.escapeHtml(displTagText) + "/&gt;</span>";
					break;
			}
			return tagString;
		}

		private void txtRegex_TextChanged(object sender, EventArgs e)
		{
			try
			{
				// Compiled on each edit; an invalid pattern throws ArgumentException, which turns
				// the box pink and clears selectedRegex.
				this.selectedRegex = new Regex(this.txtRegex.Text);
				this.txtRegex.BackColor = SystemColors.Window;
			}
			catch (ArgumentException)
			{
				this.selectedRegex = null;
				this.txtRegex.BackColor = Color.FromArgb(255, 182, 193);
			}
			this.updateButtonStates();
		}

		private void txtTagName_TextChanged(object sender, EventArgs e)
		{
			this.updateButtonStates();
		}

		private void txtExample_TextChanged(object sender, EventArgs e)
		{
			// Ensures a configuration and bound rule list exist before the example text is written
			// into it.
			if (this.converter.Configuration == null)
			{
				this.converter.Configuration = new RegexFilterConfiguration();
				this.bsRules.SuspendBinding();
				this.bsRules.DataSource = (this.converter.Configuration.Data as RegexFilterConfiguration).Rules;
				this.bsRules.ResumeBinding();
			}
			if (this.exmpleText == null)
				(this.converter.Configuration.Data as RegexFilterConfiguration).ExampleText = this.txtExample.Text;
         updatePreview();
			if (!this.initializing && this.exmpleText == null)
				this.OnChanged(sender, e);
		}

		private void lstRules_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Setting txtRegex.Text here also raises txtRegex_TextChanged, which recompiles
			// selectedRegex for the loaded rule.
			if (this.lstRules.SelectedItem != null)
			{
				TaggerRule rule = (this.lstRules.SelectedItem as TaggerRule);
				this.txtRegex.Text = rule.Expression.ToString();
				switch (rule.TagType)
				{
					case InlineTagTypes.Start:
						this.rbOpenTag.Checked = true;
						break;
					case InlineTagTypes.End:
						this.rbCloseTag.Checked = true;
						break;
					case InlineTagTypes.Empty:
						this.rbEmptyTag.Checked = true;
						break;
				}
				this.cbRequired.Checked = rule.Required;
				this.txtTagName.Text = rule.DisplayedText;
			}
			else
			{
				this.txtRegex.Text = string.Empty;
				this.rbEmptyTag.Checked = true;
				this.cbRequired.Checked = false;
				// Resets to the same default display text the designer sets.
				this.txtTagName.Text = @"$0";
			}
			
			// With all rules applied the preview does not depend on the selection, so it is
			// redrawn only in selected-rule mode.
			if(this.rbOnlySelectedRule.Checked)
				updatePreview();
			this.updateButtonStates();
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			if (this.converter.Configuration == null)
			{
				this.converter.Configuration = new RegexFilterConfiguration();
				this.bsRules.SuspendBinding();
				this.bsRules.DataSource = (this.converter.Configuration.Data as RegexFilterConfiguration).Rules;
				this.bsRules.ResumeBinding();
			}

			// Adding through bsRules appends to the configuration's Rules list; selecting the last
			// index then loads the new rule into the editor.
			this.bsRules.Add(this.getRule());
			this.lstRules.SelectedIndex = this.lstRules.Items.Count - 1;

			this.updateButtonStates();
			this.updatePreview();
			this.OnChanged(sender, e);
		}

		private void btnChange_Click(object sender, EventArgs e)
		{
			// The rule is replaced at the selected index, and the currency manager is refreshed so
			// the list box re-reads its items and shows the new text.
			this.bsRules[this.lstRules.SelectedIndex] = this.getRule();
			(this.lstRules.BindingContext[this.bsRules] as CurrencyManager).Refresh();

			this.updatePreview();
			this.OnChanged(sender, e);
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			// Removes the binding source's current item, which follows the list box selection; the
			// selection handler is then called to reload the editor.
			this.bsRules.RemoveCurrent();
			this.lstRules_SelectedIndexChanged(null, null);
			this.updatePreview();
			this.OnChanged(sender, e);
		}

		private void cbHandlesTabsAndNewlines_CheckedChanged(object sender, EventArgs e)
		{
			if (this.converter.Configuration == null)
			{
				this.converter.Configuration = new RegexFilterConfiguration();
				this.bsRules.SuspendBinding();
				this.bsRules.DataSource = (this.converter.Configuration.Data as RegexFilterConfiguration).Rules;
				this.bsRules.ResumeBinding();
			}
			(this.converter.Configuration.Data as RegexFilterConfiguration).HandlesTabsAndNewlines = this.cbHandlesTabsAndNewlines.Checked;
			if (!this.initializing)
				this.OnChanged(sender, e);
		}

		private void cbSeeAlreadyMatchedText_CheckedChanged(object sender, EventArgs e)
		{
			if (this.converter.Configuration == null)
			{
				this.converter.Configuration = new RegexFilterConfiguration();
				this.bsRules.SuspendBinding();
				this.bsRules.DataSource = (this.converter.Configuration.Data as RegexFilterConfiguration).Rules;
				this.bsRules.ResumeBinding();
			}
			(this.converter.Configuration.Data as RegexFilterConfiguration).SeeAlreadyMatchedText = this.cbSeeAlreadyMatchedText.Checked;

			// With extra samples, checking swaps in the first one and unchecking restores the
			// primary sample; setting the text also redraws the preview through
			// txtExample_TextChanged.
			if(secondaryExampleTexts != null && secondaryExampleTexts.Count() > 0)
			{
				if (this.cbSeeAlreadyMatchedText.Checked)
					txtExample.Text = secondaryExampleTexts[0];
				else
					txtExample.Text = exmpleText;
			}
			
				this.updatePreview();
			this.OnChanged(sender, e);
		}

		private void rbAllRules_CheckedChanged(object sender, EventArgs e)
		{
			this.updatePreview();
		}

		private void browserResult_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			// The flag is set before updatePreview, so this handler triggers only one more render.
			if (!this.updated)
			{
				this.updated = true;
				this.updatePreview();
			}
		}

		/// <summary>
		/// Escapes for element content: only &amp;, &lt; and &gt; are replaced, and quotes are left
		/// as they are.
		/// </summary>
		private string escapeHtml(string text)
		{
			// Replace & first; otherwise the & inside "&lt;" from a later step would become
			// "&amp;lt;".
			text = text.Replace("&", "&amp;");
			text = text.Replace("<", "&lt;");
			text = text.Replace(">", "&gt;");
			return text;
		}

		/// <summary>
		/// Per-character form used by insertTags, with the same three mappings as the string form.
		/// </summary>
		private string escapeHtml(char chr)
		{
			if (chr == '&')
				return "&amp;";
			else if (chr == '<')
				return "&lt;";
			else if (chr == '>')
				return "&gt;";
			else
				return chr.ToString();
		}

		private void txtExample_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Ctrl+A arrives as character 1; the whole text is selected and the key is marked
			// handled so the box does not process it further.
			if (e.KeyChar == 1)
			{
				(sender as TextBox).SelectAll();
				e.Handled = true;
			}
		}

		private void linkRuleUp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Moves by removing and re-inserting one place earlier; the link is enabled only when
			// index is at least 1, so index - 1 is never negative.
			int selectedIndex = this.lstRules.SelectedIndices[0];
			TaggerRule selectedRule = this.bsRules.Current as TaggerRule;
			bsRules.RemoveCurrent();
			bsRules.Insert(selectedIndex - 1, selectedRule);
			this.lstRules.SelectedIndex = selectedIndex - 1;
			this.OnChanged(sender, e);
		}

		private void linkRuleDown_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// With rules [A,B,C] and A selected, removal gives [B,C], and inserting at 1 gives
			// [B,A,C].
			int selectedIndex = this.lstRules.SelectedIndices[0];
			TaggerRule selectedRule = this.bsRules.Current as TaggerRule;
			bsRules.RemoveCurrent();
			bsRules.Insert(selectedIndex + 1, selectedRule);
			this.lstRules.SelectedIndex = selectedIndex + 1;
			this.OnChanged(sender, e);
		}

		private void lstRules_MouseDown(object sender, MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Empty space yields -1, which clears the selection and starts no drag; otherwise the
			// rule under the pointer is selected and dragged.
			int index = this.lstRules.IndexFromPoint(new Point(e.X, e.Y));
			(this.lstRules.BindingContext[this.bsRules] as CurrencyManager).Refresh();
			this.lstRules.SelectedIndex = index;
			if (index >= 0 && index < this.bsRules.Count)
				this.lstRules.DoDragDrop(this.lstRules.Items[index], DragDropEffects.Move);
		}

		private void lstRules_DragOver(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Move;
		}

		private void lstRules_DragDrop(object sender, DragEventArgs e)
		{
			// Drop coordinates are in screen space and are converted to list coordinates; a drop
			// below the items gives -1 and moves the rule to the end.
			int indexToMove = this.lstRules.IndexFromPoint(this.lstRules.PointToClient(new Point(e.X, e.Y)));
			if (indexToMove < 0 || indexToMove > this.bsRules.Count)
				indexToMove = this.lstRules.Items.Count - 1;
			object rule = e.Data.GetData(typeof(TaggerRule));
			// The rule is removed by reference and re-inserted; dropping A from [A,B,C] onto index
			// 2 gives [B,C,A].
			this.bsRules.Remove(rule);
			this.bsRules.Insert(indexToMove, rule);
			this.lstRules.SelectedIndex = indexToMove;
			this.OnChanged(sender, e);
		}

		private void txtTagName_RegexButtonClicked(object sender, EventArgs e)
		{
			ShowRegexAssistant();
		}

		private void txtRegex_RegexButtonClicked(object sender, EventArgs e)
		{
			ShowRegexAssistant();
		}

		private void ShowRegexAssistant()
		{
			// Both regex buttons open the same assistant with the current pattern and display
			// text.
			RegexAssistantDialogService.Instance.ShowWithOwner(this.txtRegex.Text, txtTagName.Text);
		}
	}
}
