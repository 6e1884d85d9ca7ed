/*
 * Runs a modeless concordance lookup dialog: the host sets the two static delegates, gets the
 * single form through GetInstance, calls InitCurrentContext with the query strings, languages and
 * settings, then ShowOrActivate. The first activation after InitCurrentContext runs the initial
 * lookup. After that, the Concordance button re-parses the text box and runs it again. Every
 * lookup goes through doConcordance, which calls the lookup delegate and hands the results to
 * fillForm, which merges them into concordanceItems for the grid. The same ConcordanceSettings
 * object is read by the lookup and changed in place by the sort buttons, check boxes and target
 * filter, many of which also write to UserApplicationData. An application-wide message filter
 * sends mouse-wheel messages to the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using Bridarix.EditBox;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Localizer;
using RentaZo.TranslationMemory.Common;
using RentaZo.Activator.Common;
using ConcordanceItem = RentaZo.CoreStructures.ConcordanceItem;
using ConcordanceResult = RentaZo.CoreStructures.ConcordanceResult;
using ConcordanceSettings = RentaZo.CoreStructures.ConcordanceSettings;
using ITMorCorpusEntry = RentaZo.CoreStructures.ITMOrCorpusEntry;
using ConcordanceError = RentaZo.CoreStructures.ConcordanceError;
using CorpusHit = RentaZo.CoreStructures.CorpusHit;
using CorpusResultRow = RentaZo.CoreStructures.CorpusResultRow;
using CharType = RentaZo.CoreStructures.CharType;
using IEditBox = RentaZo.Controls.EditBox.IEditBox;

namespace RentaZo.Controls.Legacy
{
    /// <summary>
    /// Static lookup hook; doConcordance calls it with the parsed query strings, the shared
    /// settings, both language codes and the state of the search-in-target box, and uses the
    /// returned list as concordanceResultList.
    /// </summary>
    public delegate List<ConcordanceResult> GetConcordaceResultListFunc(string[] concordanceString, ConcordanceSettings concordanceSettings, string shortLangCodeSrc, string shortLangCodeTrg, bool searchTarget);
    /// <summary>
    /// Static merge hook; fillForm calls it only when the TM version allows totals and sorting,
    /// passing just the results that have items plus the lookup languages, which are swapped when
    /// searching the target.
    /// </summary>
    public delegate ConcordanceItem[] MergeConcordaceItemsFunc(IEnumerable<ConcordanceResult> diffSourceResults, ConcordanceSettings settings, string srcLang, string trgLang);

	public partial class ConcordanceForm : System.Windows.Forms.Form, IDisposable, IMessageFilter
	{
		private System.Windows.Forms.GroupBox grbSettings;
		private System.Windows.Forms.Button btnGetConc;
		private System.Windows.Forms.NumericUpDown udLimit;

		private System.Windows.Forms.CheckBox chkNumEq;
        private System.Windows.Forms.CheckBox chkCaseSensitive;
		private System.Windows.Forms.RichTextBox txtTarget;
		private System.Windows.Forms.Button btnInsert;
		private System.Windows.Forms.Button btnInsertSelected;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Panel panelGrid;
        private System.ComponentModel.IContainer components;

		/// <summary>
		/// Items shown in the grid, indexed by the grid's ActiveRow in updateTargetText,
		/// UdpateHitInfo and gridChangedHandler; fillForm never leaves it null, so with no hits it
		/// is an empty array.
		/// </summary>
		private ConcordanceItem[] concordanceItems;
        private ISegmentPairSourceControlEx segmentPairSourceControl;
        private ConcordanceGrid concordanceGrid1;
        private Label labelLimit;
        private TextBox txtSource;
        private HitMetaControl hitMeta;
        private Button btnHelp;
        private Label labelTotalHitsVal;
        private Label labelTotalHits;
        private Button btnSortPre;
        private Button btnSortMid;
        private Button btnSortPost;
        private TextBox txtTargetFilter;
        private Label lblTargetFilter;
        private Label lblText;
        private Button preTextButton;
        private CheckBox chkCloseOnInsert;
        private Panel pnlMeta;

        /// <summary>
        /// Single shared dialog handed out by GetInstance; hasBeenShown becomes true at the first
        /// close, and from then on new instances open at the saved size and position.
        /// </summary>
        private static ConcordanceForm instance = null;
        private static bool hasBeenShown = false;


        /// <summary>
        /// Both hooks must be assigned before a lookup with at least one query string, because
        /// doConcordance and fillForm call them without a null check.
        /// </summary>
        public static GetConcordaceResultListFunc GetConcordaceResultList = null;
        public static MergeConcordaceItemsFunc MergeConcordaceItems = null;

        /// <summary>
        /// Same object passed in by InitCurrentContext; the sort, limit, case and numeric handlers
        /// change it in place, so the host's copy sees those changes too.
        /// </summary>
        private ConcordanceSettings settings = null;
		/// <summary>
		/// Raw results of the last lookup; doConcordance replaces it with an empty list when there
		/// is nothing to search, so fillForm can loop over it.
		/// </summary>
		private List<ConcordanceResult> concordanceResultList = null;

		private Font fnt = null;
		private Font boldfnt = null;

        private CheckBox chkAddWildcards;
        private CheckBox chkQuoteSelection;
        private ToolTip toolTip = null;          

        private CheckBox chkSearchTarget;

        private Button postTextButton;
                   
        private string shortLangCodeSrc;
        private string shortLangCodeTrg;

        /// <summary>
        /// Query kept for the deferred first lookup that OnActivated runs.
        /// </summary>
        private string[] initialConcordanceStrings = null;

        /// <summary>
        /// When the search-in-target box is checked, the query language and the result language
        /// swap, so each language check and the merge use the language actually being searched.
        /// </summary>
        private string srcLangCodeForLookup { get { return !chkSearchTarget.Checked ? shortLangCodeSrc : shortLangCodeTrg; } }
        private string trgLangCodeForLookup { get { return !chkSearchTarget.Checked ? shortLangCodeTrg : shortLangCodeSrc; } }

        private bool loaded = false;	// even if OnLoad was called, we don't want to save settings before InitCurrentContext is called
        /// <summary>
        /// Set in OnShown and cleared in OnClosing; ShowOrActivate uses it to decide between Show
        /// and Activate.
        /// </summary>
        private bool shown = false;

        /// <summary>
        /// Geometry copied from the statics in GetInstance and applied in OnLoad, once the designer
        /// layout has been set up.
        /// </summary>
        private Size sizeAfterLoad;
        private Point locationAfterLoad;

        /// <summary>
        /// Size and location of the last dialog closed, kept in statics so they outlive the
        /// disposed instance.
        /// </summary>
        private static Size lastSize;
        private static Point lastLocation;

        /// <summary>
        /// Window set by ShowOrActivate; it is given focus back in OnClosing, so it must be set
        /// before the dialog closes.
        /// </summary>
        private Form myParent = null;

        /// <summary>
        /// Cleared when no segment control is given; fillForm then leaves both insert buttons
        /// disabled even when there are hits.
        /// </summary>
        private bool enableInsert = true;
        /// <summary>
        /// Set by InitCurrentContext and cleared at the first activation, so the initial lookup
        /// runs once for each context.
        /// </summary>
        private bool firstLookup = true;

        public ConcordanceForm()
        {
            InitializeComponent();
            // The filter is added before the designer check, so PreFilterMessage sees every
            // message in the application from construction on.
            System.Windows.Forms.Application.AddMessageFilter(this);
            
            if (DesignHelper.IsDesigning())
            {
                return;
            }

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            this.Disposed += new EventHandler(ConcordanceForm_Disposed);

        }

        /// <summary>
        /// Returns the live instance or builds a new one once the old one is disposed. Closing a
        /// modeless form disposes it, so each open after a close gets a fresh form set to a manual
        /// start position with the saved geometry.
        /// </summary>
        public static ConcordanceForm GetInstance()
        {
            if (instance == null || instance.IsDisposed)
            {
                instance = new ConcordanceForm();
                if (hasBeenShown)
                {
                    instance.StartPosition = FormStartPosition.Manual;
                    instance.sizeAfterLoad = lastSize;
                    instance.locationAfterLoad = lastLocation;
                }
            }

            return instance;
        }

        /// <summary>
        /// The first call shows the form owned by parentForm; while it is already visible, later
        /// calls only bring it to the front.
        /// </summary>
        public void ShowOrActivate(Form parentForm)
        {
            this.myParent = parentForm;
            if (!shown)
            {
                base.Show(parentForm);
            }
            else
            {
                this.Activate();
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            shown = true;
        }

        /// <summary>
        /// Saves the geometry in the statics before the window goes, then marks the dialog as
        /// closed and not shown, so the next GetInstance and ShowOrActivate treat it as new.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            lastSize = this.Size;
            lastLocation = this.Location;
            hasBeenShown = true;
            shown = false;
            // Throws if ShowOrActivate was never called, since myParent stays null.
            myParent.Focus();
        }

        void ConcordanceForm_Disposed(object sender, EventArgs e)
        {
        }


        #region IDisposable Members

        /// <summary>
        /// Re-implements IDisposable.Dispose so it goes straight to Dispose(true); the finalizer
        /// below uses Dispose(false).
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        ~ConcordanceForm()
        {
            Dispose(false);
        }

        #endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
		{
			// Only the managed component container, which owns the tooltip, is released here, and
			// only on the disposing path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
                    components = null;
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Applies language limits to the options for the language being searched. The CJK
        /// languages lose wildcards and quoting, languages without case lose case sensitivity, and
        /// a right-to-left target language turns the target box right to left.
        /// </summary>
        private void initLangSpecificContext()
        {
            // The checks read the lookup language, so toggling search-in-target and calling this
            // again tests the other language.
            if (isCCJK(srcLangCodeForLookup))
            {
                chkAddWildcards.Checked = false;
                chkAddWildcards.Enabled = false;

                chkQuoteSelection.Checked = false;
                chkQuoteSelection.Enabled = false;
            }

            if (isNoCase(srcLangCodeForLookup))
            {
                this.chkCaseSensitive.Checked = false;
                this.chkCaseSensitive.Enabled = false;
            }

            // Compared by LangCode against the library's list of right-to-left languages.
            if (System.Linq.Enumerable.Any(RentaZo.Languages.Language.RTLLanguages, l => l.LangCode == trgLangCodeForLookup))
            {
                this.txtTarget.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            }
        }

        /// <summary>
        /// Sets the context for the next lookup and must run before the form is first activated,
        /// because OnActivated then runs initialConcordanceStrings. It also sets the fonts, the
        /// sort-button mapping and the settings that the sort handlers and fillForm rely on.
        /// </summary>
        public void InitCurrentContext(string[] initialConcordanceStrings, ISegmentPairSourceControlEx segmentPairSourceControl, ConcordanceSettings initSettings, 
            string rtbSelectedText, bool RightToLeftSource, string shortLangCodeSrc, string shortLangCodeTrg,
            RentaZoVersion lowestTMVersion, bool searchTarget)
        {
            ProjectLanguageInfo.SourceLanguage = new RentaZo.Languages.Language(shortLangCodeSrc); ProjectLanguageInfo.TargetLanguage = new RentaZo.Languages.Language(shortLangCodeTrg);
            // Without a segment control there is nowhere to insert, so both insert buttons stay
            // off for this context.
            if (segmentPairSourceControl == null)
            {
                enableInsert = false;
                btnInsert.Enabled = btnInsertSelected.Enabled = false;
            }
            this.initialConcordanceStrings = initialConcordanceStrings;
            this.shortLangCodeSrc = shortLangCodeSrc;
            this.shortLangCodeTrg = shortLangCodeTrg;

            settings = initSettings;

            fnt = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(238)));
            boldfnt = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(238)));

            // Totals, the target filter and the sort buttons need a TM at version 2.1.0 or later;
            // below that fillForm takes the first result's items as they are, with no merge or
            // total.
            if (lowestTMVersion.IsVersionMinimum(new RentaZoVersion(2, 1, 0)))
            {
                txtTargetFilter.Enabled = labelTotalHitsVal.Enabled = true;
                labelTotalHitsVal.Text = "0";

                btnSortMid.Enabled = btnSortPost.Enabled = btnSortPre.Enabled = true;
            }

            else
            {
                txtTargetFilter.Enabled = labelTotalHitsVal.Enabled = false;
                labelTotalHitsVal.Text = "";

                btnSortMid.Enabled = btnSortPost.Enabled = btnSortPre.Enabled = false;
            }

            // With a right-to-left source the preceding text appears on the right, so the
            // right-hand button controls preceding-text sorting and the left-hand one controls
            // following-text sorting.
            if (RightToLeftSource)
            {
                preTextButton = btnSortPost;
                postTextButton = btnSortPre;
            }

            else
            {
                preTextButton = btnSortPre;
                postTextButton = btnSortPost;
            }

            txtSource.Text = rtbSelectedText;
            this.segmentPairSourceControl = segmentPairSourceControl;

            // Setting Checked can fire chkSearchTarget_CheckedChanged; the language codes are
            // already stored, and the explicit call below covers the case where the value does not
            // change.
            chkSearchTarget.Checked = searchTarget;

            initLangSpecificContext();
            // Arms the deferred initial lookup for the next OnActivated.
            this.firstLookup = true;         
        }

        /// <summary>
        /// The loaded flag lets the check-box handlers write preferences only after the form has
        /// loaded; restoring the geometry here takes effect after the designer's size.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.loaded = true;

            if (hasBeenShown)
            {
                this.Size = sizeAfterLoad;
                this.Location = locationAfterLoad;
            }
        }

        /// <summary>
        /// Turns a selected text into query strings and into the text shown in the box, following
        /// the wildcard and quote preferences. For example, with both preferences on and the first
        /// word partly selected, say "hi" there becomes *say hi there, then the items *say*, hi and
        /// there*, and finally one query "*say* hi there*" with the same text in quotes.
        /// </summary>
        public static string[] GetConcordanceStrings(string concordanceString, bool firstWordPartiallySelected, bool lastWordPartiallySelected, string srcLang, out string rtbText)
        {
            string[] concStrings = null;
            // CJK text is passed through whole as a single query, with no wildcards or splitting,
            // to match checkExpression's rule that CJK queries hold no wildcard characters.
            if (isCCJK(srcLang))
            {
                rtbText = concordanceString;
                //the original concordanceString is reserved
                concStrings = new string[1];
                concStrings[0] = concordanceString;
                return concStrings;
            }

            rtbText = string.Empty;
            // Quotes are removed first because the quote preference below decides on its own
            // whether the query is a phrase.
            concordanceString = concordanceString.Replace("\"", "");
            if (firstWordPartiallySelected)
            {
                concordanceString = "*" + concordanceString;
            }
            if (lastWordPartiallySelected)
            {
                concordanceString += "*";
            }
            // Trimming happens after the stars are added, so a star added for a partly selected
            // word stays on its end.
            concordanceString = concordanceString.Trim();

            // Empty or all-space input gives an empty array and empty box text; checkExpression
            // then reports it when the box itself is not empty.
            if (concordanceString == string.Empty)
            {
                concStrings = new string[0];
                rtbText="";
                return concStrings;
            }

            // Only the plain space splits the text; runs of spaces give empty pieces, which are
            // skipped.
            string[] strArr = concordanceString.Split(new char[] { ' ' });
            List<string> items = new List<string>();
            for (int i = 0; i < strArr.Length; i++)
            {
                if (!string.IsNullOrEmpty(strArr[i]))
                {
                    items.Add(strArr[i].Trim());
                }
            }

            List<string> safeItems = new List<string>();
            foreach (string item in items)
            {
                string safeItem = item;    
                // A star is added only to items without one at the end and with at least three
                // letters: *ab stays as it is (length 3), *abc becomes *abc*, ab stays, abc
                // becomes abc*.
                if (UserApplicationData.Instance.ConcAddJokers)
                {
                    if (item.EndsWith("*"))
                    {
                        safeItem = item;
                    }
                    else if (item.StartsWith("*") && item.Length > 3)
                    {
                        safeItem = item + "*";
                    }
                    else if (!item.StartsWith("*") && item.Length > 2)
                    {
                        safeItem = item + "*";
                    }
                    else
                    {
                        safeItem = item;
                    }
                }
                safeItems.Add(safeItem);
            }

            // With quoting on, all items are joined into one phrase query; otherwise each item
            // becomes its own query.
            if (UserApplicationData.Instance.ConcUseQuotes)
            {
                concStrings = new string[] { "" };
                for (int i = 0; i < safeItems.Count; i++)
                {
                    if (i != 0)
                    {
                        concStrings[0] += " ";
                    }
                    concStrings[0] += safeItems[i];
                }
                rtbText = "\"" + concStrings[0] + "\"";
                // Drops a bare pair of quotes so no items leaves the box empty.
                if (rtbText == "\"\"")
                {
                    rtbText = "";
                }
            }
            else
            {
                // Each word is a separate query, and the box shows them joined by single spaces.
                concStrings = new string[safeItems.Count];
                for (int i = 0; i < safeItems.Count; i++)
                {
                    if (i != 0)
                    {
                        rtbText += " ";
                    }
                    concStrings[i] = safeItems[i];
                    rtbText += safeItems[i];
                }
            }

            return concStrings;
        }

        /// <summary>
        /// Compares the first three letters, so zho-CN and jpn both match. Codes of three
        /// characters or fewer are compared whole, and null matches nothing.
        /// </summary>
        private static bool isCCJK(string srcLang)
        {
            string langONly = "";
            // Codes of three characters or fewer skip the Substring, which would otherwise fail
            // for shorter strings.
            if (!String.IsNullOrEmpty(srcLang) && srcLang.Length > 3)
            {
                langONly = srcLang.Substring(0, 3);
            }
            else
            {
                langONly = srcLang;
            }

            if (langONly == "zho" || langONly == "jpn" || langONly == "kor")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Languages that have no letter case: the CJK ones plus Arabic, judged by the same
        /// first-three-letters rule.
        /// </summary>
        private bool isNoCase(string srcLang)
        {
            if (isCCJK(srcLang))
            {
                return true;
            }

            string langONly="";
            if (!String.IsNullOrEmpty(srcLang) && srcLang.Length > 3)
            {
                langONly = srcLang.Substring(0, 3);
            }
            else
            {
                langONly = srcLang;
            }

            if ( langONly == "ara" )
            {
                return true;
            }
            return false;
        }

        void mouseWheelHook_MouseWheel(object sender, MouseEventArgs e)
        {
            concordanceGrid1.OnMouseWheelEvent(e);
        }

        /// <summary>
        /// Gathers the errors from all results, removing duplicates with the same type and query
        /// part, and shows them in one information box instead of one per result.
        /// </summary>
        private void concordanceErrors(List<ConcordanceResult> results)
        {
            List<ConcordanceError> errors = new List<ConcordanceError>();
            foreach (ConcordanceResult res in results)
            {
                if (res.Errors == null || res.Errors.Length == 0)
                {
                    continue;
                }
                // A linear scan of the errors already collected; this is enough for the short
                // lists one lookup returns.
                foreach (ConcordanceError err in res.Errors)
                {
                    bool existing = false;
                    foreach (ConcordanceError errstm in errors)
                    {
                        if (err.ErrorType == errstm.ErrorType && err.QueryPart == errstm.QueryPart)
                        {
                            existing = true;
                            break;
                        }
                    }
                    if (!existing)
                    {
                        errors.Add(err);
                    }
                }
            }

            // Error types other than the three handled below add only a line break to the message.
            if (errors.Count != 0)
            {
                String capt = RentaZoResourceManager.Instance.GetString("Concordance.TooManyResults.Caption");
                String message = RentaZoResourceManager.Instance.GetString("Concordance.TooManyResults.Text1");
                message += "\r\n" + "\r\n";

                foreach (ConcordanceError err in errors)
                {
                    if (err.ErrorType == ConcordanceError.ErrorTypes.TooManyWords)
                    {
                        message += String.Format(RentaZoResourceManager.Instance.GetString("Concordance.TooManyResults.TooManyWords"), err.QueryPart);
                    }
                    else if (err.ErrorType == ConcordanceError.ErrorTypes.TooManySegments)
                    {
                        message += String.Format(RentaZoResourceManager.Instance.GetString("Concordance.TooManyResults.TooManySegs"), err.QueryPart);
                    }
                    else if (err.ErrorType == ConcordanceError.ErrorTypes.Unknown)
                    {
                        if (!String.IsNullOrEmpty(err.QueryPart))
                        {
                            message += String.Format(RentaZoResourceManager.Instance.GetString("Concordance.TooManyResults.Unknown2"), err.QueryPart);
                        }
                        else
                        {
                            message += RentaZoResourceManager.Instance.GetString("Concordance.TooManyResults.Unknown1");
                        }
                    }
                    message += "\r\n";

                }

                message += "\r\n";
                message += RentaZoResourceManager.Instance.GetString("Concordance.TooManyResults.Text2");
                message += "\r\n";
                message += RentaZoResourceManager.Instance.GetString("Concordance.TooManyResults.Text3");
                message += "\r\n";
                message += RentaZoResourceManager.Instance.GetString("Concordance.TooManyResults.Text4");
                


                MessageBox.Show(this, message, capt, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

		/// <summary>
		/// Checks the parsed query before a lookup and shows every problem in one warning; it
		/// returns false, so no lookup runs, when any problem is found. The CJK check uses the
		/// project source code, not the lookup language.
		/// </summary>
		private bool checkExpression(string[] concStrings)
		{
			string message = String.Empty;
            if (isCCJK(shortLangCodeSrc))
            {
                //CJK languages don't have restrictions, but must be complete tokens
                bool containsRegEx = false;
                foreach (string concString in concStrings)
                {
                    if (concString.IndexOfAny(new char[] { '*', '+' }) != -1)
                    {
                        containsRegEx = true;
                        break;
                    }
                }
                if (containsRegEx)
                {
                    message = RentaZoResourceManager.Instance.GetString("Concordance.ExpressionCheck.Check5");
                    message += "\r\n";
                }
            }
            else
            {
                //other languages
                if (concStrings.Length == 0 && txtSource.Text.Length != 0)
                {
                    // Text in the box that yields no query strings, such as only quotes or spaces,
                    // is reported once.
                    message += RentaZoResourceManager.Instance.GetString("Concordance.ExpressionCheck.Check1");
                    message += "\r\n";
                }

                foreach (string concString in concStrings)
                {
                    if (String.IsNullOrEmpty(concString) || String.IsNullOrEmpty(concString.Trim()))
                    {
                        message += RentaZoResourceManager.Instance.GetString("Concordance.ExpressionCheck.Check2");
                        message += "\r\n";
                        continue;
                    }

                    // each concordance string may consist of multiple words
                    string[] words = concString.Split(' ');
                    foreach (string word in words)
                    {
                        if (word.Length == 0)
                        {
                            continue;
                        }

                        // A word that is only a wildcard would match everything, so it is
                        // rejected.
                        if (word == "*" || word == "+")
                        {
                            message += RentaZoResourceManager.Instance.GetString("Concordance.ExpressionCheck.Check3");
                            message += "\r\n";
                            continue;
                        }

                        // Only a wildcard at the start or end counts, and each end takes one
                        // character off the length: *ab* leaves 2 and is rejected, abc* leaves 3
                        // and passes. Words without wildcards are never length-checked.
                        bool startingRegex = (word[0] == '*' || word[0] == '+');
                        bool endingRegex = (word[word.Length - 1] == '*' || word[word.Length - 1] == '+');
                        int wordLenWithJokers = word.Length;
                        if (startingRegex)
                        {
                            wordLenWithJokers -= 1;
                        }

                        if (endingRegex)
                        {
                            wordLenWithJokers -= 1;
                        }

                        if (startingRegex || endingRegex)
                        {
                            if (wordLenWithJokers < 3)
                            {
                                message += String.Format(RentaZoResourceManager.Instance.GetString("Concordance.ExpressionCheck.Check4"), word);
                                message += "\r\n";
                            }
                        }
                    }
                }
            }


			// All messages are joined under a single heading, so the user sees every problem at
			// once.
			if (!String.IsNullOrEmpty(message))
			{
                String capt = RentaZoResourceManager.Instance.GetString("Concordance.ExpressionCheck.Caption");
                String mess = RentaZoResourceManager.Instance.GetString("Concordance.ExpressionCheck.Text1");
                mess += "\r\n" + "\r\n";
                mess += message;
				MessageBox.Show(this, mess, capt, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}			
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Runs a lookup and refreshes the whole form. An empty or null query skips the delegate
		/// and shows an empty result. Focus then goes to the text box when it is empty or nothing
		/// was found, and to the grid otherwise.
		/// </summary>
		private void doConcordance(string[] concStrings)
		{
            if (concStrings == null || concStrings.Length == 0)
            {
                concordanceResultList = new List<ConcordanceResult>();
            }
            else
            {
                // The wait cursor is set while the lookup call runs and is restored when the using
                // block ends.
                using (new CursorChanger(Cursors.WaitCursor))
                {
                    concordanceResultList = GetConcordaceResultList(concStrings, this.settings, shortLangCodeSrc, shortLangCodeTrg, chkSearchTarget.Checked);
                }
            }
            // Errors are shown before fillForm, so the message appears before the grid shows the
            // partial results.
            concordanceErrors(concordanceResultList);

			fillForm();
            concordanceGrid1.ActiveRowChanged += new ActiveRowChangedEventHandler(gridChangedHandler);
            concordanceGrid1_Resize(this, null);

            // The grid source is always non-null after fillForm, so the middle branch fires only
            // when no items were found.
            if (txtSource.Text.Length == 0)
            {
                txtSource.Focus();
            }
            else if (concordanceGrid1.Source != null && concordanceGrid1.Source.Length == 0)
            {
                txtSource.Focus();
            }
            else
            {
                concordanceGrid1.Focus();
            }
		}

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
        }

        /// <summary>
        /// The initial lookup is deferred to the first activation after InitCurrentContext. Pending
        /// window messages are processed twice with short pauses, so the form is drawn before the
        /// blocking lookup starts.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (firstLookup)
            {
                System.Threading.Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();
                this.firstLookup = false;
                doConcordance(this.initialConcordanceStrings);
            }
        }

		/// <summary>
		/// Copies the settings and preferences into the controls, builds concordanceItems from
		/// concordanceResultList and shows the first hit. The controls' change handlers fire here,
		/// and the ones that write preferences are blocked only until OnLoad.
		/// </summary>
		private void fillForm()
		{
            // Setting a NumericUpDown value outside its range throws, so settings.Limit must lie
            // within the designer's range of 1 to 999.
            udLimit.Value = settings.Limit;
            if (chkCaseSensitive.Enabled)
            {
                chkCaseSensitive.Checked = settings.CaseSensitive;
            }
            chkNumEq.Checked = settings.NumericEquivalence;
            if (chkAddWildcards.Enabled)
            {
                chkAddWildcards.Checked = UserApplicationData.Instance.ConcAddJokers;
            }
            if (chkQuoteSelection.Enabled)
            {
                chkQuoteSelection.Checked = UserApplicationData.Instance.ConcUseQuotes;
            }
            chkCloseOnInsert.Checked = UserApplicationData.Instance.ConcCloseOnInsert;

            updateTextOnSortingControls();

            // This label is enabled only for TMs at version 2.1.0 or later, so it also marks
            // whether merging is possible.
            if (labelTotalHitsVal.Enabled)
            {
                List<ConcordanceResult> l = new List<ConcordanceResult>();
                foreach (ConcordanceResult crs in concordanceResultList)
                {
                    if (crs.ResultArr != null && crs.ResultArr.Length > 0)
                    {
                        l.Add(crs);
                    }
                }
                // Results with no items are left out before merging, so the merge hook only sees
                // results that add rows.
                concordanceItems = MergeConcordaceItems(l, settings, 
                    srcLangCodeForLookup, 
                    trgLangCodeForLookup);

                // The total adds up each result's reported hit count, which can be larger than the
                // rows returned. For example, 400 and 700 with a limit of 999 shows 1100 in red.
                int totalHits = 0;
                if (concordanceResultList != null)
                {
                    foreach (ConcordanceResult rslt in concordanceResultList)
                    {
                        totalHits += rslt.TotalResultsNum;
                    }
                }
                labelTotalHitsVal.Text = totalHits.ToString();
                if (totalHits > settings.Limit)
                {
                    labelTotalHitsVal.ForeColor = Color.Red;
                }
                else
                {
                    labelTotalHitsVal.ForeColor = SystemColors.WindowText;
                }
            }
            else
            {
                // Without merging, only the first result's items are shown.
                concordanceItems = concordanceResultList.Count > 0 ? concordanceResultList[0].ResultArr : null;
            }

            if (concordanceItems == null)
            {
                concordanceItems = new ConcordanceItem[0];
            }

            concordanceGrid1.Source = concordanceItems;
			// Row 0 is made active before updateTargetText and UdpateHitInfo, which both index by
			// ActiveRow.
			if (concordanceItems.Length > 0)
			{
                concordanceGrid1.ActiveRow = 0;
                updateTargetText();
                if (enableInsert)
                {
                    btnInsert.Enabled = true;
                    btnInsertSelected.Enabled = true;
                }
                UdpateHitInfo(concordanceItems[concordanceGrid1.ActiveRow].Entry);
                toolTip.SetToolTip(txtSource, "");
            }
			else
			{
				  txtTarget.Text = "";
                  btnInsert.Enabled = false;
                  btnInsertSelected.Enabled = false;
                  // With no hits, the metadata panel is cleared by passing null.
                  hitMeta.UpdateInfo((TMHit)null, null);
            }

            if (txtSource.Text.Length == 0)
            {
                txtSource.Focus();
            }
        }

        /// <summary>
        /// Wraps the active row's entry in a TM hit or corpus hit so the metadata control can show
        /// where it came from. Entries of any other type leave the panel unchanged.
        /// </summary>
        private void UdpateHitInfo(ITMorCorpusEntry entry)
        {
            if (entry is TMEntry)
            {
                TMHit tmh = new TMHit(concordanceItems[concordanceGrid1.ActiveRow].SourceGuid, false,
                    concordanceItems[concordanceGrid1.ActiveRow].SourceName,
                    entry as TMEntry, -1, -1, RentaZo.CoreStructures.UnambiguityCheckResult.Undefined);
                hitMeta.UpdateInfo(tmh, null);
            }
            else if (entry is CorpusResultRow)        
            {
                CorpusHit chit = new CorpusHit(-1, -1,
                    concordanceItems[concordanceGrid1.ActiveRow].SourceName,
                    Guid.Empty,
                    entry as CorpusResultRow);
                hitMeta.UpdateInfo(chit);
            }
        }

		private void btnClose_Click(object sender, System.EventArgs e)
		{
            this.Close();
		}

		/// <summary>
		/// Runs whenever the grid's active row changes and refreshes the target text and metadata
		/// from the new row.
		/// </summary>
		void gridChangedHandler(object o, EventArgs e)
		{
			updateTargetText();
            UdpateHitInfo(concordanceItems[concordanceGrid1.ActiveRow].Entry);
		}

		/// <summary>
		/// Puts the text into the target edit box of the host segment, replacing its current
		/// selection. Nothing happens without a segment control, a target box or text. The dialog
		/// closes afterwards if close-on-insert is checked.
		/// </summary>
		private void insertTextToTranslationGrid(string text)
		{
            if (segmentPairSourceControl == null 
                || segmentPairSourceControl.EbTarget == null 
                || string.IsNullOrEmpty(text))
			{
				return;
			}

            IEditBox eb = segmentPairSourceControl.EbTarget;
			// When the selection start and end are equal, this inserts the text at the caret.
			eb.Replace(eb.SelStart, eb.SelEnd, text);
			if (this.chkCloseOnInsert.Checked)
			{
				this.Close();
			}
		}

		private void btnInsert_Click(object sender, System.EventArgs e)
		{
			insertTextToTranslationGrid(txtTarget.Text);
		}

		/// <summary>
		/// With nothing selected in the target box, this does the same as Insert and inserts the
		/// whole target text.
		/// </summary>
		private void btnInsertSelected_Click(object sender, System.EventArgs e)
		{
			if (txtTarget.SelectedText == "")
			{
				btnInsert_Click(sender, e);
				return;
			}
			insertTextToTranslationGrid(txtTarget.SelectedText);
		}

		/// <summary>
		/// Typed queries are parsed with the quote-aware getConcStrings, not GetConcordanceStrings,
		/// so the preferences are not applied again to text already in the box.
		/// </summary>
		private void btnGetConc_Click(object sender, System.EventArgs e)
		{
            string[] concStrings = getConcStrings(txtSource.Text);
			if (checkExpression(concStrings))
			{
                doConcordance(concStrings);
			}
		}

        /// <summary>
        /// Used to get query strings from custom string.
        /// 1. the space is a split mark unless it is included in a double quote
        /// 2. the nearby double quote would be filtered
        /// 3. the space around the items would be filtered
        /// </summary>
        /// <param name="rtbText"></param>
        /// <returns></returns>
        private string[] getConcStrings(string rtbText)
        {
            // For example, the text "red car" blue gives red car and blue; ab"cd ef" gives abcd
            // ef, because an opening quote does not end the current item. Tabs are not separators
            // for Char.IsSeparator.
            ArrayList concArr = new ArrayList();
            bool isQuote=false;
            string s=String.Empty;
            for (int i = 0; i < rtbText.Length; i++)
            {
                if (rtbText[i]=='\"')
                {
                    if (isQuote)
                    {
                        isQuote=false;
                        if (s.Trim()!=String.Empty)
                        {
                            concArr.Add(s.Trim());
                            s=String.Empty;
                        }
                    }
                    else
                    {
                        isQuote=true;
                    }
                }
                else if (Char.IsSeparator(rtbText[i]))
                {
                    if (isQuote)
                    {
                        s+=rtbText[i];
                    }
                    else
                    {
                        if (s.Trim()!=String.Empty)
                        {
                            concArr.Add(s.Trim());
                            s=String.Empty;
                        }
                    }
                }
                else
                {
                    s+=rtbText[i];
                }
            }
            // With an unclosed quote the rest of the text, spaces included, becomes the last item,
            // and it is added without trimming.
            if (s.Trim()!=String.Empty)
            {
                concArr.Add(s);
            }
            return (string[])concArr.ToArray(typeof(string));
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp(AppDefines.HelpFileName, "Concordance_dialog.html");
        }

        private void ConcordanceForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(null, null);
            }
        }

        /// <summary>
        /// Sizes the header buttons to match the grid's columns: the two text buttons share the
        /// width left after the scroll bar and the middle column, and the length button fills the
        /// middle. For example, a width of 714 with a 14-pixel scroll bar and a MiddleWidth of 20
        /// gives 340, 20 and 340.
        /// </summary>
        private void concordanceGrid1_Resize(object sender, EventArgs e)
        {
            // Integer division drops an odd pixel.
            btnSortPre.Width = btnSortPost.Width = (concordanceGrid1.Width - concordanceGrid1.GetScrollBarWidth() - concordanceGrid1.MiddleWidth) / 2;
            btnSortMid.Left = btnSortPre.Left + btnSortPre.Width;
            btnSortMid.Width = concordanceGrid1.MiddleWidth;
            btnSortPost.Left = btnSortMid.Left + btnSortMid.Width;
        }

        /// <summary>
        /// Shows the sort state on the three header buttons. Exactly one is bold: length when
        /// SortByLength is set, otherwise preceding text when SortPrecedingFirst is set, otherwise
        /// following text. The click handlers read that bold font to tell which key is active.
        /// </summary>
        private void updateTextOnSortingControls()
        {
            btnSortMid.Font = settings.SortByLength ? boldfnt : fnt;
            preTextButton.Font = (settings.SortPrecedingFirst && !settings.SortByLength) ? boldfnt : fnt;
            postTextButton.Font = (settings.SortPrecedingFirst || settings.SortByLength) ? fnt : boldfnt;

            // The preceding-text label shows the sort mode as >> for DIRECT and << otherwise,
            // followed by the localized direction.
            string middle = "<<";
            if (settings.PrecedingSortMode == ConcordanceSettings.SortMode.DIRECT)
            {
                middle = ">>";
            }
            if (settings.PrecedingSortDirection == ConcordanceSettings.SortDirection.ASC)
            {
                middle += RentaZoResourceManager.Instance.GetString("Concordance.Sort.Ascending");
            }
            else
            {
                middle += RentaZoResourceManager.Instance.GetString("Concordance.Sort.Descending");
            }
            preTextButton.Text = middle;
            string right;
            if (settings.FollowingSortDirection == ConcordanceSettings.SortDirection.ASC)
            {
                right = RentaZoResourceManager.Instance.GetString("Concordance.Sort.Ascending");
            }
            else
            {
                right = RentaZoResourceManager.Instance.GetString("Concordance.Sort.Descending");
            }
            postTextButton.Text = right;
            string left = RentaZoResourceManager.Instance.GetString("Concordance.Sort.Length");
            if (settings.LengthSortDirection == ConcordanceSettings.SortDirection.ASC)
            {
                left += "+";
            }
            else
            {
                left += "-";
            }
            btnSortMid.Text = left;
        }

        /// <summary>
        /// Cycles preceding-text sorting through four states in order: ASC REVERSE, DESC REVERSE,
        /// ASC DIRECT, DESC DIRECT, then back to ASC REVERSE.
        /// </summary>
        private void stepPreTextSortMode()
        {
            if (settings.PrecedingSortDirection == ConcordanceSettings.SortDirection.ASC
                && settings.PrecedingSortMode == ConcordanceSettings.SortMode.REVERSE)
            {
                settings.PrecedingSortDirection = ConcordanceSettings.SortDirection.DESC;
                settings.PrecedingSortMode = ConcordanceSettings.SortMode.REVERSE;
            }

            else if (settings.PrecedingSortDirection == ConcordanceSettings.SortDirection.DESC
                && settings.PrecedingSortMode == ConcordanceSettings.SortMode.REVERSE)
            {
                settings.PrecedingSortDirection = ConcordanceSettings.SortDirection.ASC;
                settings.PrecedingSortMode = ConcordanceSettings.SortMode.DIRECT;
            }

            else if (settings.PrecedingSortDirection == ConcordanceSettings.SortDirection.ASC
                && settings.PrecedingSortMode == ConcordanceSettings.SortMode.DIRECT)
            {
                settings.PrecedingSortDirection = ConcordanceSettings.SortDirection.DESC;
                settings.PrecedingSortMode = ConcordanceSettings.SortMode.DIRECT;
            }

            else if (settings.PrecedingSortDirection == ConcordanceSettings.SortDirection.DESC
                && settings.PrecedingSortMode == ConcordanceSettings.SortMode.DIRECT)
            {
                settings.PrecedingSortDirection = ConcordanceSettings.SortDirection.ASC;
                settings.PrecedingSortMode = ConcordanceSettings.SortMode.REVERSE;
            }
        }

        /// <summary>
        /// Following-text sorting only switches between ascending and descending.
        /// </summary>
        private void stepPostTextSortMode()
        {
            if (settings.FollowingSortDirection == ConcordanceSettings.SortDirection.ASC)
            {
                settings.FollowingSortDirection = ConcordanceSettings.SortDirection.DESC;
            }

            else
            {
                settings.FollowingSortDirection = ConcordanceSettings.SortDirection.ASC;
            }
        }

        /// <summary>
        /// Parses the filter box into settings.TargetFilterStrings, splitting at separators outside
        /// quotes. For example, "big dog" cat gives big dog and cat. The list is cleared and
        /// refilled, not replaced, and empty pieces are never added.
        /// </summary>
        private void fillTargetFilter()
        {
            int i = 0;
            bool b = false;
            StringBuilder m = new StringBuilder();

            if (settings.TargetFilterStrings == null)
            {
                settings.TargetFilterStrings = new List<String>();
            }
            else
            {
                settings.TargetFilterStrings.Clear();
            }

            while (i < txtTargetFilter.Text.Length)
            {
                char c = txtTargetFilter.Text[i++];

                // A quote toggles phrase mode and is then treated like a space, so a closing quote
                // triggers the flush check below.
                if (c == '"')
                {
                    b = !b;
                    c = ' ';
                }
                else if (b || !CharType.IsSeparator(c))
                {
                    m.Append(c);
                }

                // The last character also flushes, so a final word without a trailing separator is
                // still added.
                if ((!b && CharType.IsSeparator(c)) || i == txtTargetFilter.Text.Length)
                {

                    if (m.Length > 0)
                    {
                        settings.TargetFilterStrings.Add(m.ToString());
                        m.Remove(0, m.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the active row's other-language segment, which is the source segment for reverse
        /// lookups, and highlights each target-filter string in it without regard to case.
        /// </summary>
        private void updateTargetText()
        {
            ConcordanceItem ci = concordanceItems[concordanceGrid1.ActiveRow];
            ITMorCorpusEntry e = ci.Entry;
            // A missing segment shows as empty text instead of failing.
            RentaZo.CoreStructures.Segment seg = ci.ReverseLookup ? e.SourceSegment : e.TargetSegment;
            string s = (seg == null ? "" : seg.Text.ToString());
            txtTarget.Text = s;
            txtTarget.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10.0f);
            //highlight translation string in transtext

            string lowerForHilight = s.ToLower();
            //reset highlight
            txtTarget.Select(0, s.Length);
            // Any highlight from the previous row is cleared before the new matches are painted.
            txtTarget.SelectionBackColor = this.txtTarget.BackColor;
            txtTarget.Select(0, 0);

            if (settings.TargetFilterStrings != null)
            {
                foreach (String item in settings.TargetFilterStrings)
                {
                    int index = 0;
                    string lowerItem = item.ToLower();
                    // Matching uses lowercased copies, and the start index moves past each match,
                    // so matches never overlap: the filter dog in Dog dog highlights positions 0
                    // and 4. This loop needs non-empty items, which fillTargetFilter provides.
                    while ((index = lowerForHilight.IndexOf(lowerItem, index)) >= 0)
                    {
                        txtTarget.Select(index, item.Length);
                        txtTarget.SelectionBackColor = Color.Salmon;
                        index += item.Length;
                    }
                }
            }
            txtTarget.Select(0, 0);
            txtTarget.SelectionBackColor = this.txtTarget.BackColor;
        }

        /// <summary>
        /// Changing the sort runs the whole lookup again with the box's current text, so the new
        /// settings reach the lookup delegate.
        /// </summary>
        private void reSortResults()
        {
            this.updateTextOnSortingControls();
            this.btnGetConc_Click(this, null);
        }

        /// <summary>
        /// Stores the current sort state in the user preferences, converting the enums to int.
        /// </summary>
        private void saveSortSettings(){
            UserApplicationData.Instance.ConcFollowingSortDirection = (int)settings.FollowingSortDirection;
            UserApplicationData.Instance.ConcLenghtSortDirection = (int)settings.LengthSortDirection;
            UserApplicationData.Instance.ConcPrecedingSortDirection = (int)settings.PrecedingSortDirection;
            UserApplicationData.Instance.ConcPrecedingSortMode = (int)settings.PrecedingSortMode;
            UserApplicationData.Instance.ConcSortByLength = settings.SortByLength;
            UserApplicationData.Instance.ConcSortPrecedingFirst = settings.SortPrecedingFirst;
        }

        /// <summary>
        /// The first click on the length button makes length the active key. Further clicks, once
        /// it is bold, switch the length direction.
        /// </summary>
        private void btnSortMid_Click(object sender, EventArgs e)
        {
            // The bold font, set by updateTextOnSortingControls, is what tells this handler
            // whether the key is already active.
            if (!btnSortMid.Font.Bold)
            {
                settings.SortByLength = true;  
            }
            
            else if (settings.LengthSortDirection == ConcordanceSettings.SortDirection.ASC)
            {
                settings.LengthSortDirection = ConcordanceSettings.SortDirection.DESC;
            }

            else
            {
                settings.LengthSortDirection = ConcordanceSettings.SortDirection.ASC;
            }

            this.saveSortSettings();
            reSortResults();
        }

        /// <summary>
        /// The first click makes this button's text side the active key; later clicks step that
        /// side's mode. Which side it stands for depends on the right-to-left mapping set in
        /// InitCurrentContext.
        /// </summary>
        private void btnSortPre_Click(object sender, EventArgs e)
        {
            if (!btnSortPre.Font.Bold)
            {
                settings.SortByLength = false;
                // This is true in left-to-right layouts, where the left button is the
                // preceding-text button.
                settings.SortPrecedingFirst = btnSortPre == preTextButton;
            }
            else if (btnSortPre == preTextButton)
            {
                stepPreTextSortMode();
            }
            else
            {
                stepPostTextSortMode();
            }

            this.saveSortSettings();
            reSortResults();
        }

        /// <summary>
        /// The mirror of btnSortPre_Click: the right-hand button stands for preceding text only
        /// when the source is right to left.
        /// </summary>
        private void btnSortPost_Click(object sender, EventArgs e)
        {
            if (!btnSortPost.Font.Bold)
            {
                settings.SortByLength = false;
                settings.SortPrecedingFirst = btnSortPre != preTextButton;
            }
            else if (btnSortPre != preTextButton)
            {
                stepPreTextSortMode();
            }
            else
            {
                stepPostTextSortMode();
            }

            this.saveSortSettings();
            reSortResults();
        }

        /// <summary>
        /// Stores the quote preference and updates the box at once. Unchecking removes quotes only
        /// when the text both starts and ends with one. Checking wraps the text only when it is
        /// non-empty and has no quote anywhere.
        /// </summary>
        private void chkQuoteSelection_CheckedChanged(object sender, EventArgs e)
        {
            if (!loaded)
            {
                return;
            }

            UserApplicationData.Instance.ConcUseQuotes = chkQuoteSelection.Checked;
            if (!chkQuoteSelection.Checked)
            {
                // Trim removes every quote at either end, so an extra leading or trailing quote
                // goes too.
                if (this.txtSource.Text.StartsWith("\"") && this.txtSource.Text.EndsWith("\""))
                {
                    this.txtSource.Text = this.txtSource.Text.Trim(new Char[] { '"' });
                }
            }
            else
            {
                // Text that already contains a quote anywhere is left alone.
                if (this.txtSource.Text.IndexOf('"') == -1 && this.txtSource.Text.Length != 0)
                {
                    this.txtSource.Text = "\"" + this.txtSource.Text + "\"";
                }
            }
        }

        private void chkCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (!loaded)
            {
                return;
            }

            UserApplicationData.Instance.ConcCaseSensitive = chkCaseSensitive.Checked;
            settings.CaseSensitive = chkCaseSensitive.Checked;
        }

        /// <summary>
        /// Stores the wildcard preference. Unchecking removes every star from the box, but checking
        /// does not add any; stars are added only when GetConcordanceStrings builds a new query.
        /// </summary>
        private void chkAddWildcards_CheckedChanged(object sender, EventArgs e)
        {
            if (!loaded)
            {
                return;
            }

            UserApplicationData.Instance.ConcAddJokers = chkAddWildcards.Checked;
            // This removes all stars, including ones the user typed.
            if (!chkAddWildcards.Checked)
            {
                this.txtSource.Text = this.txtSource.Text.Replace("*", "");
            }
        }

        /// <summary>
        /// Unlike the other check boxes, this handler is not blocked before load, so the value set
        /// in fillForm is also written back to the preferences.
        /// </summary>
        private void chkNumEq_CheckedChanged(object sender, EventArgs e)
        {
            UserApplicationData.Instance.ConcNumericEquivalence = chkNumEq.Checked;
            settings.NumericEquivalence = chkNumEq.Checked;
        }

        /// <summary>
        /// Both handlers keep settings.Limit and the stored preference in step with the control.
        /// </summary>
        private void udLimit_Leave(object sender, EventArgs e)
        {
            UserApplicationData.Instance.ConcLimit =(int)udLimit.Value;
            settings.Limit = (int)udLimit.Value;
        }

        private void udLimit_ValueChanged(object sender, EventArgs e)
        {
            UserApplicationData.Instance.ConcLimit = (int)udLimit.Value;
            settings.Limit = (int)udLimit.Value;
        }

        private void txtTargetFilter_TextChanged(object sender, EventArgs e)
        {
            fillTargetFilter();
        }

        private void cbCloseOnInsert_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Passes every wheel message in the application to the grid, whichever window it was meant
        /// for, as long as the grid is alive. It returns false so the message is still delivered
        /// normally.
        /// </summary>
        private bool OnFilteredMouseWheelEvent(MouseEventArgs e)
        {
            if (concordanceGrid1 != null && !concordanceGrid1.IsDisposed)
            {
                concordanceGrid1.OnMouseWheelEvent(e);
            }
            return false;
        }

        #region static code

        /// <summary>
        /// Takes bits 16 to 31 of the value: 0x00780000 gives 0x0078, which is 120.
        /// </summary>
        public static ushort HIWORD(IntPtr l)
        {
            return (ushort)(((long)l >> 16) & 0xFFFF);
        }

        public static ushort LOWORD(IntPtr l)
        {
            return (ushort)((long)l & 0xFFFF);
        }
         #endregion

        #region IMessageFilter Members

        /// <summary>
        /// Application-wide filter that catches WM_MOUSEWHEEL and forwards it to the grid; other
        /// messages pass through untouched.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            bool handled = false;
            // Check for the Mouse Wheel message and pass it to the
            // OnFilteredMouseWheelEvent handler.

            if (m.Msg == 0x20a)
            {
                // WM_MOUSEWHEEL

                Point pos = new Point((int)m.LParam.ToInt64());
                // The wheel delta is the high word of WParam read as signed, so 0xFF88 becomes
                // -120, one notch toward the user. The Point built from LParam takes the low word
                // as X and the high word as Y, which are screen coordinates for this message.
                int zDelta = (short)HIWORD(m.WParam);

                MouseEventArgs e = new MouseEventArgs(MouseButtons.None, 0, pos.X, pos.Y, zDelta);
                // The result is set to zero, but because handled stays false the message is still
                // sent to its window.
                m.Result = IntPtr.Zero;

                handled = OnFilteredMouseWheelEvent(e);
            }
            return handled;
        }

        #endregion

        /// <summary>
        /// Switching the search direction changes the lookup language, so the language limits are
        /// checked again.
        /// </summary>
        private void chkSearchTarget_CheckedChanged(object sender, EventArgs e)
        {
            initLangSpecificContext();
        }
    }
}
