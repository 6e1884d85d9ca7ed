/*
 * Runs a dialog where the user builds a list of XML import rules while viewing a sample XML file
 * in an embedded WPF viewer. Each rule holds a content XPath, context, length-restriction and
 * comment XPaths, a language and a comment category. The constructor binds the sample-file combo,
 * loads the first sample that exists and mirrors the rule list into a list box. Clicking a node in
 * the viewer puts its XPath in a text box, and the fill links copy that text into the rule fields.
 * Saving checks the content XPath against the sample files, then replaces, adds or skips a rule
 * and updates the viewer's colored highlights. Each sample is re-serialized before display,
 * keeping at most 250 element children per parent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Xml;
using System.Xml.XPath;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Controls.WPF;
using RentaZo.CoreStructures;
using RentaZo.Utils.Gui.CommonControls;
using static Bridarix.Utils.GUI.ControlLocalizerBase;

namespace RentaZo.DocConverters.MuLiXML
{
	using System.IO;
	using System.Linq;
	using System.Text;

	/// <summary>
	/// Form that allows creating import rules for MuLi XML importers.
	/// Caller specifies input XML and this form physically creates the list of rules.
	/// </summary>
	public class ImportRuleBuilderForm : Form
	{
		/// <summary>
		/// Import rules being worked with.
		/// </summary>
		internal List<ImportRule> ImportRules
		{
			// Returns the same list object the constructor received, so the caller reads the
			// dialog's edits from it.
			get
			{
				return this.importRules;
			}
		}

		/// <summary>
		/// List of import rules being created.
		/// </summary>
		private List<ImportRule> importRules;

		/// <summary>
		/// List that specifies each index what color the given color is represent.
		/// </summary>
		private List<string> highlightColorIDs;

		/// <summary>
		/// is the selected rule an edited one ? (false - if the user selected clone rule)
		/// </summary>
		private bool editing;

		/// <summary>
		/// Contains the xml document that is viewing.
		/// </summary>
		private XmlViewerControl xmlViewerControl;

		/// <summary>
		/// List of sample file full paths.
		/// </summary>
		private List<string> sampleFilePaths;

 /// <summary>
 /// Defined number of element nodes which are copied to the preview
 /// </summary>
		private const int previewXmlNodeChildrenLimit = 250;

		/// <summary>
		/// Disposed in Dispose only when it is not null.
		/// </summary>
		private IContainer components = null;
		private System.Windows.Forms.Label lbImportRuleSet;
		private System.Windows.Forms.Label lblXpathForSelected;
		private System.Windows.Forms.Label lbContentRule;
		private System.Windows.Forms.TextBox tbSelectedRowXPath;
		private System.Windows.Forms.Label lbXmlFile;
		private System.Windows.Forms.TextBox tbContentXPath;
		private System.Windows.Forms.Label lbContentXpath;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkContentFill;
		private System.Windows.Forms.Button btnSaveRule;
		private System.Windows.Forms.ComboBox cmbRentazoLanguages;
		private System.Windows.Forms.ListBox lstRuleSet;
		private System.Windows.Forms.Label lbRentazoLanguage;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkContextFill;
		private System.Windows.Forms.TextBox tbContextXPath;
		private System.Windows.Forms.Label lbContextXPath;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkLengthFill;
		private System.Windows.Forms.TextBox tbLengthRestXPath;
		private System.Windows.Forms.Label lbLengthRest;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkCommentFill;
		private System.Windows.Forms.TextBox tbCommentXPath;
		private System.Windows.Forms.Label lbCommentXPath;
		private System.Windows.Forms.Label lbCommentType;
		private System.Windows.Forms.ComboBox cmbCommentType;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkDeleteRule;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkEditRule;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkCloneRule;
		private System.Windows.Forms.Integration.ElementHost xmlViewerHost;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Label lblImportedText;
		private System.Windows.Forms.Label lblContextID;
		private System.Windows.Forms.Label lblComment;
		private System.Windows.Forms.Label lblLength;
		private System.Windows.Forms.Button btnUpdatePreview;
		private System.Windows.Forms.ComboBox cmbSampleFiles;

		internal ImportRuleBuilderForm(List<ImportRule> importRules, string[] sampleFilePaths)
		{
			// The controls must exist before they are localized, and before the viewer and combos
			// below are set up.
			InitializeComponent();
			ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			// Only the reference is stored, so every add, replace and delete made in this dialog
			// changes the caller's list directly, whatever button closes the dialog.
			this.importRules = importRules;
			// Copied into a new list, which IsContentXPathValid walks when checking a content
			// XPath.
			this.sampleFilePaths = new List<string>(sampleFilePaths);
			this.initializeXmlViewControl();
			this.initializeComboAndListBoxes();
			// With no sample files, the viewer stays without a document and addHighlight and
			// removeHighlight return early.
			if (sampleFilePaths.Any())
			{
				// Binding the data source raises SelectedIndexChanged, and iniPhase is still true
				// here, so cmbSampleFiles_SelectedIndexChanged ignores it.
				this.cmbSampleFiles.DataSource = sampleFilePaths;
				// From here on a change of the sample combo loads that file.
				iniPhase = false;
				// Paths that do not exist are skipped, and only the first existing file is loaded
				// and selected. For example, with paths a.xml (missing) and b.xml (present), b.xml
				// is shown.
				foreach (string sampleFilePath in sampleFilePaths)
				{
					if (File.Exists(sampleFilePath)) {
						this.loadXmlFile(sampleFilePath);
						this.cmbSampleFiles.SelectedItem = sampleFilePath;
						break;
					}
				}
			}
			// Fills the list box once the viewer may hold a document, so it lists every rule
			// already passed in.
			this.updateImportRuleList();

		}

		/// <summary>
		/// Updates list of import rules.
		/// </summary>
		private void updateImportRuleList()
		{
			// Rebuilds the list box from scratch, so item i always shows importRules[i]. The
			// delete, edit, clone and save handlers rely on that to map SelectedIndex to a rule.
			this.lstRuleSet.Items.Clear();
			foreach (ImportRule rule in this.importRules)
			{
				this.lstRuleSet.Items.Add(rule.DisplayString());
			}
		}

		/// <summary>
		/// Renders all highlights from the list
		/// </summary>
		private void updateHighlights()
		{
			// Re-applies the highlights of every rule to the current viewer document. It is called
			// after a new sample is loaded and by the Update preview button.
			foreach (ImportRule importRule in this.importRules)
			{
				this.addHighlight(importRule);
			}
		}


		/// <summary>
		/// Initializes XmlViewerControl.
		/// </summary>
		private void initializeXmlViewControl()
		{
			// The viewer is created in code and placed into the ElementHost made by
			// InitializeComponent.
			this.xmlViewerControl = new XmlViewerControl();
			List<System.Windows.Media.Color> highlightColors = this.AddColors();
			// The brush list and highlightColorIDs are built in the same order, so a color's
			// position in one is its ID's position in the other.
			this.xmlViewerControl.CreateBrushes(highlightColors);
			this.xmlViewerHost.Child = this.xmlViewerControl;
			// Each click in the viewer copies the clicked node's XPath into tbSelectedRowXPath.
			this.xmlViewerControl.OnXmlElementClick += this.refreshSelectedRowXPath;

		}

		/// <summary>
		/// Actually add the colors to the xmlViewerControl.
		/// </summary>
		/// <returns>The colors which later will be added to the highlight list in the xmlViewerControl.</returns>
		private List<System.Windows.Media.Color> AddColors()
		{
			// Resulting indexes are content 0, length 1, context 2 and comment 3. addHighlight
			// looks them up with IndexOf, so reordering these lines also changes which brush each
			// rule part gets.
			this.highlightColorIDs = new List<string>();
			List<System.Windows.Media.Color> highlightColors = new List<System.Windows.Media.Color>();

			// The highlight color of each rule part is read from the fore color of its legend
			// label under the viewer, so the legend and the highlights stay alike.
			highlightColors.Add(this.convertToMediaColor(this.lblImportedText.ForeColor));
			this.highlightColorIDs.Add("content");

			highlightColors.Add(this.convertToMediaColor(this.lblLength.ForeColor));
			this.highlightColorIDs.Add("length");

			highlightColors.Add(this.convertToMediaColor(this.lblContextID.ForeColor));
			this.highlightColorIDs.Add("context");

			highlightColors.Add(this.convertToMediaColor(this.lblComment.ForeColor));
			this.highlightColorIDs.Add("comment");
			return highlightColors;
		}

		/// <summary>
		/// Method that is called every time there is a click on the xmlViewerControl. It shows the
		/// XPath of the clicked item.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void refreshSelectedRowXPath(object sender, System.EventArgs args)
		{
			// Replaces whatever was typed in the box. The fill links then copy this value into one
			// rule field.
			this.tbSelectedRowXPath.Text = xmlViewerControl.ClickedItemXpath;
		}

		/// <summary>
		/// Initializes ComboBoxes and ListBoxes regarding the languages and rules.
		/// </summary>
		private void initializeComboAndListBoxes()
		{
			// Save casts SelectedItem back to Language to read LangCode, so the items must be
			// Language objects.
			this.cmbRentazoLanguages.DataSource = Language.Languages;
			this.cmbRentazoLanguages.ValueMember = "LangCode";
			this.cmbRentazoLanguages.DisplayMember = "DisplayName";
			// Enum.GetValues returns the values sorted by their underlying value.
			// btnSaveRule_Click indexes the same array by the combo's SelectedIndex, so item order
			// and array order must match.
			CommentCategory[] commentCategoryVals = (CommentCategory[])Enum.GetValues(typeof(CommentCategory));

			this.cmbCommentType.Items.Clear();
			foreach (CommentCategory tmpCategory in commentCategoryVals)
			{
				this.cmbCommentType.Items.Add(tmpCategory.ToString());
			}
			// A new rule starts with the first category.
			this.cmbCommentType.SelectedIndex = 0;
		}

		/// <summary>
		/// Loads all the values of an import rule into the form.
		/// </summary>
		/// <param name="rule">Import rule.</param>
		private void loadRuleValues(ImportRule rule)
		{
			// A rule field that is null leaves its text box empty.
			this.tbCommentXPath.Text = rule.CommentXPath;
			this.tbContentXPath.Text = rule.ContentXPath;
			this.tbContextXPath.Text = rule.ContextXPath;
			this.tbLengthRestXPath.Text = rule.LengthRestrictionXPath;
			this.cmbRentazoLanguages.SelectedItem = rule.RentaZoLanguage;
			// The combo lists the categories in their enum order (a rule stores the category's byte); values
			// other than these four leave the current comment type selection unchanged.
			switch ((CommentCategory)Enum.ToObject(typeof(CommentCategory), rule.CommentCategory))
			{
				case CommentCategory.Information:
					this.cmbCommentType.SelectedIndex = 0;
					break;
				case CommentCategory.Warning:
					this.cmbCommentType.SelectedIndex = 1;
					break;
				case CommentCategory.Error:
					this.cmbCommentType.SelectedIndex = 2;
					break;
				case CommentCategory.Other:
					this.cmbCommentType.SelectedIndex = 3;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Adds all the highlight of this rule to the xmlViewerControl.
		/// </summary>
		/// <param name="rule">The import rule's all xpaths will be added to the xmlViewerControl.</param>
		private void addHighlight(ImportRule rule)
		{
			// No document is loaded yet, for example when no sample file exists or loading failed
			// with a file-not-found error.
			if (this.xmlViewerControl.XmlDocument == null)
			{
				return;
			}
			// Each XPath gets the brush index of its part. An XPath that is null because its box
			// was left empty is still passed on.
			this.xmlViewerControl.AddHighlight(rule.ContentXPath, this.highlightColorIDs.IndexOf("content"));
			this.xmlViewerControl.AddHighlight(rule.ContextXPath, this.highlightColorIDs.IndexOf("context"));
			this.xmlViewerControl.AddHighlight(rule.CommentXPath, this.highlightColorIDs.IndexOf("comment"));
			this.xmlViewerControl.AddHighlight(rule.LengthRestrictionXPath, this.highlightColorIDs.IndexOf("length"));
		}

		/// <summary>
		/// Removes all the highlight of this rule from the xmlViewerControl.
		/// </summary>
		/// <param name="rule">The import rule's all xpaths caused the highlight.</param>
		private void removeHighlight(ImportRule rule)
		{
			// Mirrors addHighlight: without a document there is nothing to remove.
			if (this.xmlViewerControl.XmlDocument == null)
			{
				return;
			}
			// Highlights are removed by XPath text, not by rule.
			this.xmlViewerControl.RemoveHighlight(rule.ContentXPath);
			this.xmlViewerControl.RemoveHighlight(rule.ContextXPath);
			this.xmlViewerControl.RemoveHighlight(rule.CommentXPath);
			this.xmlViewerControl.RemoveHighlight(rule.LengthRestrictionXPath);
		}

		/// <summary>
		/// Deletes selected import rule from the list.
		/// </summary>
		/// <param name="sender">Object that sent the message.</param>
		/// <param name="e">Event arguments.</param>
		private void lnkDeleteRule_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Nothing is selected, so there is nothing to delete.
			if (lstRuleSet.SelectedIndex < 0)
			{
				return;
			}
			// Valid because the list box items are kept in importRules order.
			ImportRule importRule = this.importRules[this.lstRuleSet.SelectedIndex];
			// The highlight is removed while the rule is still at hand, before it leaves the list.
			removeHighlight(importRule);
			this.importRules.Remove(importRule);
			// Rebuilding the list clears the selection.
			this.updateImportRuleList();
		}

		/// <summary>
		/// Fills text boxes with xpath of the selected rule. Marks that later on this rule will be
		/// edited.
		/// </summary>
		/// <param name="sender">Object that sent the message.</param>
		/// <param name="e">Event arguments.</param>
		private void lnkEditRule_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (this.lstRuleSet.SelectedIndex < 0)
			{
				return;
			}
			// Copies the rule into the fields. The editing flag tells the next save to replace
			// this rule rather than add a new one.
			ImportRule importRule = this.importRules[this.lstRuleSet.SelectedIndex];
			this.loadRuleValues(importRule);
			// Still depends on the list box selection at save time: save replaces the rule
			// selected then, not necessarily this one.
			this.editing = true;
		}

		/// <summary>
		/// Fills text boxes with xpath of the selected rule.
		/// </summary>
		/// <param name="sender">Object that sent the message.</param>
		/// <param name="e">Event arguments.</param>
		private void lnkCloneRule_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (this.lstRuleSet.SelectedIndex < 0)
			{
				return;
			}
			ImportRule importRule = this.importRules[this.lstRuleSet.SelectedIndex];
			// Same field fill as edit, but the next save adds a new rule unless an equal rule
			// already exists.
			this.loadRuleValues(importRule);
			this.editing = false;
		}

		/// <summary>
		/// Saves given rule to the list.
		/// </summary>
		/// <param name="sender">Object that sent the message.</param>
		/// <param name="e">Event arguments.</param>
		private void btnSaveRule_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Empty text boxes become null, so an unset optional XPath is stored as null, not
				// as "".
				string contentXPath = this.tbContentXPath.Text == "" ? null : this.tbContentXPath.Text;
				string contextXPath = this.tbContextXPath.Text == "" ? null : this.tbContextXPath.Text;
				string lengthXPath = this.tbLengthRestXPath.Text == "" ? null : this.tbLengthRestXPath.Text;
				string commentXPath = this.tbCommentXPath.Text == "" ? null : this.tbCommentXPath.Text;

				// Content is required: the user is warned and nothing is saved.
				if (contentXPath == null)
				{
					MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("MuliXML.MissingContentXpath"), RentaZoResourceManager.Instance.GetString("MuliXML.MissingContentXpathCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				
				// A missing context only warns. The save goes on and the rule is stored with a
				// null context.
				if (contextXPath == null)
				{
					MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("MuliXML.MissingContextXpath"), RentaZoResourceManager.Instance.GetString("MuliXML.MissingContextXpathCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}

				// Checked against the sample files before the rule is built. A rejected XPath
				// stops the save with a message that names the XPath.
				if (!this.IsContentXPathValid(contentXPath))
				{
					MessageBox.Show(this.ParentForm, string.Format(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.InvalidXPath.Error"), contentXPath), RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.InvalidContentXPathCaption"));
					return;
				}
				
				object langSelect = this.cmbRentazoLanguages.SelectedItem;
				// The language combo is a DropDownList bound to Language.Languages, so its
				// selected item is cast straight to Language.
				string rentaZoLanguageCodeString = ((Language)langSelect).LangCode;
				CommentCategory[] commentCategoryVals = (CommentCategory[])Enum.GetValues(typeof(CommentCategory));
				// Maps the combo position back to the category through the same sorted array used
				// to fill it. For example, SelectedIndex 1 gives the second enum value, stored as
				// its byte.
				byte commentCategoryCodeChar = (byte)commentCategoryVals[this.cmbCommentType.SelectedIndex];						
				ImportRule importRule = new ImportRule(rentaZoLanguageCodeString, false, contentXPath, contextXPath, lengthXPath, commentXPath, commentCategoryCodeChar);
				// Replacing needs both the editing flag and a current selection. Otherwise the
				// save is treated as a new rule.
				if (this.editing && this.lstRuleSet.SelectedIndex >= 0)
				{
					ImportRule formerRule = this.importRules[this.lstRuleSet.SelectedIndex];
					// Inserting the new rule right after the old one and then removing the old one
					// keeps the rule at the old rule's position. For example, editing index 2 of 5
					// inserts at 3, and the removal shifts it back to 2.
					this.importRules.Insert(this.lstRuleSet.SelectedIndex + 1, importRule);
					// The old highlight comes off before the new one goes on, so XPaths that both
					// rules share end up highlighted.
					this.removeHighlight(formerRule);
					this.addHighlight(importRule);
					this.importRules.Remove(formerRule);
				}
				else
				{
					foreach (ImportRule existingRule in this.importRules)
					{
						// An equal rule is already present, so the method returns without adding.
						// This return also skips the list refresh at the end and leaves editing
						// unchanged.
						if (existingRule.Equals(importRule))
						{
							return;
						}
					}
					this.importRules.Add(importRule); //new rule
					this.addHighlight(importRule);
				}
				// Reset after each completed save, so a later save adds a new rule until Edit rule
				// is clicked again.
				this.editing = false;
			}
			catch (XPathException)
			{
				// Any XPathException thrown while building or highlighting the rule is reported
				// here. The list is still rebuilt below.
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("MuliXML.IncorrectXPath"));
			}
			this.updateImportRuleList();
		}

		/// <summary>
		/// Decides whether a content XPath is acceptable. Without sample files, any XPath without
		/// "text()" passes. Otherwise the first sample that loads and yields a selection decides:
		/// it fails only when its first selected node is not importable content. Samples that fail
		/// to load or select are skipped.
		/// </summary>
		private bool IsContentXPathValid(string contentXPath)
		{
			if (!this.sampleFilePaths.Any())
			{
				// With no samples, an XPath such as //p/text() is rejected and //p is accepted.
				return !contentXPath.Contains("text()");
			}
			foreach (string sampleFilePath in sampleFilePaths)
			{
				try
				{
					XmlDocument sample = new XmlDocument();
					StaticMethods.LoadXmlFromFileIgnoringDtd(sample, sampleFilePath);
					var parser = new XmlDocumentWrapper(sample, Encoding.Unicode.CodePage);
					// Builds a wrapper over each sample and selects through it, so the test uses
					// the same wrapper type the viewer is given.
					var selectedNode = parser.NormalizedSelect(contentXPath);
					// Only the first matched node is tested. If the selection is empty, MoveNext
					// is false and the next check still accepts the XPath from this sample.
					if (selectedNode != null && selectedNode.MoveNext() && !StaticMethods.IsValidAsImportableContent((XPathNavigator)selectedNode.Current))
					{
						return false;
					}
					// A non-null selection from a sample settles the result, so later samples are
					// not examined.
					if (selectedNode != null)
					{
						return true;
					}
				}
				catch (Exception)
				{
				}
			}
			// Reached when no sample produced a selection, whether through exceptions or null
			// results. The text() test then decides, as in the no-samples case.
			return !contentXPath.Contains("text()");
		}

		/// <summary>
		/// Closes the dialog and return the ok result.
		/// </summary>
		/// <param name="sender">Object that sent the message.</param>
		/// <param name="e">Event arguments.</param>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The caller reads the result and the rules from ImportRules. The list was already
			// changed in place by the handlers.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Closes the dialog and return the cancel result.
		/// </summary>
		/// <param name="sender">Object that sent the message.</param>
		/// <param name="e">Event arguments.</param>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel does not undo rule changes already made in the shared list.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Fills the Content xpath textbox with the value of the selected xpath from the XsltParserControl
		/// </summary>
		/// <param name="sender">Object that sent the message.</param>
		/// <param name="e">Event arguments.</param>
		private void lnkContentFill_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Copies whatever XPath the last viewer click produced, or text typed into that box.
			this.tbContentXPath.Text = this.tbSelectedRowXPath.Text;
		}


		/// <summary>
		/// Fills the Context xpath textbox with the value of the selected xpath from the XsltParserControl
		/// </summary>
		/// <param name="sender">Object that sent the message.</param>
		/// <param name="e">Event arguments.</param>
		private void lnkContextFill_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.tbContextXPath.Text = this.tbSelectedRowXPath.Text;
		}

		/// <summary>
		/// Fills the Length xpath textbox with the value of the selected xpath from the XsltParserControl.
		/// </summary>
		/// <param name="sender">Object that sent the message.</param>
		/// <param name="e">Event arguments.</param>
		private void lnkLengthFill_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.tbLengthRestXPath.Text = this.tbSelectedRowXPath.Text;
		}

		/// <summary>
		/// Fills the comment xpath textbox with the value of the selected xpath from the XsltParserControl.
		/// </summary>
		/// <param name="sender">Object that sent the message.</param>
		/// <param name="e">Event arguments.</param>
		private void lnkCommentFill_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.tbCommentXPath.Text = this.tbSelectedRowXPath.Text;
		}

		/// <summary>
		/// Convert method from System.Drawing.Color (WinAPI) to System.Windows.Media.Color (WPF)
		/// </summary>
		/// <param name="color">WinAPI color.</param>
		/// <returns>Converted WPF color</returns>
		private System.Windows.Media.Color convertToMediaColor(Color color)
		{
			// Copies the alpha channel too, so transparency carries over into the WPF brushes.
			return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
		}

		/// <summary>
		/// Loads the selected XML file.
		/// </summary>
		private void loadXmlFile(string filename)
		{
			// A new document per call. The viewer gets a re-serialized copy from
			// prepareDocForPreview, not this instance.
			XmlDocument originalXmlDocument = new XmlDocument();
			try
			{
				StaticMethods.LoadXmlFromFileIgnoringDtd(originalXmlDocument, filename);
				XmlDocumentWrapper selectedXMLDocument = new XmlDocumentWrapper(originalXmlDocument, System.Text.Encoding.Unicode.CodePage);
				bool shrinked = false;
				// shrinked reports whether any element was left out of the preview.
				this.xmlViewerControl.XmlDocument = this.prepareDocForPreview(selectedXMLDocument, out shrinked);
				if (shrinked)
				{
					MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("MuliXML.PartialPreview"), RentaZoResourceManager.Instance.GetString("MuliXML.PartialPreviewCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}

				// The new document has no highlights yet, so those of all current rules are
				// applied again.
				this.updateHighlights();
			}
			catch (XmlException)
			{
				// After a parse error the viewer gets an empty wrapper, so it no longer shows the
				// previous file.
				this.xmlViewerControl.XmlDocument = XmlDocumentWrapper.CreateEmptyWrapper();
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("MuliXML.InvalidXMLFile"));
			}
			catch (FileNotFoundException)
			{
				// File-not-found errors only show a message and keep the previously loaded
				// document in the viewer.
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("MuliXML.FileNotFound"));
			}
			catch (DirectoryNotFoundException)
			{
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("MuliXML.FileNotFound"));
			}
		}

		/// <summary>
		/// This method should be used only internally to prepare the samples file. 
		/// This method performs name handling to prevent any issues during the preview.
		/// </summary>
		/// <param name="XMLdoc">the XML document which should be prepared</param>
		/// <param name="shrinked">inidicates if the given XML has to be shrinked to avoid performance issues</param>
		/// <returns>the updated XML wrapper</returns>
		private XmlDocumentWrapper prepareDocForPreview(XmlDocumentWrapper XMLdoc, out bool shrinked)
		{
			// Builds the preview copy. The encoding is taken from the XML declaration, or UTF-8
			// when there is none. The document's OuterXml is streamed through the recursive copy
			// into a memory buffer, then loaded back into a new XmlDocument.
			shrinked = false;
			XmlDeclaration xmlDeclaration = XMLdoc.WrappedDocument.FirstChild as XmlDeclaration;
			// For example, a declaration with encoding="ISO-8859-1" gives that encoding, and a
			// declaration without an encoding attribute gives UTF-8.
			Encoding encoding = xmlDeclaration != null && !string.IsNullOrEmpty(xmlDeclaration.Encoding) ? Encoding.GetEncoding(xmlDeclaration.Encoding) : Encoding.UTF8;
			if (encoding.Equals(Encoding.UTF8))
			{
				// Encoding.UTF8 emits a byte-order mark. UTF8Encoding(false) does not, so no BOM
				// is written before the XML in the buffer.
				encoding = new UTF8Encoding(false);
			}
			using (var reader = new StringReader(XMLdoc.WrappedDocument.OuterXml))
			{
				using (var xmlTextReader = new XmlTextReader(reader))
				{
					using (var textBuffer = new MemoryStream())
					{
						using (var xmlTextWriter = new XmlTextWriter(textBuffer, encoding))
						{
							// DtdProcessing.Ignore skips any DOCTYPE, and a null XmlResolver keeps
							// the reader from resolving external resources while it copies.
							xmlTextReader.DtdProcessing = DtdProcessing.Ignore;
							xmlTextReader.XmlResolver = null;
							// Returns true when any element at any depth was dropped by the
							// 250-per-parent limit.
							shrinked = this.copyFirst250ChildAndChangeNsAttr(xmlTextReader, xmlTextWriter);
							// Flushing pushes everything written into the buffer, and rewinding
							// lets Load read it from the start.
							xmlTextWriter.Flush();
							textBuffer.Position = 0;
							var tempXmlDocument = new XmlDocument();
							tempXmlDocument.Load(textBuffer);
							return new XmlDocumentWrapper(tempXmlDocument, Encoding.Unicode.CodePage);
						}
					}
				}
			}
		}

		/// <summary>
		/// Recursive helper method for the prepareDocForPreview method. It copy a maximum for x child elements from the 
		/// reader xml and modify the namespace attributes.
		/// </summary>
		/// <param name="reader">source XML which hasn't been modified yet.</param>
		/// <param name="writer">The XML Text writer which will flush the modified output</param>
		/// <returns>inidicates if the given XML has to be shrinked to avoid performance issues</returns>
		private bool copyFirst250ChildAndChangeNsAttr(XmlReader reader, XmlTextWriter writer)
		{
			// Copies one nesting level from the reader to the writer and recurses into each
			// non-empty element. It returns when it meets the parent's end tag or the end of
			// input. limit is local to each call, so the 250 cap applies per parent, not to the
			// whole document. nsChange becomes true when an element is skipped at this or any
			// deeper level.
			bool needToRead = true;
			bool nsChange = false;
			int limit = 0;
			while (!reader.EOF)
			{
				// needToRead is false when ReadOuterXml or WriteNode has already moved the reader
				// to the next node, so a second Read would skip that node.
				if (needToRead)
				{
					reader.Read();
				}
				needToRead = true;
				if (reader.NodeType == XmlNodeType.Element)
				{
					limit++;
					// The 251st and later element children of the same parent are skipped whole,
					// descendants included. For example, 300 child elements give 250 copied, 50
					// dropped and a true result.
					if (limit > previewXmlNodeChildrenLimit)
					{
						nsChange = true;
						reader.ReadOuterXml();
						needToRead = false;
						continue;
					}
					// "xmlns" is passed as both names. This method itself writes no end tag for an
					// empty element, so it goes straight to the next node.
					StaticMethods.ChangeAttributeName(reader, writer, "xmlns", "xmlns", true);
					if (reader.IsEmptyElement)
					{
						continue;
					}
					// The nested call reads the children and stops on this element's EndElement,
					// and the result is passed up so truncation anywhere deep is reported.
					if (this.copyFirst250ChildAndChangeNsAttr(reader, writer))
					{
						nsChange = true;
					}
					if (reader.NodeType != XmlNodeType.EndElement)
					{
						// The nested call must leave the reader on this element's end tag.
						// Anything else, such as reaching end of input, ends the copy with an
						// exception.
						throw new Exception("It should be an EndElement");
					}
					// Writes the end tag and advances the reader past it.
					writer.WriteNode(reader, false);
					needToRead = false;
				}
				else
				{
					if (reader.NodeType == XmlNodeType.EndElement)
					{
						// The parent's end tag is left unread for the caller, which writes it
						// itself.
						return nsChange;
					}
					// Text, comments and other non-element nodes are copied as they are and do not
					// count toward the limit.
					writer.WriteNode(reader, false);
					needToRead = false;
				}
			}

			return nsChange;
		}

		/// <summary>
		/// Renders all highlights which are calculated from the import rules.
		/// </summary>
		/// <param name="sender">Object that sent the message.</param>
		/// <param name="e">Event arguments.</param>
		private void btnUpdatePreview_Click(object sender, System.EventArgs e)
		{
			// Highlights are not rebuilt after a deletion, so this re-applies all rules to the
			// current document.
			this.updateHighlights();
		}

		/// <summary>
		/// Change the current rule by the selected one.
		/// </summary>
		/// <param name="sender">Object that sent the message.</param>
		/// <param name="e">Event arguments.</param>
		private void lstRuleSet_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Rebuilding the list box also clears its selection and raises this event with -1,
			// which returns here.
			if (this.lstRuleSet.SelectedIndex < 0)
				return;

			// Selecting a row only copies the rule into the fields. It leaves the editing flag as
			// it is.
			this.loadRuleValues(this.importRules[this.lstRuleSet.SelectedIndex]);
		}

		/// <summary>
		/// True until the constructor has bound the sample combo, so the SelectedIndexChanged
		/// raised by binding does not load a file.
		/// </summary>
		private bool iniPhase = true;
		/// <summary>
		/// Load the currently selected XML file to be shown in the ElementHost
		/// </summary>
		/// <param name="sender">Object that sent the message.</param>
		/// <param name="e">Event arguments.</param>
		private void cmbSampleFiles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (iniPhase) return;
			// Loads whichever sample the user picks and re-applies all highlights to it.
			this.loadXmlFile(this.cmbSampleFiles.SelectedItem as string);
		}

		/// <summary>
		/// Invokes the "Showing the help" method.
		/// </summary>
		/// <param name="sender">Object that sent the message.</param>
		/// <param name="e">Event arguments.</param>
		private void btnHelp_Click(object sender, EventArgs e)
		{
			this.showHelp();
		}

		/// <summary>
		/// Disposes xmlViewerHost.
		/// </summary>
		/// <param name="sender">Object that sent the message.</param>
		/// <param name="e">Event arguments.</param>
		private void ImportRuleBuilderForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// A second FormClosed finds the field already null and returns.
			if (this.xmlViewerHost == null)
			{
				return;
			}
			// Hands the WPF host to ElementHostHelper for disposal. The field is cleared so later
			// code cannot reach the disposed host.
			ElementHostHelper.DisposeElementHost(this.xmlViewerHost);
			this.xmlViewerHost = null;
		}

		/// <summary>
		/// Handle the shortcut keys within the form.
		/// </summary>
		/// <param name="sender">Object that sent the message.</param>
		/// <param name="e">Event arguments.</param>
		private void ImportRuleBuilderForm_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is set on the form, so F1 reaches this handler whichever control has
			// focus.
			if (e.KeyData == Keys.F1)
			{
				this.showHelp();
			}
		}

		/// <summary>
		/// Opens the help document.
		/// </summary>
		private void showHelp()
		{
			// The same help page is used by the Help button and the F1 key.
			HelpHelperService.ShowHelp("xml-import-rules.html");
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Designer pattern: managed components are released only for an explicit Dispose, not
			// during finalization.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbImportRuleSet = new System.Windows.Forms.Label();
			this.lblXpathForSelected = new System.Windows.Forms.Label();
			this.lbContentRule = new System.Windows.Forms.Label();
			this.tbSelectedRowXPath = new System.Windows.Forms.TextBox();
			this.lbXmlFile = new System.Windows.Forms.Label();
			this.tbContentXPath = new System.Windows.Forms.TextBox();
			this.lbContentXpath = new System.Windows.Forms.Label();
			this.lnkContentFill = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.btnSaveRule = new System.Windows.Forms.Button();
			this.cmbRentazoLanguages = new System.Windows.Forms.ComboBox();
			this.lstRuleSet = new System.Windows.Forms.ListBox();
			this.lbRentazoLanguage = new System.Windows.Forms.Label();
			this.lnkContextFill = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.tbContextXPath = new System.Windows.Forms.TextBox();
			this.lbContextXPath = new System.Windows.Forms.Label();
			this.lnkLengthFill = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.tbLengthRestXPath = new System.Windows.Forms.TextBox();
			this.lbLengthRest = new System.Windows.Forms.Label();
			this.lnkCommentFill = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.tbCommentXPath = new System.Windows.Forms.TextBox();
			this.lbCommentXPath = new System.Windows.Forms.Label();
			this.lbCommentType = new System.Windows.Forms.Label();
			this.cmbCommentType = new System.Windows.Forms.ComboBox();
			this.lnkDeleteRule = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lnkEditRule = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lnkCloneRule = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.xmlViewerHost = new System.Windows.Forms.Integration.ElementHost();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.lblImportedText = new System.Windows.Forms.Label();
			this.lblContextID = new System.Windows.Forms.Label();
			this.lblComment = new System.Windows.Forms.Label();
			this.lblLength = new System.Windows.Forms.Label();
			this.btnUpdatePreview = new System.Windows.Forms.Button();
			this.cmbSampleFiles = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// lbImportRuleSet
			// 
			this.lbImportRuleSet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbImportRuleSet.BackColor = System.Drawing.Color.LightSteelBlue;
			this.lbImportRuleSet.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbImportRuleSet.Location = new System.Drawing.Point(596, 355);
			this.lbImportRuleSet.Name = "lbImportRuleSet";
			this.lbImportRuleSet.Size = new System.Drawing.Size(439, 21);
			this.lbImportRuleSet.TabIndex = 26;
			this.lbImportRuleSet.Text = "Import rule set";
			// 
			// lblXpathForSelected
			// 
			this.lblXpathForSelected.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblXpathForSelected.Location = new System.Drawing.Point(592, 12);
			this.lblXpathForSelected.Name = "lblXpathForSelected";
			this.lblXpathForSelected.Size = new System.Drawing.Size(442, 14);
			this.lblXpathForSelected.TabIndex = 3;
			this.lblXpathForSelected.Text = "XPath for selected row";
			// 
			// lbContentRule
			// 
			this.lbContentRule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbContentRule.BackColor = System.Drawing.Color.LightSteelBlue;
			this.lbContentRule.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbContentRule.Location = new System.Drawing.Point(596, 56);
			this.lbContentRule.Name = "lbContentRule";
			this.lbContentRule.Size = new System.Drawing.Size(439, 21);
			this.lbContentRule.TabIndex = 5;
			this.lbContentRule.Text = "Content rule";
			// 
			// tbSelectedRowXPath
			// 
			this.tbSelectedRowXPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.tbSelectedRowXPath.Location = new System.Drawing.Point(595, 29);
			this.tbSelectedRowXPath.Name = "tbSelectedRowXPath";
			this.tbSelectedRowXPath.Size = new System.Drawing.Size(439, 20);
			this.tbSelectedRowXPath.TabIndex = 4;
			// 
			// lbXmlFile
			// 
			this.lbXmlFile.Location = new System.Drawing.Point(12, 9);
			this.lbXmlFile.Name = "lbXmlFile";
			this.lbXmlFile.Size = new System.Drawing.Size(564, 19);
			this.lbXmlFile.TabIndex = 0;
			this.lbXmlFile.Text = "XML file (click on row for its XPath expression)";
			// 
			// tbContentXPath
			// 
			this.tbContentXPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.tbContentXPath.Location = new System.Drawing.Point(595, 101);
			this.tbContentXPath.Name = "tbContentXPath";
			this.tbContentXPath.Size = new System.Drawing.Size(439, 20);
			this.tbContentXPath.TabIndex = 8;
			// 
			// lbContentXpath
			// 
			this.lbContentXpath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbContentXpath.Location = new System.Drawing.Point(592, 84);
			this.lbContentXpath.Name = "lbContentXpath";
			this.lbContentXpath.Size = new System.Drawing.Size(253, 14);
			this.lbContentXpath.TabIndex = 6;
			this.lbContentXpath.Text = "Content XPath";
			// 
			// lnkContentFill
			// 
			this.lnkContentFill.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkContentFill.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lnkContentFill.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkContentFill.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkContentFill.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkContentFill.Location = new System.Drawing.Point(851, 84);
			this.lnkContentFill.Name = "lnkContentFill";
			this.lnkContentFill.Size = new System.Drawing.Size(183, 14);
			this.lnkContentFill.TabIndex = 7;
			this.lnkContentFill.TabStop = true;
			this.lnkContentFill.Text = "Fill from selected row";
			this.lnkContentFill.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.lnkContentFill.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkContentFill_LinkClicked);
			// 
			// btnSaveRule
			// 
			this.btnSaveRule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSaveRule.Location = new System.Drawing.Point(596, 323);
			this.btnSaveRule.Name = "btnSaveRule";
			this.btnSaveRule.Size = new System.Drawing.Size(439, 26);
			this.btnSaveRule.TabIndex = 25;
			this.btnSaveRule.Text = "Save to rule set";
			this.btnSaveRule.UseVisualStyleBackColor = true;
			this.btnSaveRule.Click += new System.EventHandler(this.btnSaveRule_Click);
			// 
			// cmbRentazoLanguages
			// 
			this.cmbRentazoLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmbRentazoLanguages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbRentazoLanguages.FormattingEnabled = true;
			this.cmbRentazoLanguages.Location = new System.Drawing.Point(794, 128);
			this.cmbRentazoLanguages.Name = "cmbRentazoLanguages";
			this.cmbRentazoLanguages.Size = new System.Drawing.Size(240, 21);
			this.cmbRentazoLanguages.TabIndex = 13;
			// 
			// lstRuleSet
			// 
			this.lstRuleSet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lstRuleSet.FormattingEnabled = true;
			this.lstRuleSet.HorizontalScrollbar = true;
			this.lstRuleSet.Location = new System.Drawing.Point(596, 384);
			this.lstRuleSet.Name = "lstRuleSet";
			this.lstRuleSet.Size = new System.Drawing.Size(439, 160);
			this.lstRuleSet.TabIndex = 27;
			this.lstRuleSet.SelectedIndexChanged += new System.EventHandler(this.lstRuleSet_SelectedIndexChanged);
			// 
			// lbRentazoLanguage
			// 
			this.lbRentazoLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbRentazoLanguage.Location = new System.Drawing.Point(592, 128);
			this.lbRentazoLanguage.Name = "lbRentazoLanguage";
			this.lbRentazoLanguage.Size = new System.Drawing.Size(196, 21);
			this.lbRentazoLanguage.TabIndex = 12;
			this.lbRentazoLanguage.Text = "rentaZo language";
			// 
			// lnkContextFill
			// 
			this.lnkContextFill.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkContextFill.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lnkContextFill.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkContextFill.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkContextFill.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkContextFill.Location = new System.Drawing.Point(851, 160);
			this.lnkContextFill.Name = "lnkContextFill";
			this.lnkContextFill.Size = new System.Drawing.Size(183, 14);
			this.lnkContextFill.TabIndex = 15;
			this.lnkContextFill.TabStop = true;
			this.lnkContextFill.Text = "Fill from selected row";
			this.lnkContextFill.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.lnkContextFill.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkContextFill_LinkClicked);
			// 
			// tbContextXPath
			// 
			this.tbContextXPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.tbContextXPath.Location = new System.Drawing.Point(595, 177);
			this.tbContextXPath.Name = "tbContextXPath";
			this.tbContextXPath.Size = new System.Drawing.Size(439, 20);
			this.tbContextXPath.TabIndex = 16;
			// 
			// lbContextXPath
			// 
			this.lbContextXPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbContextXPath.Location = new System.Drawing.Point(592, 160);
			this.lbContextXPath.Name = "lbContextXPath";
			this.lbContextXPath.Size = new System.Drawing.Size(253, 14);
			this.lbContextXPath.TabIndex = 14;
			this.lbContextXPath.Text = "Context (ID) XPath for content";
			// 
			// lnkLengthFill
			// 
			this.lnkLengthFill.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkLengthFill.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lnkLengthFill.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkLengthFill.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkLengthFill.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkLengthFill.Location = new System.Drawing.Point(851, 208);
			this.lnkLengthFill.Name = "lnkLengthFill";
			this.lnkLengthFill.Size = new System.Drawing.Size(183, 14);
			this.lnkLengthFill.TabIndex = 18;
			this.lnkLengthFill.TabStop = true;
			this.lnkLengthFill.Text = "Fill from selected row";
			this.lnkLengthFill.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.lnkLengthFill.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLengthFill_LinkClicked);
			// 
			// tbLengthRestXPath
			// 
			this.tbLengthRestXPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.tbLengthRestXPath.Location = new System.Drawing.Point(595, 225);
			this.tbLengthRestXPath.Name = "tbLengthRestXPath";
			this.tbLengthRestXPath.Size = new System.Drawing.Size(439, 20);
			this.tbLengthRestXPath.TabIndex = 19;
			// 
			// lbLengthRest
			// 
			this.lbLengthRest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbLengthRest.Location = new System.Drawing.Point(592, 208);
			this.lbLengthRest.Name = "lbLengthRest";
			this.lbLengthRest.Size = new System.Drawing.Size(253, 14);
			this.lbLengthRest.TabIndex = 17;
			this.lbLengthRest.Text = "Length restriction XPath for content";
			// 
			// lnkCommentFill
			// 
			this.lnkCommentFill.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkCommentFill.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lnkCommentFill.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkCommentFill.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkCommentFill.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkCommentFill.Location = new System.Drawing.Point(851, 257);
			this.lnkCommentFill.Name = "lnkCommentFill";
			this.lnkCommentFill.Size = new System.Drawing.Size(183, 14);
			this.lnkCommentFill.TabIndex = 21;
			this.lnkCommentFill.TabStop = true;
			this.lnkCommentFill.Text = "Fill from selected row";
			this.lnkCommentFill.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.lnkCommentFill.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCommentFill_LinkClicked);
			// 
			// tbCommentXPath
			// 
			this.tbCommentXPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.tbCommentXPath.Location = new System.Drawing.Point(595, 274);
			this.tbCommentXPath.Name = "tbCommentXPath";
			this.tbCommentXPath.Size = new System.Drawing.Size(439, 20);
			this.tbCommentXPath.TabIndex = 22;
			// 
			// lbCommentXPath
			// 
			this.lbCommentXPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbCommentXPath.Location = new System.Drawing.Point(592, 257);
			this.lbCommentXPath.Name = "lbCommentXPath";
			this.lbCommentXPath.Size = new System.Drawing.Size(253, 14);
			this.lbCommentXPath.TabIndex = 20;
			this.lbCommentXPath.Text = "Comment XPath for content";
			// 
			// lbCommentType
			// 
			this.lbCommentType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbCommentType.Location = new System.Drawing.Point(592, 298);
			this.lbCommentType.Name = "lbCommentType";
			this.lbCommentType.Size = new System.Drawing.Size(196, 21);
			this.lbCommentType.TabIndex = 23;
			this.lbCommentType.Text = "rentaZo comment type";
			// 
			// cmbCommentType
			// 
			this.cmbCommentType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmbCommentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCommentType.FormattingEnabled = true;
			this.cmbCommentType.Location = new System.Drawing.Point(794, 298);
			this.cmbCommentType.Name = "cmbCommentType";
			this.cmbCommentType.Size = new System.Drawing.Size(240, 21);
			this.cmbCommentType.TabIndex = 24;
			// 
			// lnkDeleteRule
			// 
			this.lnkDeleteRule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkDeleteRule.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lnkDeleteRule.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkDeleteRule.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkDeleteRule.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkDeleteRule.Location = new System.Drawing.Point(900, 548);
			this.lnkDeleteRule.Name = "lnkDeleteRule";
			this.lnkDeleteRule.Size = new System.Drawing.Size(135, 20);
			this.lnkDeleteRule.TabIndex = 35;
			this.lnkDeleteRule.TabStop = true;
			this.lnkDeleteRule.Text = "Delete rule";
			this.lnkDeleteRule.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.lnkDeleteRule.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDeleteRule_LinkClicked);
			// 
			// lnkEditRule
			// 
			this.lnkEditRule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkEditRule.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lnkEditRule.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkEditRule.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkEditRule.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkEditRule.Location = new System.Drawing.Point(596, 548);
			this.lnkEditRule.Name = "lnkEditRule";
			this.lnkEditRule.Size = new System.Drawing.Size(128, 16);
			this.lnkEditRule.TabIndex = 33;
			this.lnkEditRule.TabStop = true;
			this.lnkEditRule.Text = "Edit rule";
			this.lnkEditRule.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkEditRule_LinkClicked);
			// 
			// lnkCloneRule
			// 
			this.lnkCloneRule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkCloneRule.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lnkCloneRule.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkCloneRule.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkCloneRule.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkCloneRule.Location = new System.Drawing.Point(728, 548);
			this.lnkCloneRule.Name = "lnkCloneRule";
			this.lnkCloneRule.Size = new System.Drawing.Size(168, 16);
			this.lnkCloneRule.TabIndex = 34;
			this.lnkCloneRule.TabStop = true;
			this.lnkCloneRule.Text = "Clone rule";
			this.lnkCloneRule.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lnkCloneRule.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCloneRule_LinkClicked);
			// 
			// xmlViewerHost
			// 
			this.xmlViewerHost.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.xmlViewerHost.Location = new System.Drawing.Point(4, 28);
			this.xmlViewerHost.Name = "xmlViewerHost";
			this.xmlViewerHost.Size = new System.Drawing.Size(572, 512);
			this.xmlViewerHost.TabIndex = 2;
			this.xmlViewerHost.Text = "xmlViewerHost";
			this.xmlViewerHost.Child = null;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Location = new System.Drawing.Point(848, 575);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 24);
			this.btnCancel.TabIndex = 37;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Location = new System.Drawing.Point(752, 575);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 24);
			this.btnOK.TabIndex = 36;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(944, 575);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(88, 24);
			this.btnHelp.TabIndex = 38;
			this.btnHelp.Text = "Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// lblImportedText
			// 
			this.lblImportedText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblImportedText.ForeColor = System.Drawing.Color.RoyalBlue;
			this.lblImportedText.Location = new System.Drawing.Point(8, 548);
			this.lblImportedText.Name = "lblImportedText";
			this.lblImportedText.Size = new System.Drawing.Size(156, 20);
			this.lblImportedText.TabIndex = 28;
			this.lblImportedText.Text = "Imported text";
			// 
			// lblContextID
			// 
			this.lblContextID.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblContextID.ForeColor = System.Drawing.Color.DarkOrange;
			this.lblContextID.Location = new System.Drawing.Point(168, 548);
			this.lblContextID.Name = "lblContextID";
			this.lblContextID.Size = new System.Drawing.Size(149, 20);
			this.lblContextID.TabIndex = 29;
			this.lblContextID.Text = "Context (ID)";
			// 
			// lblComment
			// 
			this.lblComment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblComment.ForeColor = System.Drawing.Color.Lime;
			this.lblComment.Location = new System.Drawing.Point(324, 548);
			this.lblComment.Name = "lblComment";
			this.lblComment.Size = new System.Drawing.Size(137, 20);
			this.lblComment.TabIndex = 30;
			this.lblComment.Text = "Comment";
			// 
			// lblLength
			// 
			this.lblLength.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblLength.ForeColor = System.Drawing.Color.DarkKhaki;
			this.lblLength.Location = new System.Drawing.Point(464, 548);
			this.lblLength.Name = "lblLength";
			this.lblLength.Size = new System.Drawing.Size(111, 20);
			this.lblLength.TabIndex = 32;
			this.lblLength.Text = "Length";
			// 
			// btnUpdatePreview
			// 
			this.btnUpdatePreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnUpdatePreview.Location = new System.Drawing.Point(320, 576);
			this.btnUpdatePreview.Name = "btnUpdatePreview";
			this.btnUpdatePreview.Size = new System.Drawing.Size(176, 24);
			this.btnUpdatePreview.TabIndex = 40;
			this.btnUpdatePreview.Text = "Update preview";
			this.btnUpdatePreview.UseVisualStyleBackColor = true;
			this.btnUpdatePreview.Click += new System.EventHandler(this.btnUpdatePreview_Click);
			// 
			// cmbSampleFiles
			// 
			this.cmbSampleFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cmbSampleFiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSampleFiles.FormattingEnabled = true;
			this.cmbSampleFiles.Location = new System.Drawing.Point(8, 576);
			this.cmbSampleFiles.Name = "cmbSampleFiles";
			this.cmbSampleFiles.Size = new System.Drawing.Size(308, 21);
			this.cmbSampleFiles.TabIndex = 41;
			this.cmbSampleFiles.SelectedIndexChanged += new System.EventHandler(cmbSampleFiles_SelectedIndexChanged);
			// 
			// ImportRuleBuilderForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1052, 612);
			this.Controls.Add(this.cmbSampleFiles);
			this.Controls.Add(this.btnUpdatePreview);
			this.Controls.Add(this.lblLength);
			this.Controls.Add(this.lblComment);
			this.Controls.Add(this.lblContextID);
			this.Controls.Add(this.lblImportedText);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.xmlViewerHost);
			this.Controls.Add(this.lnkCloneRule);
			this.Controls.Add(this.lnkEditRule);
			this.Controls.Add(this.lnkDeleteRule);
			this.Controls.Add(this.lbCommentType);
			this.Controls.Add(this.cmbCommentType);
			this.Controls.Add(this.lnkCommentFill);
			this.Controls.Add(this.tbCommentXPath);
			this.Controls.Add(this.lbCommentXPath);
			this.Controls.Add(this.lnkLengthFill);
			this.Controls.Add(this.tbLengthRestXPath);
			this.Controls.Add(this.lbLengthRest);
			this.Controls.Add(this.lnkContextFill);
			this.Controls.Add(this.tbContextXPath);
			this.Controls.Add(this.lbContextXPath);
			this.Controls.Add(this.lbRentazoLanguage);
			this.Controls.Add(this.lstRuleSet);
			this.Controls.Add(this.cmbRentazoLanguages);
			this.Controls.Add(this.btnSaveRule);
			this.Controls.Add(this.lnkContentFill);
			this.Controls.Add(this.tbContentXPath);
			this.Controls.Add(this.lbContentXpath);
			this.Controls.Add(this.lbXmlFile);
			this.Controls.Add(this.tbSelectedRowXPath);
			this.Controls.Add(this.lbContentRule);
			this.Controls.Add(this.lblXpathForSelected);
			this.Controls.Add(this.lbImportRuleSet);
			this.KeyPreview = true;
			this.MinimumSize = new System.Drawing.Size(1060, 640);
			this.Name = "ImportRuleBuilderForm";
			this.ShowIcon = false;
			this.Text = "XML import rules";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ImportRuleBuilderForm_FormClosed);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ImportRuleBuilderForm_KeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
