/*
 * Shows the metadata of one selected translation hit in a fixed-size panel: match rate and user,
 * near-exact lamps, origin fields, source document, a created or status line, custom metadata
 * pairs, MT confidence and a provider logo. Each public UpdateInfo overload takes one kind of hit,
 * resets the lamps and meta rows through setLampsVisible and setMetaVisible (some also through
 * clearInfo), fills the label texts and then lays the panel out with doLayout. doLayout decides
 * all positions and most visibility, runs again on load and on every resize, and reads the
 * builtInVisible and docCreatedStatusVisible flags that setMetaVisible stores. Custom metadata
 * labels are created per hit into customMetaLabels and disposed by the next setMetaVisible call,
 * so that list must be emptied before it is rebuilt. Colors follow the UI color scheme through an
 * event subscription that Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using RentaZo.TranslationMemory.Common;
using RentaZo.Utils.Gui;
using System.Drawing.Imaging;
using RentaZo.Common.WCFCommunication;

namespace RentaZo.Controls
{
	/// <summary>
	/// Child positions are computed in code, relative to the gradient strip at the bottom and to
	/// the control's width, rather than left to anchoring. Callers pick the UpdateInfo overload
	/// that matches the hit type; passing null to any overload hides the lamps and clears the hit
	/// labels.
	/// </summary>
	[NonLocalized]
	public class HitMetaControl : UserControl
	{
		/// <summary>
		/// One tooltip component shared by all lamp picture boxes; setting an empty string on a box
		/// clears its tip, which is how setLampsVisible resets them.
		/// </summary>
		private ToolTip toolTip;

		/// <summary>
		/// Localized lamp tooltip texts, looked up once in the constructor; the Fixed variants go
		/// with the fixed images for format, tags and numbers.
		/// </summary>
		private string ttFromAlignText,
			ttCorrectedText,
			ttSpacesText,
			ttPunctuationText,
			ttCaseText,
			ttFormatText,
			ttFormatFixedText,
			ttTagsText,
			ttTagsFixedText,
			ttNumbersText,
			ttNumbersFixedText;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblMatchRate;
		private RentaZo.Controls.GradientPanel gradPanel;
		private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.PictureBox pbFromAlign;
		private System.Windows.Forms.PictureBox pbCorrected;
		private System.Windows.Forms.PictureBox pbNumbers;
		private System.Windows.Forms.PictureBox pbTags;
		private System.Windows.Forms.PictureBox pbFormat;
		private System.Windows.Forms.PictureBox pbCase;
		private System.Windows.Forms.PictureBox pbPunctuation;
		private System.Windows.Forms.PictureBox pbSpaces;
		private System.Windows.Forms.ImageList ilLamps;
		private System.Windows.Forms.Label lblHitSource;
		private System.Windows.Forms.Label lblHitTime;
		private System.Windows.Forms.Label lblPro;
		private System.Windows.Forms.Label lblProVal;
		private System.Windows.Forms.Label lblCliVal;
		private System.Windows.Forms.Label lblCli;
		private System.Windows.Forms.Label lblSubVal;
		private System.Windows.Forms.Label lblSub;
		private System.Windows.Forms.Label lblDomVal;
		private System.Windows.Forms.Label lblDom;
		private System.Windows.Forms.PictureBox pbProviderLogo;
		private RentaZo.Controls.PathTrimmingLabel lblDocVal;
		private RentaZo.Controls.PathContextControl lblDocValTooltipWithContext;
		private System.Windows.Forms.Label lblDoc;
		private System.Windows.Forms.Label lblCreated;
		private System.Windows.Forms.Label lblCreatedVal;
		private System.Windows.Forms.Panel pnlMetaLineTop;
		private System.Windows.Forms.Panel pnlMetaLineBottom;
		private System.Windows.Forms.Label lblUserNameSeparator;
		private System.Windows.Forms.Label lblScoreValue;
		private System.Windows.Forms.Label lblMtQENameValue;
		private System.Windows.Forms.Label lblScore;
		private System.Windows.Forms.Label lblAIQE;
		/// <summary>
		/// Stored by setMetaVisible so that doLayout, which runs again on every resize, keeps the
		/// project/client/domain/subject rows hidden for hit kinds that have no such data.
		/// </summary>
		private bool builtInVisible;
		/// <summary>
		/// Same role for the document and created/status rows; doLayout shows them only when this
		/// is true and they fit.
		/// </summary>
		private bool docCreatedStatusVisible;

		private Color backColor;

		/// <summary>
		/// Label pairs for per-hit metadata, owned by this control; the build methods fill it only
		/// while it is empty, and setMetaVisible removes, disposes and clears them.
		/// </summary>
		private List<LabelPair> customMetaLabels = new List<LabelPair>();

		/// <summary>
		/// A bold name label plus a regular value label, added to the parent on construction and
		/// left hidden; arrangeCustomMetaLabels later sets their position and visibility, and
		/// narrows them when they are too wide.
		/// </summary>
		private class LabelPair
		{
			//The heights should theoretically be set from the size of the font they use.
			//.NET scales up it's measurements to fit the desktop DPI that its running on,
			//So if your system does not use the default 96 DPI, then your font will not
			//be the same size as your control. This is a problem if:
			//  You use a non-default scale in Windows 7 or later
			//  Or you run it on other architectures, like Mono
			//So hardcoding this is on purpose.
			private static int lblHeight = 16;
			/// <summary>
			/// Static fonts shared by every pair, created once for the type rather than once per
			/// label.
			/// </summary>
			private static Font lblNameFont = new Font( "Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(0)) );
			private static Font lblValueFont = new Font( "Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)) );

			public readonly Label LblName = new Label();
			public readonly Label LblValue = new Label();

			/// <summary>
			/// Each label's width is fixed to its preferred width for the text at construction
			/// time, and arrangeCustomMetaLabels reads these widths to decide wrapping. The
			/// optional names become the labels' control names, which only the keyword and
			/// description pairs supply.
			/// </summary>
			public LabelPair(string name, string value, Control parent, string nameLabelName = "", string valueLabelName = "")
			{
				// Hidden until the first layout decides whether the pair fits.
				LblName.Visible = LblValue.Visible = false;
				// This height is also the row step that arrangeCustomMetaLabels uses when it wraps
				// to a new line and when it checks the bottom limit.
				LblName.Height = LblValue.Height = DPIHelper.ScaleToHDPI(lblHeight);
				LblName.Font = lblNameFont;
				// Mnemonics are off so an '&' in metadata text is shown literally instead of being
				// turned into an access key.
				LblName.UseMnemonic = false;
				LblName.Text = name;
				LblName.Width = LblName.PreferredWidth;
				LblName.ForeColor = Color.White;
				LblName.Name = nameLabelName;
				LblValue.Font = lblValueFont;
				LblValue.UseMnemonic = false;
				LblValue.Text = value;
				LblValue.Width = LblValue.PreferredWidth;
				LblValue.ForeColor = Color.White;
				// Ellipsis lets a value that arrangeCustomMetaLabels narrows show truncated text
				// ending in '...'.
				LblValue.AutoEllipsis = true;
				LblValue.Name = valueLabelName;

				// From here on the pair is in the parent's Controls, so the label loop in
				// UpdatePanelColors also reaches these labels.
				parent.Controls.Add(LblName);
				parent.Controls.Add(LblValue);
			}
		}

		/// <summary>
		/// Logo size normalized by setOriginalLogoSize to a fixed scaled height; doLayout shrinks
		/// the logo from this size and never grows it beyond it.
		/// </summary>
		private System.Drawing.Size originalLogoSize;

		public HitMetaControl()
		{
			// InitializeComponent must run first, because everything below reads the controls it
			// creates.
			InitializeComponent();

			// Inside the designer the constructor stops here, skipping the resource lookups,
			// tooltip creation and color scheme subscription.
			if ( Bridarix.Utils.DesignHelper.IsDesigning() )
				return;

			//enabling accessibility
			lblPro.Text = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.ProjectShortLable", null );
			lblCli.Text = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.ClientShortLable", null );
			lblDom.Text = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.DomainShortLable", null );
			lblSub.Text = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.SubjectShortLable", null );
			lblDoc.Text = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.SourceDocShortLabel", null );
			
			// Runs before any custom pair exists, so only labels that are direct children at this
			// point get the click handler; labels inside the gradient strip and pairs created
			// later do not.
			prepareLabelOnClick();

			// Applies the current scheme's colors first, then overrides the child back colors to
			// transparent.
			initColors();

			// Created before any UpdateInfo call, since setLampsVisible and the lamp setters all
			// use it.
			toolTip = new System.Windows.Forms.ToolTip();
      ttFromAlignText = RentaZoResourceManager.Instance.GetTrickyString( "HitMeta.TM.Alignment", null );
      ttCorrectedText = RentaZoResourceManager.Instance.GetTrickyString( "HitMeta.TM.Corrected", null );
      ttSpacesText = RentaZoResourceManager.Instance.GetTrickyString( "HitMeta.Whitespace", null );
      ttPunctuationText = RentaZoResourceManager.Instance.GetTrickyString( "HitMeta.Punctuation", null );
      ttCaseText = RentaZoResourceManager.Instance.GetTrickyString( "HitMeta.Casing", null );
      ttFormatText = RentaZoResourceManager.Instance.GetTrickyString( "HitMeta.Format", null );
      ttFormatFixedText = RentaZoResourceManager.Instance.GetTrickyString( "HitMeta.FormatFixed", null );
      ttTagsText = RentaZoResourceManager.Instance.GetTrickyString( "HitMeta.Tags", null );
      ttTagsFixedText = RentaZoResourceManager.Instance.GetTrickyString( "HitMeta.TagsFixed", null );
      ttNumbersText = RentaZoResourceManager.Instance.GetTrickyString( "HitMeta.Entities", null );
      ttNumbersFixedText = RentaZoResourceManager.Instance.GetTrickyString( "HitMeta.EntitiesFixed", null );

      // Stays subscribed for the control's lifetime; Dispose detaches this handler.
      RentaZo.Controls.Application.UIColorSchemeManager.UIColorSchemeChanged += UIColorSchemeManager_UIColorSchemeChanged;
		}

		/// <summary>
		/// Hooks label_Click onto direct child Labels, found with an 'as' cast that skips panels
		/// and picture boxes.
		/// </summary>
		private void prepareLabelOnClick()
		{
			foreach ( Object o in Controls )
			{
				Label l = o as Label;
				if ( l != null )
				{
					l.Click += label_Click;
				}
			}
		}

		/// <summary>
		/// Clicking a caption or value moves focus to the whole control, because a plain Label
		/// cannot take focus itself.
		/// </summary>
		private void label_Click(Object sender, EventArgs e)
		{
			Focus();
		}

		/// <summary>
		/// Shows a hit embedded in the document: no project/client rows, the State string as the
		/// document, Attributes as custom pairs, and UserName/LastModified as the created line.
		/// Near-exact lamps appear only for a match rate of 95 or more with freckles present.
		/// </summary>
		public void UpdateInfo( EmbeddedFuzzyHit embeddedFuzzyHit )
		{
			if ( embeddedFuzzyHit == null )
			{
				// Hides every lamp and meta row, and setMetaVisible also disposes any custom pairs
				// left from the previous hit, before clearInfo blanks the texts and lays out.
				setLampsVisible( false, false );
				setMetaVisible( false, false );
				clearInfo();
				return;
			}

			// The caption is set again on each call because the corpus overloads switch it to the
			// status caption.
			lblCreated.Text = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.Created", null );

			// Any logo from an earlier plugin or MT hit is dropped, since this hit kind has none.
			pbProviderLogo.Image = null;
			pbProviderLogo.Visible = false;

			NearExactFreckles freckles = embeddedFuzzyHit.NearExactFreckles;
			// The alignment and corrected lamps are shown with off images; the six near-exact
			// lamps appear only when the rate is at least 95 and freckles exist, so 97 with
			// freckles shows them and 97 without hides them.
			setLampsVisible( true, embeddedFuzzyHit.MatchRate >= 95 && freckles != null );
			// Must come before buildCustomMetaLabels: it empties customMetaLabels, and the builder
			// adds nothing while that list is non-empty.
			setMetaVisible( false, true );
			if ( freckles != null )
				setNearExactLamps( freckles );
			setFuzzyInfo( embeddedFuzzyHit );
			buildCustomMetaLabels( embeddedFuzzyHit.Attributes );

			if ( !string.IsNullOrEmpty( embeddedFuzzyHit.State ) )
			{
				// State is used as the document path; the context tooltip is then cleared with
				// empty arguments, so no context from an earlier TM hit remains.
				lblDocVal.Path = embeddedFuzzyHit.State;
			}
			else
			{
				lblDocVal.Path = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.SourceDocNotAvailable", null );
			}

			//Clean the context infotip
			lblDocValTooltipWithContext.SetDisplayItemsForRelativePath( lblDocVal, "", "" );

			// Four combinations: neither value gives an empty text, which makes doLayout hide the
			// created row; only a date gives the local date; only a user gives the name; both give
			// '<local date> (<user>|<role name>)', with the role name looked up in
			// TMRoleNames.RoleNames by Role.
			if ( string.IsNullOrEmpty( embeddedFuzzyHit.UserName ) && embeddedFuzzyHit.LastModified == DateTime.MinValue )
			{
				lblCreatedVal.Text = "";
			}
			else if ( string.IsNullOrEmpty( embeddedFuzzyHit.UserName ) )
			{
				lblCreatedVal.Text = embeddedFuzzyHit.LastModified.ToLocalTime().ToString();
			}
			else if ( embeddedFuzzyHit.LastModified == DateTime.MinValue )
			{
				lblCreatedVal.Text = embeddedFuzzyHit.UserName;
			}
			else
			{
				lblCreatedVal.Text = embeddedFuzzyHit.LastModified.ToLocalTime().ToString() + " (" + embeddedFuzzyHit.UserName + "|" + TMRoleNames.RoleNames[embeddedFuzzyHit.Role] + ")";
			}

			// Layout comes last, after every text is final, because the label widths are taken
			// from PreferredWidth of the current text.
			doLayout();
		}

		/// <summary>
		/// Full TM hit: built-in origin rows from the entry, lamps for corrected and alignment
		/// entries, entry metadata as custom pairs, and the document shown relative to
		/// relativePathBase.
		/// </summary>
		public void UpdateInfo( TMHit tmHit, string relativePathBase )
		{
			if ( tmHit == null )
			{
				setLampsVisible( false, false );
				setMetaVisible( false, false );
				clearInfo();
				return;
			}

			lblCreated.Text = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.Created", null );

			pbProviderLogo.Image = null;
			pbProviderLogo.Visible = false;

			NearExactFreckles freckles = tmHit.NearExactFreckles;
			setLampsVisible( true, tmHit.MatchRate >= 95 && freckles != null );
			setMetaVisible( true, true );

			// Every field below comes from this entry; the corrected and alignment lamps keep
			// their off image unless the entry flag is set.
			TMEntry entry = tmHit.GetEntry();
			if ( entry.IsCorrected )
			{
				// The key must match a name registered in ilLamps; the on image and its tooltip
				// replace the off state left by setLampsVisible.
				pbCorrected.Image = ilLamps.Images["tres-corrected-on.png"];
				toolTip.SetToolTip( pbCorrected, ttCorrectedText );
			}
			if ( entry.FromAlignment )
			{
				pbFromAlign.Image = ilLamps.Images["tres-alignment-on.png"];
				toolTip.SetToolTip( pbFromAlign, ttFromAlignText );
			}

			if ( freckles != null )
				setNearExactLamps( freckles );

			setFuzzyInfo( tmHit );

			lblProVal.Text = entry.ProjectID;
			lblCliVal.Text = entry.ClientID;
			lblDomVal.Text = entry.Domain;
			lblSubVal.Text = entry.Subject;
			
			buildCustomMetaLabels( entry.Metadata );

			if ( !string.IsNullOrEmpty( entry.Document ) )
			{
				// Prefix stripping: Document 'C:\p\docs\a.docx' with base 'C:\p\' gives
				// 'docs\a.docx', while a document outside the base is shown in full. The full path
				// also goes to the context tooltip.
				string relativePath = entry.Document.StartsWith( relativePathBase ) ? entry.Document.Substring( relativePathBase.Length ) : entry.Document;
				lblDocVal.Path = relativePath;
				lblDocValTooltipWithContext.SetDisplayItemsForRelativePath( lblDocVal, relativePath, entry.Document );
			}
			else
			{
				lblDocVal.Path = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.SourceDocNotAvailable", null );

				//Clean the context infotip
				lblDocValTooltipWithContext.SetDisplayItemsForRelativePath( lblDocVal, "", "" );	
			}

			if ( string.IsNullOrEmpty( entry.CreatingUser ) && entry.CreationDate == DateTime.MinValue )
			{
				lblCreatedVal.Text = "";
			}
			else if ( string.IsNullOrEmpty( entry.CreatingUser ) )
			{
				lblCreatedVal.Text = entry.CreationDate.ToLocalTime().ToString();
			}
			else if ( entry.CreationDate == DateTime.MinValue )
			{
				lblCreatedVal.Text = entry.CreatingUser;
			}
			else
			{
				// The role comes from the hit, not the entry; the date is converted to local time
				// as in the embedded overload.
				lblCreatedVal.Text = entry.CreationDate.ToLocalTime().ToString() + " (" + entry.CreatingUser + "|" + TMRoleNames.RoleNames[tmHit.Role] + ")";
			}

			doLayout();
		}

		/// <summary>
		/// Corpus hit: clearInfo and setMetaVisible(false, true) run before the null check, so even
		/// a null hit keeps the doc/status rows enabled and disposes the previous custom pairs.
		/// Keywords and description become the custom pairs, and the created row shows the corpus
		/// status instead.
		/// </summary>
		public void UpdateInfo( CorpusHit corpusHit )
		{
			clearInfo();
			setMetaVisible( false, true );

			if ( corpusHit == null )
			{
				setLampsVisible( false, false );
				return;
			}

			// Same row as the created line, relabeled with the status caption.
			lblCreated.Text = RentaZoResourceManager.Instance.GetTrickyString("Controls.TMHitMeta.Status", null);

			NearExactFreckles freckles = corpusHit.NearExactFreckles;
			// The general lamps stay hidden for corpus hits; the near-exact lamps follow the same
			// rule of 95 or more with freckles.
			setLampsVisible( false, corpusHit.MatchRate >= 95 && freckles != null );
			if ( freckles != null )
				setNearExactLamps( freckles );

			setFuzzyInfo( corpusHit );

			// Runs after setMetaVisible emptied customMetaLabels above, so the keyword pairs are
			// built fresh for this hit.
			BuildKeywordLabelsAndDescription( corpusHit.CorpusRow.Keywords, corpusHit.CorpusRow.Description );

			lblDocVal.Path = corpusHit.CorpusRow.DocumentName;
			//Clean the context infotip
			lblDocValTooltipWithContext.SetDisplayItemsForRelativePath( lblDocVal, "", "" );
			// Status text from getCorpusHitStatusString; an empty result makes doLayout hide the
			// row.
			lblCreatedVal.Text = getCorpusHitStatusString( corpusHit.CorpusRow );

			doLayout();
		}

		/// <summary>
		/// Patched TM hit: fields come from the entry of OriginalTMHit, while the rate, lamps and
		/// role come from the patched hit, and setFuzzyInfo shows both rates as 'original% →
		/// patched%'.
		/// </summary>
		public void UpdateInfo( PatchedTMHit patchedTMHit, string relativePathBase )
		{
			if ( patchedTMHit == null )
			{
				setLampsVisible( false, false );
				setMetaVisible( false, false );
				clearInfo();
				return;
			}

			lblCreated.Text = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.Created", null );

			pbProviderLogo.Image = null;
			pbProviderLogo.Visible = false;

			NearExactFreckles freckles = patchedTMHit.NearExactFreckles;
			setLampsVisible( true, patchedTMHit.MatchRate >= 95 && freckles != null );
			setMetaVisible( true, true );

			TMEntry entry = patchedTMHit.OriginalTMHit.GetEntry();
			if ( entry.IsCorrected )
			{
				pbCorrected.Image = ilLamps.Images["tres-corrected-on.png"];
				toolTip.SetToolTip( pbCorrected, ttCorrectedText );
			}
			if ( entry.FromAlignment )
			{
				pbFromAlign.Image = ilLamps.Images["tres-alignment-on.png"];
				toolTip.SetToolTip( pbFromAlign, ttFromAlignText );
			}

			if ( freckles != null )
				setNearExactLamps( freckles );

			setFuzzyInfo( patchedTMHit );

			lblProVal.Text = entry.ProjectID;
			lblCliVal.Text = entry.ClientID;
			lblDomVal.Text = entry.Domain;
			lblSubVal.Text = entry.Subject;
			buildCustomMetaLabels( entry.Metadata );

			if ( !string.IsNullOrEmpty( entry.Document ) )
			{
				// relativePath goes only to the context tooltip here; the label itself receives
				// the full document path.
				string relativePath = entry.Document.StartsWith( relativePathBase ) ? entry.Document.Substring( relativePathBase.Length ) : entry.Document;
				lblDocVal.Path = entry.Document;
				lblDocValTooltipWithContext.SetDisplayItemsForRelativePath( lblDocVal, relativePath, entry.Document );
			}
			else
			{
				lblDocVal.Path = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.SourceDocNotAvailable", null );
				//Clean the context infotip
				lblDocValTooltipWithContext.SetDisplayItemsForRelativePath( lblDocVal, "", "" );
			}

			if ( string.IsNullOrEmpty( entry.CreatingUser ) && entry.CreationDate == DateTime.MinValue )
			{
				lblCreatedVal.Text = "";
			}
			else if ( string.IsNullOrEmpty( entry.CreatingUser ) )
			{
				lblCreatedVal.Text = entry.CreationDate.ToLocalTime().ToString();
			}
			else if ( entry.CreationDate == DateTime.MinValue )
			{
				lblCreatedVal.Text = entry.CreatingUser;
			}
			else
			{
				lblCreatedVal.Text = entry.CreationDate.ToLocalTime().ToString() + " (" + entry.CreatingUser + "|" + TMRoleNames.RoleNames[patchedTMHit.Role] + ")";
			}

			doLayout();
		}

		/// <summary>
		/// Same flow as the CorpusHit overload, with keywords, description, document and status
		/// read from OriginalCorpusHit.CorpusRow, while the rate and freckles come from the patched
		/// hit.
		/// </summary>
		public void UpdateInfo( PatchedCorpusHit patchedCorpusHit )
		{
			clearInfo();
			setMetaVisible( false, true );

			if ( patchedCorpusHit == null )
			{
				setLampsVisible( false, false );
				return;
			}

			lblCreated.Text = RentaZoResourceManager.Instance.GetTrickyString("Controls.TMHitMeta.Status", null);


			NearExactFreckles freckles = patchedCorpusHit.NearExactFreckles;
			setLampsVisible( false, patchedCorpusHit.MatchRate >= 95 && freckles != null );
			if ( freckles != null )
				setNearExactLamps( freckles );

			setFuzzyInfo( patchedCorpusHit );

			BuildKeywordLabelsAndDescription( patchedCorpusHit.OriginalCorpusHit.CorpusRow.Keywords, patchedCorpusHit.OriginalCorpusHit.CorpusRow.Description );
			lblDocVal.Path = patchedCorpusHit.OriginalCorpusHit.CorpusRow.DocumentName;
			//Clean the context infotip
			lblDocValTooltipWithContext.SetDisplayItemsForRelativePath( lblDocVal, "", "" );
			lblCreatedVal.Text = getCorpusHitStatusString( patchedCorpusHit.OriginalCorpusHit.CorpusRow );

			doLayout();
		}

		/// <summary>
		/// Shows only a count and a source: no lamps, no meta rows, and no match rate, because
		/// clearInfo left that text empty and doLayout then hides it.
		/// </summary>
		public void UpdateInfo( LSCHit lscHit )
		{
			clearInfo();
			setLampsVisible( false, false );
			setMetaVisible( false, false );

			if ( lscHit == null )
			{
				return;
			}

			// The hit-time label is reused for the count; a count of 0 displays '?' and a count of
			// 3 displays '3'.
			lblHitTime.Text = lscHit.HitCount == 0 ? "?" : lscHit.HitCount.ToString();
			// An empty or null SourceTM shows the localized text for multiple TMs.
			if ( !String.IsNullOrEmpty( lscHit.SourceTM ) )
			{
				lblHitSource.Text = lscHit.SourceTM;
			}
			else
			{
				lblHitSource.Text = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.LSCMultipleTMs", null );
			}

			doLayout();
		}

		/// <summary>
		/// Hit from a TM plugin: optional provider logo, built-in rows from the plugin entry, and
		/// no custom metadata pairs.
		/// </summary>
		public void UpdateInfo( TMPluginHit tmPluginHit, System.Drawing.Image providerLogo, string relativePathBase )
		{
			if ( tmPluginHit == null )
			{
				setLampsVisible( false, false );
				setMetaVisible( false, false );
				clearInfo();
				return;
			}

			lblCreated.Text = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.Created", null );

      // A null logo hides the box; otherwise the box takes the logo's size for now, and doLayout
      // rescales it from originalLogoSize.
      if ( providerLogo == null )
      {
        pbProviderLogo.Image = null;
        pbProviderLogo.Visible = false;
      }
      else
      {
        pbProviderLogo.Size = providerLogo.Size;
        pbProviderLogo.Image = providerLogo;
        this.setOriginalLogoSize( providerLogo.Size);
      }

			NearExactFreckles freckles = tmPluginHit.NearExactFreckles;
			setLampsVisible( true, tmPluginHit.MatchRate >= 95 && freckles != null );
			setMetaVisible( true, true );

			if ( freckles != null )
				setNearExactLamps( freckles );

			setFuzzyInfo( tmPluginHit );

			TMPluginEntry entry = tmPluginHit.GetEntry();
			lblProVal.Text = entry.ProjectID;
			lblCliVal.Text = entry.ClientID;
			lblDomVal.Text = entry.Domain;
			lblSubVal.Text = entry.Subject;

			// setFuzzyInfo has already written the converted MinValue as text, so an unset time is
			// blanked here instead.
			if ( tmPluginHit.LastModified == DateTime.MinValue )
			{
				lblHitTime.Text = "";
			}
			if ( !string.IsNullOrEmpty( entry.Document ) )
			{
				string relativePath = entry.Document.StartsWith( relativePathBase ) ? entry.Document.Substring( relativePathBase.Length) : entry.Document;
				lblDocVal.Path = entry.Document;
				lblDocValTooltipWithContext.SetDisplayItemsForRelativePath( lblDocVal, relativePath, entry.Document );
			}
			else
			{
				lblDocVal.Path = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.SourceDocNotAvailable", null );
				//Clean the context infotip
				lblDocValTooltipWithContext.SetDisplayItemsForRelativePath( lblDocVal, "", "" );
			}

			// Same four-way choice of created text as the other overloads, built from the plugin
			// entry.
			if ( string.IsNullOrEmpty( tmPluginHit.GetEntry().CreatingUser ) && tmPluginHit.GetEntry().CreationDate == DateTime.MinValue )
			{
				lblCreatedVal.Text = "";
			}
			else if ( string.IsNullOrEmpty( tmPluginHit.GetEntry().CreatingUser ) )
			{
				lblCreatedVal.Text = tmPluginHit.GetEntry().CreationDate.ToString();
			}
			else if ( tmPluginHit.GetEntry().CreationDate == DateTime.MinValue )
			{
				lblCreatedVal.Text = tmPluginHit.GetEntry().CreatingUser;
			}
			else
			{
				lblCreatedVal.Text = tmPluginHit.GetEntry().CreationDate.ToString() + " (" + tmPluginHit.GetEntry().CreatingUser + "|" + TMRoleNames.RoleNames[tmPluginHit.Role] + ")";
			}

			doLayout();
		}

		/// <summary>
		/// Manual MT hit: everything is cleared and hidden, then only Info, the plugin name and the
		/// logo are shown; both estimate texts are emptied so fillMTQEInfo hides those rows.
		/// </summary>
		public void UpdateInfoManualMT( ManualMachineTranslatableHit mtHit, System.Drawing.Image providerLogo )
		{
			clearInfo();

			setLampsVisible( false, false );
			setMetaVisible( false, false );
			
			if ( mtHit == null )
			{
				return;
			}

			lblMatchRate.Text = "";
			lblHitTime.Text = mtHit.Info ?? string.Empty;
			lblHitSource.Text = mtHit.PluginName;
			// Without a logo the box stays as clearInfo left it, empty and hidden.
			if ( pbProviderLogo != null && providerLogo != null )
			{
				pbProviderLogo.Size = providerLogo.Size;
				pbProviderLogo.Image = providerLogo;
			  this.setOriginalLogoSize( providerLogo.Size);
			}

      lblMtQENameValue.Text = "";
      lblScoreValue.Text = "";

			doLayout();
		}

		/// <summary>
		/// MT hit: the same as the manual case, plus the quality estimate rows when confidence is
		/// positive.
		/// </summary>
		public void UpdateInfoMT( MachineTranslatableHit mtHit, System.Drawing.Image providerLogo )
		{
			clearInfo();

			setLampsVisible( false, false );
			setMetaVisible( false, false );
			
			if ( mtHit == null )
			{
				return;
			}

			lblMatchRate.Text = "";
      // Confidence is a fraction: 0.876 becomes '(87%)' because the int cast truncates 87.6. Zero
      // or a negative value empties both estimate texts, which hides those rows.
      if (mtHit.Confidence <= 0.0d)
      {
        this.lblMtQENameValue.Text = this.lblScoreValue.Text = "";
      }
      else
      {
        this.lblMtQENameValue.Text = mtHit.ConfidenceProviderName;
        this.lblScoreValue.Text = string.Format("({0}%)", (int)(mtHit.Confidence * 100.0d));
      }

			lblHitTime.Text = mtHit.Info ?? string.Empty;
			lblHitSource.Text = mtHit.PluginName;
			if ( pbProviderLogo != null && providerLogo != null )
			{
				pbProviderLogo.Size = providerLogo.Size;
				pbProviderLogo.Image = providerLogo;
        this.setOriginalLogoSize( providerLogo.Size );
			}

			doLayout();
		}

    /// <summary>
    /// Every resize reruns the whole manual layout, since most child positions depend on Width and
    /// Height.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      this.doLayout();
    }

    /// <summary>
    /// Lays out once more after base.OnLoad has raised Load.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      this.doLayout();
    }

    /// <summary>
    /// Works from the bottom up: the gradient strip at the bottom, the rate and user name inside
    /// it, hit time and source just above it, the document and created rows above those, built-in
    /// rows at the top, custom pairs in the gap between, then the MT estimate rows and the logo. A
    /// row is shown only if its computed spot lies inside the control and clear of its neighbours,
    /// so shrinking the control hides rows instead of overlapping them.
    /// </summary>
    private void doLayout()
    {
      // The strip stays on the bottom edge at full width; later rows use gradPanel.Top as their
      // floor.
      gradPanel.Location = new Point(0, Height - gradPanel.Height);
      gradPanel.Width = this.Width;

      // Match rate
      if (lblMatchRate.Text != "")
      {
        // Reached only when the rate text is non-empty; empty rate text (no rate, LSC and MT hits)
        // takes the else branch, which hides the rate and separator and lets the user name run to
        // the right edge.
        lblMatchRate.Visible = true;
        // Preferred width plus 4 pixels, placed flush with the strip's right edge.
        lblMatchRate.Width = lblMatchRate.PreferredWidth + 4;
        lblMatchRate.Location = new Point(gradPanel.Width - lblMatchRate.Width, 0);

        lblUserNameSeparator.Visible = (lblUserName.Text != "");
        lblUserNameSeparator.Width = lblUserNameSeparator.PreferredWidth;
        lblUserNameSeparator.Left = lblMatchRate.Left - lblUserNameSeparator.Width;

        // User name, shortening it if needed
        int preferredWidth = lblUserName.PreferredWidth;
        // The user name ends at the separator; if it would overlap the last visible lamp, its left
        // edge moves right and its width shrinks by the same amount. Example: strip 504, rate 44
        // wide at 460, separator 13 wide at 447, and a name 300 wide gives left 147; with
        // pbNumbers visible its Right is 164, so the shift is 17 and the name becomes 283 wide at
        // 164. A shift larger than the name's width is capped, leaving width 0.
        int left = lblUserNameSeparator.Left - preferredWidth;
        int iconRight1;
        // pbNumbers is the rightmost near-exact lamp and pbCorrected the rightmost general one; if
        // neither is visible there is no icon limit.
        if (pbNumbers.Visible)
        {
          iconRight1 = pbNumbers.Right;
        }
        else if (pbCorrected.Visible)
        {
          iconRight1 = pbCorrected.Right;
        }
        else
        {
          iconRight1 = 0;
        }
        if (iconRight1 > left)
        {
          int shiftRight = iconRight1 - left;
          if (shiftRight > preferredWidth)
          {
            shiftRight = preferredWidth;
          }
          preferredWidth -= shiftRight;
          left += shiftRight;
        }
        // Afterwards the name is shown only if Left >= 0, which in this branch fails only when the
        // separator itself starts left of 0, that is, when the rate and separator together are
        // wider than the strip.
        lblUserName.Width = preferredWidth;
        lblUserName.Left = left;
      }
      else
      {
        lblMatchRate.Visible = false;
        lblUserNameSeparator.Visible = false;

        // User name, shortening it if needed
        int preferredWidth = lblUserName.PreferredWidth;
        // Without a rate the name is right-aligned to the strip edge; the icon check that follows
        // is the same as in the branch above.
        int left = gradPanel.Width - preferredWidth;
        int iconRight1;
        if (pbNumbers.Visible)
        {
          iconRight1 = pbNumbers.Right;
        }
        else if (pbCorrected.Visible)
        {
          iconRight1 = pbCorrected.Right;
        }
        else
        {
          iconRight1 = 0;
        }
        if (iconRight1 > left)
        {
          int shiftRight = iconRight1 - left;
          if (shiftRight > preferredWidth)
          {
            shiftRight = preferredWidth;
          }
          preferredWidth -= shiftRight;
          left += shiftRight;
        }
        lblUserName.Width = preferredWidth;
        lblUserName.Left = left;
      }
      // User name: done
      lblUserName.Visible = (lblUserName.Left >= 0);

      // Source resource
      lblHitSource.Width = lblHitSource.PreferredWidth;
      // The source sits right-aligned 4 pixels above the strip; it is hidden when pushed above the
      // top or past the left edge. The hit time sits at the same height on the left.
      lblHitSource.Location = new Point(this.Width - lblHitSource.Width, gradPanel.Top - lblHitSource.Height - 4);
      lblHitSource.Visible = (lblHitSource.Top >= 0 && !(lblHitSource.Left < 0));

      // Hit analysis
      lblHitTime.Width = lblHitTime.PreferredWidth;
      lblHitTime.Location = new Point(0, gradPanel.Top - lblHitTime.Height - 4);
      lblHitTime.Visible = (lblHitTime.Top >= 0);

      // Project / Client / Domain / Subject
      int half = this.Width / 2;
      // The built-in rows split the width in half, each side holding a caption and then its value,
      // stretched to the half line or to the right edge. With Width 510, half is 255, so a 30-wide
      // 'Pro' caption leaves the value from 30 to 255 and the client caption starts at 255. A row
      // is shown only when builtInVisible is set and its bottom stays above the hit-time row.
      lblCli.Top = lblCliVal.Top = lblPro.Top = lblProVal.Top = 0;
      lblPro.Width = lblPro.PreferredWidth;
      lblProVal.Left = lblPro.Right;
      lblProVal.Width = half - lblProVal.Left;
      lblCli.Width = lblCli.PreferredWidth;
      lblCli.Left = half;
      lblCliVal.Left = lblCli.Right;
      lblCliVal.Width = this.Width - lblCliVal.Left;
      lblCli.Visible = lblCliVal.Visible = lblPro.Visible = lblProVal.Visible = (builtInVisible && lblPro.Bottom <= lblHitTime.Top);

      lblDom.Top = lblDomVal.Top = lblSubVal.Top = lblSub.Top = lblPro.Bottom;
      lblDom.Width = lblDom.PreferredWidth;
      lblDomVal.Left = lblDom.Right;
      lblDomVal.Width = half - lblDomVal.Left;
      lblSub.Width = lblSub.PreferredWidth;
      lblSub.Left = half;
      lblSubVal.Left = lblSub.Right;
      lblSubVal.Width = Width - lblSubVal.Left;
      lblSub.Visible = lblSubVal.Visible = lblDom.Visible = lblDomVal.Visible = (builtInVisible && lblDom.Bottom <= lblHitTime.Top);

      //Doc
      lblDocVal.Top = lblDoc.Top = lblHitTime.Top - lblDoc.Height;
      // The doc row sits directly above the hit-time row and is hidden if it would rise into the
      // domain row or if docCreatedStatusVisible is off.
      lblDoc.Width = lblDoc.PreferredWidth;
      lblDocVal.Left = lblDoc.Right;
      lblDocVal.Width = Width - lblDocVal.Left;
      lblDoc.Visible = lblDocVal.Visible = (docCreatedStatusVisible && lblDoc.Top >= lblDom.Bottom);

      // The free area for custom pairs starts below the lowest visible built-in row (or at 0). It
      // ends above the doc row, or else above the source label, or else just above the strip.
      int emptyAreaTop = 0;
      int emptyAreaBottom = this.gradPanel.Top - 1;

      //Available height will count from under domain/subject
      //until actual doc or the bottom if subject/domain if
      //doc is not visible.
      if (lblDom.Visible)
      {
        emptyAreaTop = this.lblDom.Bottom;
      }
      else if (lblPro.Visible)
      {
        emptyAreaTop = this.lblPro.Bottom;
      }

      //Bottom smaller under the graypanel, so we don't collider with those controls
      if (lblDoc.Visible)
      {
        emptyAreaBottom = this.lblDoc.Top - 1;
      }
      else if (lblHitSource.Visible)
      {
        emptyAreaBottom = this.lblHitSource.Top - 1;
      }

      // Returns the bottom of the last placed pair, or emptyAreaTop when none was placed, so the
      // check below can tell whether any pair is showing.
      emptyAreaBottom = arrangeCustomMetaLabels(emptyAreaTop, emptyAreaBottom, lblDoc.Left);

      //If we show any custom items, then adjust the white box in between
      if (emptyAreaBottom != emptyAreaTop)
      {
        // Two 1-pixel rules frame the custom area, indented by lblDoc.Left on both sides.
        pnlMetaLineTop.Location = new Point(lblDoc.Left, emptyAreaTop);
        pnlMetaLineTop.Size = new Size(this.Width - 2 * pnlMetaLineTop.Left, 1);
        pnlMetaLineBottom.Location = new Point(lblDoc.Left, emptyAreaBottom);
        pnlMetaLineBottom.Size = new Size(this.Width - 2 * pnlMetaLineBottom.Left, 1);
        pnlMetaLineTop.Visible = pnlMetaLineBottom.Visible = true;
      }
      else
      {
        pnlMetaLineTop.Visible = pnlMetaLineBottom.Visible = false;
      }

      //Last modified and Created
      if (docCreatedStatusVisible && lblDoc.Visible && this.lblCreatedVal.Text != "" && emptyAreaBottom + lblCreated.Height < lblDoc.Top)
      {
        // Reached only when the doc row is visible, the created text is non-empty, and there is
        // room between the custom area and the doc row; the created row then goes directly above
        // the doc row.
        lblCreated.Visible = lblCreatedVal.Visible = true;
        lblCreated.Top = lblDoc.Top - lblCreated.Height;
        lblCreatedVal.Top = lblCreated.Top;
        lblCreated.Width = lblCreated.PreferredWidth;
        lblCreatedVal.Left = lblCreated.Right;
        lblCreatedVal.Width = this.Width - lblCreatedVal.Left;
      }
      else
      {
        lblCreated.Visible = lblCreatedVal.Visible = false;
      }

      // The estimate rows use the top-left area of the project/client rows, which the MT overloads
      // hide through setMetaVisible(false, false).
      fillMTQEInfo(half);

      if (pbProviderLogo.Image != null)
      {
        // This is a kind of hacky part. The size of pbProviderLogo is really generous and there is
        // whitespace in both horizontally and vertically to left. For now, I don't use and collider.
        // If we'll bind any items under pbProviderLogo, then we'll need adjust this

        int availableWidth = this.Width - 4;
        // Logo space is the full width minus 4, and the height up to the higher of the source
        // label and the strip, minus 4.
        int availableHeigth = Math.Min(this.lblHitSource.Top, this.gradPanel.Top) - 4;

        // Shrinks by the smaller axis ratio to keep the aspect ratio. Example: original 96x48 into
        // 506x40 gives ratios of about 5.27 and 0.83, so the result is 80x40.
        if( availableWidth < originalLogoSize.Width || availableHeigth < originalLogoSize.Height)
        {
          double xScale = (double)availableWidth / (double)originalLogoSize.Width;
          double yScale = (double)availableHeigth / (double)originalLogoSize.Height;
          double smaller = Math.Min(xScale, yScale);

          pbProviderLogo.Size = new Size( (int)(originalLogoSize.Width * smaller), (int)(originalLogoSize.Height * smaller));
        }
        else
        {
          pbProviderLogo.Size = originalLogoSize;
        }

        // Placed 4 pixels from the right edge and 4 pixels above the source label.
        pbProviderLogo.Location = new System.Drawing.Point( this.Width - pbProviderLogo.Width - 4, lblHitSource.Location.Y - pbProviderLogo.Height - 4);

        // The logo is hidden once both sides fall below the scaled 16 pixels.
        int minSize = DPIHelper.ScaleToHDPI( 16 );
        pbProviderLogo.Visible = pbProviderLogo.Width >= minSize || pbProviderLogo.Height >= minSize;
      }
    }

    /// <summary>
    /// Shows the estimate name and score rows when either text is non-empty, with captions at x 0
    /// and values from a fixed x of 50 up to the half line.
    /// </summary>
    private void fillMTQEInfo(int half)
    {
      if (this.lblMtQENameValue.Text != "" || this.lblScoreValue.Text != "") 
      {
        lblAIQE.Visible = lblMtQENameValue.Visible = true;
        lblAIQE.Top = lblMtQENameValue.Top = 0;
        lblAIQE.Width = lblAIQE.PreferredWidth;
        lblAIQE.Left = 0;
        lblMtQENameValue.Left = 50;
        lblMtQENameValue.Width = half - lblMtQENameValue.Left;

        lblScore.Visible = lblScoreValue.Visible = true;
        lblScore.Top = lblScoreValue.Top = lblAIQE.Bottom;
        lblScore.Width = lblScore.PreferredWidth;
        lblScore.Left = 0;
        lblScoreValue.Left = 50;
        lblScoreValue.Width = half - lblScoreValue.Left;
      }
      else 
      {
        lblAIQE.Visible = lblMtQENameValue.Visible = false;
        lblScore.Visible = lblScoreValue.Visible = false;
      }
    }

    /// <summary>
    /// Normalizes the logo to a height of ScaleToHDPI(48) while keeping its aspect ratio. If that
    /// height is 48, a 120x60 logo becomes 96x48 and a 40x24 logo grows to 80x48. The stored size
    /// is the upper bound that doLayout uses.
    /// </summary>
    private void setOriginalLogoSize(Size size)
    {
      int minSize = DPIHelper.ScaleToHDPI( 48 );
      if (size.Height == minSize)
      {
        this.originalLogoSize = size;
      }
      else
      {
        double scaleRatio = (double)minSize / (double)size.Height;
        this.originalLogoSize = new Size( (int)(size.Width * scaleRatio), (int)(size.Height * scaleRatio));
      }
    }

    /// <summary>
    /// Fits originalLogoSize into width x height while keeping the aspect ratio, using the same
    /// smaller-ratio math as the logo branch of doLayout.
    /// </summary>
    private Size scale(int width, int height)
    {
      double xScale = (double)width / (double)this.originalLogoSize.Width;
      double yScale = (double)height / (double)this.originalLogoSize.Height;
      double smaller = Math.Min(xScale, yScale);
      return new Size ((int)(this.originalLogoSize.Width * smaller), (int)(this.originalLogoSize.Height * smaller));
    }

    /// <summary>
    /// Flows the pairs left to right starting at left, wraps to a new row when a pair does not fit
    /// the remaining width, and hides pairs that would pass bottom. It also resets their text color
    /// on every pass.
    /// </summary>
    private int arrangeCustomMetaLabels(int top, int bottom, int left)
    {
      int emptyAreaTop = top;
      int emptyAreaBottom = emptyAreaTop;
      int leftCurrent = left;

      foreach (var labelPair in customMetaLabels)
      {
        // The inverted scheme has a white background, so pairs get black text; this matches
        // UpdatePanelColors.
        if (RentaZo.Controls.Application.UIColorSchemeManager.UIColorScheme == RentaZo.Controls.Application.UserSettings.UIColorScheme.Inverted)
        {
          labelPair.LblName.ForeColor = Color.White;
          labelPair.LblValue.ForeColor = Color.White;
        }
        else
        {
          labelPair.LblName.ForeColor = Color.Black;
          labelPair.LblValue.ForeColor = Color.Black;
        }

        //If we overflow the vertical boundary, then we skip displaying that meta.
        //Also skip all meta-s, if the control is too narrow
        if (emptyAreaTop + labelPair.LblName.Height > bottom || this.Width < 50)
        {
          // All pairs share one height and emptyAreaTop does not move on a skip, so once this
          // vertical check fails every later pair fails it too. A control narrower than 50 hides
          // every pair.
          labelPair.LblName.Visible = labelPair.LblValue.Visible = false;
          continue;
        }

        //Default is visible, so we change only if we get to that position
        labelPair.LblName.Visible = labelPair.LblValue.Visible = true;

        //Move the label pair to new line if it doesn't fit
        if (labelPair.LblName.Width + labelPair.LblValue.Width > this.Width - leftCurrent)
        {
          // Wrap when name plus value exceed the space to the right of leftCurrent. A wrap that
          // would pass bottom hides this pair, and because emptyAreaTop has already advanced,
          // every following pair is hidden as well. Example: Width 510, left 4, leftCurrent 164,
          // and a 300+250 pair needs 550 > 346, so it wraps.
          emptyAreaTop += labelPair.LblName.Height;
          leftCurrent = left;
          if (emptyAreaTop + labelPair.LblName.Height > bottom)
          {
            labelPair.LblName.Visible = labelPair.LblValue.Visible = false;
            continue;
          }
        }

        //Make sure long values are shortened instead of the whole pair being an ungracious whole
        if (labelPair.LblName.Width + labelPair.LblValue.Width > this.Width)
        {
          // A pair wider than the whole control is narrowed: the value gets the remaining width,
          // but at least 25, and if that still overflows the name gives way. Continuing the
          // example, 550 > 510, so the value becomes 210; a 500-wide name would leave 10, raised
          // to 25, and the name becomes 485.
          int fixWidth = this.Width - labelPair.LblName.Width;
          if (fixWidth < 25)
          {
            fixWidth = 25;
          }
          labelPair.LblValue.Width = fixWidth;
          if (labelPair.LblName.Width + labelPair.LblValue.Width > this.Width)
          {
            labelPair.LblName.Width = this.Width - labelPair.LblValue.Width;
          }
        }

        // Places the pair and moves leftCurrent past it; emptyAreaBottom tracks the bottom of the
        // current row.
        labelPair.LblName.Top = labelPair.LblValue.Top = emptyAreaTop;
        labelPair.LblName.Left = leftCurrent;
        labelPair.LblValue.Left = labelPair.LblName.Right;
        leftCurrent = labelPair.LblValue.Right;
        emptyAreaBottom = labelPair.LblName.Bottom;
      }

      return emptyAreaBottom;
    }

    /// <summary>
    /// Makes one pair per entry, reading 'Key:' and 'Value;', with no ';' after the last value.
    /// Does nothing while pairs from an earlier call remain, so callers must empty the list through
    /// setMetaVisible first. An empty sequence adds no pairs.
    /// </summary>
    private void buildCustomMetaLabels(IEnumerable<KeyValuePair<String, String>> md)
    {
      //There is actually only one place where this list is filled maybe it's too much of trouble

      if (customMetaLabels.Count > 0)
      {
        return;
      }

      // Look-ahead: each pair is added only after MoveNext shows that another follows, so the one
      // left over after the loop is the last. For A=1, B=2 the labels read 'A:' '1;' then 'B:'
      // '2'.
      IEnumerator<KeyValuePair<String, String>> iter = md.GetEnumerator();

      //Operates like Magic! Don't touch it. It iterates like using IEnumerator,
      //but put the last value in a separate place. So we can compare wether we
      //are at the end of the the iteration or not
      if (iter.MoveNext())
      {
        KeyValuePair<String, String> pair = iter.Current;
        while (iter.MoveNext())
        {
          customMetaLabels.Add(new LabelPair(pair.Key + ":", pair.Value + ";", this));
          pair = iter.Current;
        }
        //The last has no ";"
        customMetaLabels.Add(new LabelPair(pair.Key + ":", pair.Value, this));
      }
    }

    /// <summary>
    /// Same labels built from the entry's custom properties by index, using ValueAsString for the
    /// text and adding ';' after all but the last. A PropertyCount of 0 adds nothing.
    /// </summary>
    private void buildCustomMetaLabels(TMEntryMetadata md)
    {
      //There is actually only one place where this list is filled maybe it's too much of trouble

      if (customMetaLabels.Count > 0)
      {
        return;
      }

      for (int i = 0; i != md.PropertyCount; ++i)
      {
        TMCustomProperty prop = md.GetProperty(i);
        String valueAsString = prop.ValueAsString();
        if (i != md.PropertyCount - 1)
        {
          valueAsString += ";";
        }
        customMetaLabels.Add(new LabelPair(prop.Name + ":", valueAsString, this));
      }
    }

    /// <summary>
    /// Keywords become pairs in which only the first carries the keywords caption and the rest have
    /// empty names, so they read as one list; a non-empty description is appended after them. These
    /// labels get control names lblKeywordN/lblKeywordNVal and lblDescription/lblDescriptionVal.
    /// </summary>
    private void BuildKeywordLabelsAndDescription(String[] keywords, String description)
    {
      //There is actually only one place where this list is filled maybe it's too much of trouble

      if (customMetaLabels.Count > 0)
      {
        return;
      }

      for (int i = 0; i != keywords.Length; ++i)
      {
        String str = keywords[i];
        if (i != keywords.Length - 1)
        {
          str += ";";
        }
        // Later keywords keep this empty caption, so they follow the first one without repeating
        // it.
        String name = "";
        if (i == 0)
        {
          name = RentaZoResourceManager.Instance.GetTrickyString("Controls.TMHitMeta.Keywords", null);
        }

        customMetaLabels.Add(new LabelPair(name, str, this, 
                "lblKeyword" + i, "lblKeyword" + i + "Val"));
      }

      if (!String.IsNullOrEmpty(description))
      {
        String name = RentaZoResourceManager.Instance.GetTrickyString("Controls.TMHitMeta.Description", null);
        customMetaLabels.Add(new LabelPair(name, description, this,
          "lblDescription", "lblDescriptionVal"));
      }
    }

    /// <summary>
    /// Applies the scheme colors first, then transparent back colors so that the labels and lamps
    /// show the background behind them; the metadata rules get a fixed gray.
    /// </summary>
    private void initColors()
    {
      UpdatePanelColors(RentaZo.Controls.Application.UIColorSchemeManager.UIColorScheme);

      lblMatchRate.BackColor = Color.Transparent;
      lblUserNameSeparator.BackColor = Color.Transparent;
      lblUserName.BackColor = Color.Transparent;
      pbFromAlign.BackColor = Color.Transparent;
      pbCorrected.BackColor = Color.Transparent;
      pbSpaces.BackColor = Color.Transparent;
      pbPunctuation.BackColor = Color.Transparent;
      pbCase.BackColor = Color.Transparent;
      pbFormat.BackColor = Color.Transparent;
      pbTags.BackColor = Color.Transparent;
      pbNumbers.BackColor = Color.Transparent;
      lblHitSource.BackColor = Color.Transparent;
      lblHitTime.BackColor = Color.Transparent;
      lblCli.BackColor = lblCliVal.BackColor = lblPro.BackColor = lblProVal.BackColor = Color.Transparent;
      lblSub.BackColor = lblSubVal.BackColor = lblDom.BackColor = lblDomVal.BackColor = Color.Transparent;
      lblCreated.BackColor = lblCreatedVal.BackColor = Color.Transparent;
      lblDoc.BackColor = lblDocVal.BackColor = Color.Transparent;
      pnlMetaLineTop.BackColor = pnlMetaLineBottom.BackColor = Color.FromArgb(119, 128, 133);

      this.pbProviderLogo.BackColor = Color.Transparent;
      this.lblAIQE.BackColor = Color.Transparent;
      this.lblMtQENameValue.BackColor = Color.Transparent;
      this.lblScore.BackColor = Color.Transparent;
      this.lblScoreValue.BackColor = Color.Transparent;
    }

    /// <summary>
    /// A scheme change recolors the control right away, without a layout pass.
    /// </summary>
    void UIColorSchemeManager_UIColorSchemeChanged(object sender, RentaZo.Controls.Application.UIColorSchemeChangedMessage e)
    {
      UpdatePanelColors(e.NewValue);
    }

    /// <summary>
    /// Sets the control background and the fore color of every Label directly in Controls,
    /// including custom pairs on the control at the time; labels inside the gradient strip are
    /// children of the strip, not of this control, and keep their own color.
    /// </summary>
    private void UpdatePanelColors(RentaZo.Controls.Application.UserSettings.UIColorScheme colorScheme)
    {
      if (colorScheme == RentaZo.Controls.Application.UserSettings.UIColorScheme.Inverted)
      {
        this.BackColor = Color.White;
        foreach (var control in this.Controls)
        {
          Label lbl = control as Label;
          if (lbl != null)
          {
            lbl.ForeColor = Color.Black;
          }
        }
      }
      else
      {
        this.BackColor = Color.FromArgb(81, 96, 101);
        foreach (var control in this.Controls)
        {
          Label lbl = control as Label;
          if (lbl != null)
          {
            lbl.ForeColor = Color.White;
          }
        }
      }
    }

    /// <summary>
    /// Resets all eight lamps to their off images with no tooltip; general sets the visibility of
    /// the alignment and corrected lamps, and nearExact that of the six others. Callers switch
    /// individual lamps on afterwards, so this call must come first.
    /// </summary>
    private void setLampsVisible(bool general, bool nearExact)
    {
      pbFromAlign.Visible = general;
      pbFromAlign.Image = ilLamps.Images["tres-alignment-off.png"];
      toolTip.SetToolTip( pbFromAlign, string.Empty );
      pbCorrected.Visible = general;
      pbCorrected.Image = ilLamps.Images["tres-corrected-off.png"];
      toolTip.SetToolTip( pbCorrected, string.Empty );
      pbSpaces.Visible = nearExact;
      pbSpaces.Image = ilLamps.Images["tres-spaces-off.png"];
      toolTip.SetToolTip( pbSpaces, string.Empty );
      pbPunctuation.Visible = nearExact;
      pbPunctuation.Image = ilLamps.Images["tres-punctuation-off.png"];
      toolTip.SetToolTip( pbPunctuation, string.Empty );
      pbCase.Visible = nearExact;
      pbCase.Image = ilLamps.Images["tres-case-off.png"];
      toolTip.SetToolTip( pbCase, string.Empty );
      pbFormat.Visible = nearExact;
      pbFormat.Image = ilLamps.Images["tres-formatting-off.png"];
      toolTip.SetToolTip( pbFormat, string.Empty );
      pbTags.Visible = nearExact;
      pbTags.Image = ilLamps.Images["tres-tags-off.png"];
      toolTip.SetToolTip( pbTags, string.Empty );
      pbNumbers.Visible = nearExact;
      pbNumbers.Image = ilLamps.Images["tres-numbers-off.png"];
      toolTip.SetToolTip( pbNumbers, string.Empty );
    }

    /// <summary>
    /// Stores both flags for doLayout, sets the row visibility right away, and removes and disposes
    /// every custom pair, leaving customMetaLabels empty for the next build.
    /// </summary>
    private void setMetaVisible(bool builtInVisible, bool docCreatedStatusVisible)
    {
      this.builtInVisible = builtInVisible;
      this.docCreatedStatusVisible = docCreatedStatusVisible;

      lblPro.Visible = lblProVal.Visible = builtInVisible;
      lblCli.Visible = lblCliVal.Visible = builtInVisible;
      lblDom.Visible = lblDomVal.Visible = builtInVisible;
      lblSub.Visible = lblSubVal.Visible = builtInVisible;

      foreach ( LabelPair p in customMetaLabels )
      {
        Controls.Remove( p.LblName );
        Controls.Remove( p.LblValue );
        p.LblName.Dispose();
        p.LblValue.Dispose();
      }
      customMetaLabels.Clear();
      pnlMetaLineTop.Visible = pnlMetaLineBottom.Visible = false;

      lblDoc.Visible = lblDocVal.Visible = docCreatedStatusVisible;
      lblCreated.Visible = lblCreatedVal.Visible = docCreatedStatusVisible;
    }

    /// <summary>
    /// Returns localized text per HitSource; a source not listed here yields an empty string, which
    /// hides the status row. Alignment sources get a bracketed suffix, as in '&lt;alignment
    /// text&gt; [&lt;finished text&gt;]'.
    /// </summary>
    private string getCorpusHitStatusString( CorpusResultRow crr )
    {
      string s = "";
      if ( crr.HitSource == CorpusHitSources.AlignmentAuto )
      {
        s = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.Status.AlignmentAuto", null );
      }
      else if ( crr.HitSource == CorpusHitSources.AlignmentManual )
      {
        s = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.Status.AlignmentManual", null );
      }
      else if ( crr.HitSource == CorpusHitSources.BiLingConfirmed )
      {
        s = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.Status.BiLingConfirmed", null );
      }
      else if ( crr.HitSource == CorpusHitSources.BiLingProofread )
      {
        s = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.Status.BiLingProofread", null );
      }
      else if ( crr.HitSource == CorpusHitSources.BiLingUnconfirmed )
      {
        s = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.Status.BiLingUnconfirmed", null );
      }
      else if ( crr.HitSource == CorpusHitSources.MonoLing )
      {
        s = RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.Status.MonoLing", null );
      }

      if ( crr.HitSource == CorpusHitSources.AlignmentAuto || crr.HitSource == CorpusHitSources.AlignmentManual )
      {
        s += " [";
        if ( crr.AlignmentFinished )
        {
          s += RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.Status.AlignmentFinished", null );
        }
        else
        {
          s += RentaZoResourceManager.Instance.GetTrickyString( "Controls.TMHitMeta.Status.AlignmentUnfinished", null );
        }
        s += "]";
      }
      return s;
    }

    /// <summary>
    /// Space, punctuation and case light up for any state other than Ok. Format, tags and entities
    /// tell Bad (on image) apart from Fixed (fixed image), and any other state keeps the off image
    /// set by setLampsVisible.
    /// </summary>
    private void setNearExactLamps( NearExactFreckles freckles )
    {
      if ( freckles == null )
        return;

      if ( freckles.Space != NearExactFreckles.FlagStates.Ok )
      {
        pbSpaces.Image = ilLamps.Images["tres-spaces-on.png"];
				toolTip.SetToolTip( pbSpaces, ttSpacesText );
      }
      if ( freckles.Punct != NearExactFreckles.FlagStates.Ok )
      {
        pbPunctuation.Image = ilLamps.Images["tres-punctuation-on.png"];
				toolTip.SetToolTip( pbPunctuation, ttPunctuationText );
      }
      if ( freckles.Case != NearExactFreckles.FlagStates.Ok )
      {
        pbCase.Image = ilLamps.Images["tres-case-on.png"];
				toolTip.SetToolTip( pbCase, ttCaseText );
      }
      if ( freckles.Format == NearExactFreckles.FlagStates.Bad )
      {
        pbFormat.Image = ilLamps.Images["tres-formatting-on.png"];
				toolTip.SetToolTip( pbFormat, ttFormatText );
      }
      if ( freckles.Format == NearExactFreckles.FlagStates.Fixed )
      {
        pbFormat.Image = ilLamps.Images["tres-formatting-fixed.png"];
				toolTip.SetToolTip( pbFormat, ttFormatFixedText );
      }
      if ( freckles.Tags == NearExactFreckles.FlagStates.Bad )
      {
        pbTags.Image = ilLamps.Images["tres-tags-on.png"];
				toolTip.SetToolTip( pbTags, ttTagsText );
      }
      if ( freckles.Tags == NearExactFreckles.FlagStates.Fixed )
      {
        pbTags.Image = ilLamps.Images["tres-tags-fixed.png"];
				toolTip.SetToolTip( pbTags, ttTagsFixedText );
      }
      if ( freckles.Entities == NearExactFreckles.FlagStates.Bad )
      {
        pbNumbers.Image = ilLamps.Images["tres-numbers-on.png"];
				toolTip.SetToolTip( pbNumbers, ttNumbersText );
      }
      if ( freckles.Entities == NearExactFreckles.FlagStates.Fixed )
      {
        pbNumbers.Image = ilLamps.Images["tres-numbers-fixed.png"];
				toolTip.SetToolTip( pbNumbers, ttNumbersFixedText );
      }
    }

    /// <summary>
    /// Fills the strip and the source/time labels shared by all fuzzy hits. A rate of 0 or less
    /// leaves the rate text empty so doLayout hides it, and a PatchedHit shows, for example, '80% →
    /// 92%'. The estimate texts are cleared so fillMTQEInfo hides those rows for non-MT hits.
    /// </summary>
    private void setFuzzyInfo(IFuzzyHit hit)
    {
      if (hit.MatchRate <= 0)
      {
        lblMatchRate.Text = "";
        lblUserName.Text = hit.UserName;
        lblHitSource.Text = hit.SourceResourceName;
      }
      else
      {
        if (hit is PatchedHit)
        {
          //show both input and ouput match rate
          lblMatchRate.Text = (hit as PatchedHit).OriginalMatchRate + "%" + " → " + (hit as PatchedHit).MatchRate + "%";
        }
        else
        {
          lblMatchRate.Text = hit.MatchRate + "%";
        }

        lblUserName.Text = hit.UserName;
        lblHitSource.Text = hit.SourceResourceName;
      }

      // The time is converted to local here; callers that have no meaningful time override this
      // text afterwards.
      lblHitTime.Text = hit.LastModified.ToLocalTime().ToString();

      this.lblMtQENameValue.Text = "";
      this.lblScoreValue.Text = "";
    }

		/// <summary>
		/// Blanks the logo, lamp images and the strip, time and source texts, then lays out; the
		/// meta rows and custom pairs are left to setMetaVisible.
		/// </summary>
		private void clearInfo()
		{
			pbProviderLogo.Image = null;
			pbProviderLogo.Visible = false;
			pbFromAlign.Image = null;
			pbCorrected.Image = null;
			pbSpaces.Image = null;
			pbPunctuation.Image = null;
			pbCase.Image = null;
			pbFormat.Image = null;
			pbTags.Image = null;
			pbNumbers.Image = null;
			lblUserName.Text = "";
			lblMatchRate.Text = "";

			setLampsVisible( false, false );
			lblHitSource.Text = "";
			lblHitTime.Text = "";
			toolTip.SetToolTip( this.lblMatchRate, String.Empty );
			doLayout();
		}

		/// <summary>
		/// Draws three 1-pixel lines in three shades: on the two rows just above the strip and on
		/// the strip's top row.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint( e );

			Graphics g = e.Graphics;
			using ( Pen pen = new Pen( Color.FromArgb( 119, 128, 133 ) ) )
				g.DrawLine( pen, 0, Height - gradPanel.Height - 2, Width, Height - gradPanel.Height - 2 );
			using ( Pen pen = new Pen( Color.FromArgb( 104, 111, 117 ) ) )
				g.DrawLine( pen, 0, Height - gradPanel.Height - 1, Width, Height - gradPanel.Height - 1 );
			using ( Pen pen = new Pen( Color.FromArgb( 33, 38, 44 ) ) )
				g.DrawLine( pen, 0, Height - gradPanel.Height, Width, Height - gradPanel.Height );
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			// Detached whether or not disposing is true, so the scheme manager's event no longer
			// calls into this control.
			RentaZo.Controls.Application.UIColorSchemeManager.UIColorSchemeChanged -= UIColorSchemeManager_UIColorSchemeChanged;
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HitMetaControl));
			this.ilLamps = new System.Windows.Forms.ImageList(this.components);
			this.lblHitSource = new System.Windows.Forms.Label();
			this.lblHitTime = new System.Windows.Forms.Label();
			this.lblPro = new System.Windows.Forms.Label();
			this.lblProVal = new System.Windows.Forms.Label();
			this.lblCliVal = new System.Windows.Forms.Label();
			this.lblCli = new System.Windows.Forms.Label();
			this.lblSubVal = new System.Windows.Forms.Label();
			this.lblSub = new System.Windows.Forms.Label();
			this.lblDomVal = new System.Windows.Forms.Label();
			this.lblDom = new System.Windows.Forms.Label();
			this.pbProviderLogo = new System.Windows.Forms.PictureBox();
			this.lblDoc = new System.Windows.Forms.Label();
			this.lblCreated = new System.Windows.Forms.Label();
			this.lblCreatedVal = new System.Windows.Forms.Label();
			this.pnlMetaLineTop = new System.Windows.Forms.Panel();
			this.pnlMetaLineBottom = new System.Windows.Forms.Panel();
			this.gradPanel = new RentaZo.Controls.GradientPanel();
			this.lblUserNameSeparator = new System.Windows.Forms.Label();
			this.pbNumbers = new System.Windows.Forms.PictureBox();
			this.pbTags = new System.Windows.Forms.PictureBox();
			this.pbFormat = new System.Windows.Forms.PictureBox();
			this.pbCase = new System.Windows.Forms.PictureBox();
			this.pbPunctuation = new System.Windows.Forms.PictureBox();
			this.pbSpaces = new System.Windows.Forms.PictureBox();
			this.pbCorrected = new System.Windows.Forms.PictureBox();
			this.pbFromAlign = new System.Windows.Forms.PictureBox();
			this.lblUserName = new System.Windows.Forms.Label();
			this.lblMatchRate = new System.Windows.Forms.Label();
			this.lblDocVal = new RentaZo.Controls.PathTrimmingLabel();
			this.lblDocValTooltipWithContext = new RentaZo.Controls.PathContextControl(this.components);
      this.lblScoreValue = new System.Windows.Forms.Label();
      this.lblMtQENameValue = new System.Windows.Forms.Label();
      this.lblScore = new System.Windows.Forms.Label();
      this.lblAIQE = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.pbProviderLogo)).BeginInit();
      this.gradPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbNumbers)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbTags)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbFormat)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbCase)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbPunctuation)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbSpaces)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbCorrected)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbFromAlign)).BeginInit();
      this.SuspendLayout();
      // 
      // ilLamps
      // 
      this.ilLamps.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilLamps.ImageStream")));
      this.ilLamps.TransparentColor = System.Drawing.Color.Transparent;
      this.ilLamps.Images.SetKeyName(0, "tres-alignment-off.png");
      this.ilLamps.Images.SetKeyName(1, "tres-alignment-on.png");
      this.ilLamps.Images.SetKeyName(2, "tres-case-off.png");
      this.ilLamps.Images.SetKeyName(3, "tres-case-on.png");
      this.ilLamps.Images.SetKeyName(4, "tres-corrected-off.png");
      this.ilLamps.Images.SetKeyName(5, "tres-corrected-on.png");
      this.ilLamps.Images.SetKeyName(6, "tres-formatting-fixed.png");
      this.ilLamps.Images.SetKeyName(7, "tres-formatting-off.png");
      this.ilLamps.Images.SetKeyName(8, "tres-formatting-on.png");
      this.ilLamps.Images.SetKeyName(9, "tres-numbers-fixed.png");
      this.ilLamps.Images.SetKeyName(10, "tres-numbers-off.png");
      this.ilLamps.Images.SetKeyName(11, "tres-numbers-on.png");
      this.ilLamps.Images.SetKeyName(12, "tres-punctuation-off.png");
      this.ilLamps.Images.SetKeyName(13, "tres-punctuation-on.png");
      this.ilLamps.Images.SetKeyName(14, "tres-spaces-off.png");
      this.ilLamps.Images.SetKeyName(15, "tres-spaces-on.png");
      this.ilLamps.Images.SetKeyName(16, "tres-tags-fixed.png");
      this.ilLamps.Images.SetKeyName(17, "tres-tags-off.png");
      this.ilLamps.Images.SetKeyName(18, "tres-tags-on.png");
      // 
      // lblHitSource
      // 
      this.lblHitSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.lblHitSource.AutoEllipsis = true;
      this.lblHitSource.BackColor = System.Drawing.Color.DarkGray;
      this.lblHitSource.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblHitSource.ForeColor = System.Drawing.Color.White;
      this.lblHitSource.Location = new System.Drawing.Point(396, 72);
      this.lblHitSource.Margin = new System.Windows.Forms.Padding(0);
      this.lblHitSource.Name = "lblHitSource";
      this.lblHitSource.Size = new System.Drawing.Size(112, 16);
      this.lblHitSource.TabIndex = 10;
      this.lblHitSource.Text = "Source resource";
      this.lblHitSource.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lblHitSource.UseMnemonic = false;
      // 
      // lblHitTime
      // 
      this.lblHitTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblHitTime.AutoEllipsis = true;
      this.lblHitTime.BackColor = System.Drawing.Color.DarkGray;
      this.lblHitTime.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblHitTime.ForeColor = System.Drawing.Color.White;
      this.lblHitTime.Location = new System.Drawing.Point(4, 72);
      this.lblHitTime.Margin = new System.Windows.Forms.Padding(0);
      this.lblHitTime.Name = "lblHitTime";
      this.lblHitTime.Size = new System.Drawing.Size(136, 16);
      this.lblHitTime.TabIndex = 11;
      this.lblHitTime.Text = "10/3/2010, 8:09 PM";
      this.lblHitTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblHitTime.UseMnemonic = false;
      // 
      // lblPro
      // 
      this.lblPro.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblPro.AutoEllipsis = true;
      this.lblPro.BackColor = System.Drawing.Color.DarkGray;
      this.lblPro.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblPro.ForeColor = System.Drawing.Color.White;
      this.lblPro.Location = new System.Drawing.Point(4, 0);
      this.lblPro.Margin = new System.Windows.Forms.Padding(0);
      this.lblPro.Name = "lblPro";
      this.lblPro.Size = new System.Drawing.Size(48, 16);
      this.lblPro.TabIndex = 13;
      this.lblPro.Text = "Pro";
      this.lblPro.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblPro.UseMnemonic = false;
      // 
      // lblProVal
      // 
      this.lblProVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblProVal.AutoEllipsis = true;
      this.lblProVal.BackColor = System.Drawing.Color.DarkGray;
      this.lblProVal.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblProVal.ForeColor = System.Drawing.Color.White;
      this.lblProVal.Location = new System.Drawing.Point(56, 0);
      this.lblProVal.Margin = new System.Windows.Forms.Padding(0);
      this.lblProVal.Name = "lblProVal";
      this.lblProVal.Size = new System.Drawing.Size(188, 16);
      this.lblProVal.TabIndex = 14;
      this.lblProVal.Text = "Project";
      this.lblProVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblProVal.UseMnemonic = false;
      // 
      // lblCliVal
      // 
      this.lblCliVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblCliVal.AutoEllipsis = true;
      this.lblCliVal.BackColor = System.Drawing.Color.DarkGray;
      this.lblCliVal.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblCliVal.ForeColor = System.Drawing.Color.White;
      this.lblCliVal.Location = new System.Drawing.Point(320, 0);
      this.lblCliVal.Margin = new System.Windows.Forms.Padding(0);
      this.lblCliVal.Name = "lblCliVal";
      this.lblCliVal.Size = new System.Drawing.Size(188, 16);
      this.lblCliVal.TabIndex = 16;
      this.lblCliVal.Text = "Client";
      this.lblCliVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblCliVal.UseMnemonic = false;
      // 
      // lblCli
      // 
      this.lblCli.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblCli.AutoEllipsis = true;
      this.lblCli.BackColor = System.Drawing.Color.DarkGray;
      this.lblCli.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblCli.ForeColor = System.Drawing.Color.White;
      this.lblCli.Location = new System.Drawing.Point(268, 0);
      this.lblCli.Margin = new System.Windows.Forms.Padding(0);
      this.lblCli.Name = "lblCli";
      this.lblCli.Size = new System.Drawing.Size(48, 16);
      this.lblCli.TabIndex = 15;
      this.lblCli.Text = "Cli";
      this.lblCli.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblCli.UseMnemonic = false;
      // 
      // lblSubVal
      // 
      this.lblSubVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblSubVal.AutoEllipsis = true;
      this.lblSubVal.BackColor = System.Drawing.Color.DarkGray;
      this.lblSubVal.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblSubVal.ForeColor = System.Drawing.Color.White;
      this.lblSubVal.Location = new System.Drawing.Point(320, 16);
      this.lblSubVal.Margin = new System.Windows.Forms.Padding(0);
      this.lblSubVal.Name = "lblSubVal";
      this.lblSubVal.Size = new System.Drawing.Size(188, 16);
      this.lblSubVal.TabIndex = 20;
      this.lblSubVal.Text = "Subject";
      this.lblSubVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblSubVal.UseMnemonic = false;
      // 
      // lblSub
      // 
      this.lblSub.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblSub.AutoEllipsis = true;
      this.lblSub.BackColor = System.Drawing.Color.DarkGray;
      this.lblSub.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblSub.ForeColor = System.Drawing.Color.White;
      this.lblSub.Location = new System.Drawing.Point(268, 16);
      this.lblSub.Margin = new System.Windows.Forms.Padding(0);
      this.lblSub.Name = "lblSub";
      this.lblSub.Size = new System.Drawing.Size(48, 16);
      this.lblSub.TabIndex = 19;
      this.lblSub.Text = "Sub";
      this.lblSub.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblSub.UseMnemonic = false;
      // 
      // lblDomVal
      // 
      this.lblDomVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblDomVal.AutoEllipsis = true;
      this.lblDomVal.BackColor = System.Drawing.Color.DarkGray;
      this.lblDomVal.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblDomVal.ForeColor = System.Drawing.Color.White;
      this.lblDomVal.Location = new System.Drawing.Point(56, 16);
      this.lblDomVal.Margin = new System.Windows.Forms.Padding(0);
      this.lblDomVal.Name = "lblDomVal";
      this.lblDomVal.Size = new System.Drawing.Size(188, 16);
      this.lblDomVal.TabIndex = 18;
      this.lblDomVal.Text = "Domain";
      this.lblDomVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblDomVal.UseMnemonic = false;
      // 
      // lblDom
      // 
      this.lblDom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblDom.AutoEllipsis = true;
      this.lblDom.BackColor = System.Drawing.Color.DarkGray;
      this.lblDom.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblDom.ForeColor = System.Drawing.Color.White;
      this.lblDom.Location = new System.Drawing.Point(4, 16);
      this.lblDom.Margin = new System.Windows.Forms.Padding(0);
      this.lblDom.Name = "lblDom";
      this.lblDom.Size = new System.Drawing.Size(48, 16);
      this.lblDom.TabIndex = 17;
      this.lblDom.Text = "Dom";
      this.lblDom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblDom.UseMnemonic = false;
      // 
      // pbProviderLogo
      // 
      this.pbProviderLogo.BackColor = System.Drawing.Color.Magenta;
      this.pbProviderLogo.Location = new System.Drawing.Point(456, 36);
      this.pbProviderLogo.Name = "pbProviderLogo";
      this.pbProviderLogo.Size = new System.Drawing.Size(51, 15);
      this.pbProviderLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pbProviderLogo.TabIndex = 10;
      this.pbProviderLogo.TabStop = false;
      // 
      // lblDoc
      // 
      this.lblDoc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblDoc.AutoEllipsis = true;
      this.lblDoc.BackColor = System.Drawing.Color.DarkGray;
      this.lblDoc.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblDoc.ForeColor = System.Drawing.Color.White;
      this.lblDoc.Location = new System.Drawing.Point(4, 56);
      this.lblDoc.Margin = new System.Windows.Forms.Padding(0);
      this.lblDoc.Name = "lblDoc";
      this.lblDoc.Size = new System.Drawing.Size(48, 16);
      this.lblDoc.TabIndex = 22;
      this.lblDoc.Text = "Doc";
      this.lblDoc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblDoc.UseMnemonic = false;
      // 
      // lblCreated
      // 
      this.lblCreated.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblCreated.AutoEllipsis = true;
      this.lblCreated.BackColor = System.Drawing.Color.DarkGray;
      this.lblCreated.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblCreated.ForeColor = System.Drawing.Color.White;
      this.lblCreated.Location = new System.Drawing.Point(4, 40);
      this.lblCreated.Margin = new System.Windows.Forms.Padding(0);
      this.lblCreated.Name = "lblCreated";
      this.lblCreated.Size = new System.Drawing.Size(48, 16);
      this.lblCreated.TabIndex = 24;
      this.lblCreated.Text = "Cre/Stat";
      this.lblCreated.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblCreated.UseMnemonic = false;
      // 
      // lblCreatedVal
      // 
      this.lblCreatedVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblCreatedVal.AutoEllipsis = true;
      this.lblCreatedVal.BackColor = System.Drawing.Color.DarkGray;
      this.lblCreatedVal.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblCreatedVal.ForeColor = System.Drawing.Color.White;
      this.lblCreatedVal.Location = new System.Drawing.Point(56, 40);
      this.lblCreatedVal.Margin = new System.Windows.Forms.Padding(0);
      this.lblCreatedVal.Name = "lblCreatedVal";
      this.lblCreatedVal.Size = new System.Drawing.Size(304, 16);
      this.lblCreatedVal.TabIndex = 23;
      this.lblCreatedVal.Text = "Created by/at / Status";
      this.lblCreatedVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblCreatedVal.UseMnemonic = false;
      // 
      // pnlMetaLineTop
      // 
      this.pnlMetaLineTop.BackColor = System.Drawing.Color.Red;
      this.pnlMetaLineTop.Location = new System.Drawing.Point(232, 76);
      this.pnlMetaLineTop.Name = "pnlMetaLineTop";
      this.pnlMetaLineTop.Size = new System.Drawing.Size(84, 2);
      this.pnlMetaLineTop.TabIndex = 25;
      // 
      // pnlMetaLineBottom
      // 
      this.pnlMetaLineBottom.BackColor = System.Drawing.Color.Red;
      this.pnlMetaLineBottom.Location = new System.Drawing.Point(232, 84);
      this.pnlMetaLineBottom.Name = "pnlMetaLineBottom";
      this.pnlMetaLineBottom.Size = new System.Drawing.Size(84, 2);
      this.pnlMetaLineBottom.TabIndex = 26;
      // 
      // gradPanel
      // 
      this.gradPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.gradPanel.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(15)))), ((int)(((byte)(31)))));
      this.gradPanel.BackStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(96)))), ((int)(((byte)(101)))));
      this.gradPanel.Controls.Add(this.lblUserNameSeparator);
      this.gradPanel.Controls.Add(this.pbNumbers);
      this.gradPanel.Controls.Add(this.pbTags);
      this.gradPanel.Controls.Add(this.pbFormat);
      this.gradPanel.Controls.Add(this.pbCase);
      this.gradPanel.Controls.Add(this.pbPunctuation);
      this.gradPanel.Controls.Add(this.pbSpaces);
      this.gradPanel.Controls.Add(this.pbCorrected);
      this.gradPanel.Controls.Add(this.pbFromAlign);
      this.gradPanel.Controls.Add(this.lblUserName);
      this.gradPanel.Controls.Add(this.lblMatchRate);
      this.gradPanel.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.ToBottom;
      this.gradPanel.GradientOrientation = System.Windows.Forms.Orientation.Vertical;
      this.gradPanel.Location = new System.Drawing.Point(4, 92);
      this.gradPanel.Name = "gradPanel";
      this.gradPanel.Size = new System.Drawing.Size(504, 24);
      this.gradPanel.TabIndex = 1;
      // 
      // lblUserNameSeparator
      // 
      this.lblUserNameSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.lblUserNameSeparator.AutoEllipsis = true;
      this.lblUserNameSeparator.BackColor = System.Drawing.Color.DimGray;
      this.lblUserNameSeparator.Font = new System.Drawing.Font("Segoe UI", 9.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblUserNameSeparator.ForeColor = System.Drawing.Color.White;
      this.lblUserNameSeparator.Location = new System.Drawing.Point(411, 0);
      this.lblUserNameSeparator.Margin = new System.Windows.Forms.Padding(0);
      this.lblUserNameSeparator.Name = "lblUserNameSeparator";
      this.lblUserNameSeparator.Size = new System.Drawing.Size(13, 22);
      this.lblUserNameSeparator.TabIndex = 10;
      this.lblUserNameSeparator.Text = "|";
      this.lblUserNameSeparator.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lblUserNameSeparator.UseMnemonic = false;
      // 
      // pbNumbers
      // 
      this.pbNumbers.BackColor = System.Drawing.Color.Magenta;
      this.pbNumbers.Location = new System.Drawing.Point(148, 4);
      this.pbNumbers.Name = "pbNumbers";
      this.pbNumbers.Size = new System.Drawing.Size(16, 16);
      this.pbNumbers.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pbNumbers.TabIndex = 9;
      this.pbNumbers.TabStop = false;
      // 
      // pbTags
      // 
      this.pbTags.BackColor = System.Drawing.Color.Magenta;
      this.pbTags.Location = new System.Drawing.Point(128, 4);
      this.pbTags.Name = "pbTags";
      this.pbTags.Size = new System.Drawing.Size(16, 16);
      this.pbTags.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pbTags.TabIndex = 8;
      this.pbTags.TabStop = false;
      // 
      // pbFormat
      // 
      this.pbFormat.BackColor = System.Drawing.Color.Magenta;
      this.pbFormat.Location = new System.Drawing.Point(108, 4);
      this.pbFormat.Name = "pbFormat";
      this.pbFormat.Size = new System.Drawing.Size(16, 16);
      this.pbFormat.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pbFormat.TabIndex = 7;
      this.pbFormat.TabStop = false;
      // 
      // pbCase
      // 
      this.pbCase.BackColor = System.Drawing.Color.Magenta;
      this.pbCase.Location = new System.Drawing.Point(88, 4);
      this.pbCase.Name = "pbCase";
      this.pbCase.Size = new System.Drawing.Size(16, 16);
      this.pbCase.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pbCase.TabIndex = 6;
      this.pbCase.TabStop = false;
      // 
      // pbPunctuation
      // 
      this.pbPunctuation.BackColor = System.Drawing.Color.Magenta;
      this.pbPunctuation.Location = new System.Drawing.Point(68, 4);
      this.pbPunctuation.Name = "pbPunctuation";
      this.pbPunctuation.Size = new System.Drawing.Size(16, 16);
      this.pbPunctuation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pbPunctuation.TabIndex = 5;
      this.pbPunctuation.TabStop = false;
      // 
      // pbSpaces
      // 
      this.pbSpaces.BackColor = System.Drawing.Color.Magenta;
      this.pbSpaces.Location = new System.Drawing.Point(48, 4);
      this.pbSpaces.Name = "pbSpaces";
      this.pbSpaces.Size = new System.Drawing.Size(16, 16);
      this.pbSpaces.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pbSpaces.TabIndex = 4;
      this.pbSpaces.TabStop = false;
      // 
      // pbCorrected
      // 
      this.pbCorrected.BackColor = System.Drawing.Color.Magenta;
      this.pbCorrected.Location = new System.Drawing.Point(20, 4);
      this.pbCorrected.Name = "pbCorrected";
      this.pbCorrected.Size = new System.Drawing.Size(16, 16);
      this.pbCorrected.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pbCorrected.TabIndex = 3;
      this.pbCorrected.TabStop = false;
      // 
      // pbFromAlign
      // 
      this.pbFromAlign.BackColor = System.Drawing.Color.Magenta;
      this.pbFromAlign.Location = new System.Drawing.Point(0, 4);
      this.pbFromAlign.Name = "pbFromAlign";
      this.pbFromAlign.Size = new System.Drawing.Size(16, 16);
      this.pbFromAlign.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pbFromAlign.TabIndex = 2;
      this.pbFromAlign.TabStop = false;
      // 
      // lblUserName
      // 
      this.lblUserName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.lblUserName.AutoEllipsis = true;
      this.lblUserName.BackColor = System.Drawing.Color.DimGray;
      this.lblUserName.Font = new System.Drawing.Font("Segoe UI", 9.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblUserName.ForeColor = System.Drawing.Color.White;
      this.lblUserName.Location = new System.Drawing.Point(326, 0);
      this.lblUserName.Margin = new System.Windows.Forms.Padding(0);
      this.lblUserName.Name = "lblUserName";
      this.lblUserName.Size = new System.Drawing.Size(82, 22);
      this.lblUserName.TabIndex = 1;
      this.lblUserName.Text = "somebody";
      this.lblUserName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lblUserName.UseMnemonic = false;
      // 
      // lblMatchRate
      // 
      this.lblMatchRate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.lblMatchRate.BackColor = System.Drawing.Color.DimGray;
      this.lblMatchRate.Font = new System.Drawing.Font("Segoe UI", 9.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblMatchRate.ForeColor = System.Drawing.Color.White;
      this.lblMatchRate.Location = new System.Drawing.Point(427, 0);
      this.lblMatchRate.Name = "lblMatchRate";
      this.lblMatchRate.Size = new System.Drawing.Size(75, 24);
      this.lblMatchRate.TabIndex = 0;
      this.lblMatchRate.Text = "100%";
      this.lblMatchRate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lblMatchRate.UseMnemonic = false;
      // 
      // lblDocVal
      // 
      this.lblDocVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblDocVal.AutoEllipsis = true;
      this.lblDocVal.BackColor = System.Drawing.Color.DarkGray;
      this.lblDocVal.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblDocVal.ForeColor = System.Drawing.Color.White;
      this.lblDocVal.Location = new System.Drawing.Point(56, 56);
      this.lblDocVal.Margin = new System.Windows.Forms.Padding(0);
      this.lblDocVal.Name = "lblDocVal";
      this.lblDocVal.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
      this.lblDocVal.Path = null;
      this.lblDocVal.Size = new System.Drawing.Size(304, 16);
      this.lblDocVal.TabIndex = 21;
      this.lblDocVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblDocVal.UseMnemonic = false;
      // 
      // lblScoreValue
      // 
      this.lblScoreValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lblScoreValue.BackColor = System.Drawing.Color.DarkGray;
      this.lblScoreValue.Font = new System.Drawing.Font("Segoe UI", 8.25F);
      this.lblScoreValue.ForeColor = System.Drawing.Color.White;
      this.lblScoreValue.Location = new System.Drawing.Point(415, 53);
      this.lblScoreValue.Name = "lblScoreValue";
      this.lblScoreValue.Size = new System.Drawing.Size(30, 16);
      this.lblScoreValue.TabIndex = 27;
      // 
      // lblMtQENameValue
      // 
      this.lblMtQENameValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lblMtQENameValue.BackColor = System.Drawing.Color.DarkGray;
      this.lblMtQENameValue.Font = new System.Drawing.Font("Segoe UI", 8.25F);
      this.lblMtQENameValue.ForeColor = System.Drawing.Color.White;
      this.lblMtQENameValue.Location = new System.Drawing.Point(415, 40);
      this.lblMtQENameValue.Name = "lblMtQENameValue";
      this.lblMtQENameValue.Size = new System.Drawing.Size(30, 16);
      this.lblMtQENameValue.TabIndex = 30;
      // 
      // lblScore
      // 
      this.lblScore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lblScore.BackColor = System.Drawing.Color.DarkGray;
      this.lblScore.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
      this.lblScore.ForeColor = System.Drawing.Color.White;
      this.lblScore.Location = new System.Drawing.Point(365, 53);
      this.lblScore.Name = "lblScore";
      this.lblScore.Size = new System.Drawing.Size(47, 16);
      this.lblScore.TabIndex = 29;
      this.lblScore.Text = "Score:";
      // 
      // lblAIQE
      // 
      this.lblAIQE.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lblAIQE.BackColor = System.Drawing.Color.DarkGray;
      this.lblAIQE.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
      this.lblAIQE.ForeColor = System.Drawing.Color.White;
      this.lblAIQE.Location = new System.Drawing.Point(365, 40);
      this.lblAIQE.Name = "lblAIQE";
      this.lblAIQE.Size = new System.Drawing.Size(47, 16);
      this.lblAIQE.TabIndex = 28;
      this.lblAIQE.Text = "AIQE:";
      // 
      // HitMetaControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
      this.Controls.Add(this.lblScoreValue);
      this.Controls.Add(this.lblMtQENameValue);
      this.Controls.Add(this.lblScore);
      this.Controls.Add(this.lblAIQE);
      this.Controls.Add(this.pnlMetaLineBottom);
      this.Controls.Add(this.pnlMetaLineTop);
      this.Controls.Add(this.lblCreated);
      this.Controls.Add(this.lblCreatedVal);
      this.Controls.Add(this.lblDoc);
      this.Controls.Add(this.lblDocVal);
      this.Controls.Add(this.pbProviderLogo);
      this.Controls.Add(this.lblSubVal);
      this.Controls.Add(this.lblSub);
      this.Controls.Add(this.lblDomVal);
      this.Controls.Add(this.lblDom);
      this.Controls.Add(this.lblCliVal);
      this.Controls.Add(this.lblCli);
      this.Controls.Add(this.lblProVal);
      this.Controls.Add(this.lblPro);
      this.Controls.Add(this.lblHitTime);
      this.Controls.Add(this.lblHitSource);
      this.Controls.Add(this.gradPanel);
      this.Name = "HitMetaControl";
      this.Size = new System.Drawing.Size(510, 118);
      ((System.ComponentModel.ISupportInitialize)(this.pbProviderLogo)).EndInit();
      this.gradPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pbNumbers)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbTags)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbFormat)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbCase)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbPunctuation)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbSpaces)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbCorrected)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbFromAlign)).EndInit();
      this.ResumeLayout(false);

    }
		#endregion
	}
}
