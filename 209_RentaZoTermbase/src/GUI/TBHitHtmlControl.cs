/*
 * Renders one termbase hit as HTML and handles the links clicked inside it. EmitHtml fills the
 * entry-wide variables and expands the "tbhit_entry" snippet, and named sub-parts are produced
 * through EmitSubSnippet. emitLangSets expands "tbhit_lang" once per language after setting
 * snippetVars["lang"], and the needs-moderation, terms and language-meta parts read that key to
 * find their language. Every meta line is made by writing "metaName" and "metaValue" into the
 * shared snippetVars and then expanding a meta snippet at once, so the order of writes and
 * expansions matters. Link clicks open the entry image or start an edit and raise EntryEdited when
 * the edit is confirmed.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common;
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Termbase.Common;
// (RentaZo.EuroTermBank, 197: a plug-in above this part; nothing of it is used here)
using System.Windows.Forms;
using RentaZo.Common.ResFx;
using RentaZo.ApplicationFramework;
using RentaZo.Security;
// The older entry model's names (032's BridgeServiceObjects.cs: repeats, out) for the current classes.
using TBHitEx = RentaZo.Termbase.Common.TBHit;
using TBItemEx = RentaZo.Termbase.Common.TBItem;
using TBTermEx = RentaZo.Termbase.Common.TBTerm;

namespace RentaZo.Termbase.GUI
{
    /// <summary>
    /// Html control to show a TBHit wrapper.
    /// </summary>
    public class TBHitHtmlControl : HtmlControl
    {
        /// <summary>
        /// The hit being shown, which may be null; every emit method except EmitHtml reads it
        /// without a null check, so they rely on EmitHtml returning early first.
        /// </summary>
        private TBHitEx tbHit;

        /// <summary>
        /// Backing delegate for EntryEdited; it stays null until a handler is added, which is why
        /// both raise sites test it first.
        /// </summary>
        private EventHandler entryEdited;
        public event EventHandler EntryEdited
        {
            add { entryEdited += value; }
            remove { entryEdited -= value; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="data">TBHitEx object.</param>
        public TBHitHtmlControl(TBHitEx data)
            : base("TBHit")
        {
            this.tbHit = data;
        }

        #region Properties

        /// <summary>
        /// Set-only, so callers can swap the hit without reading it back; the new hit shows up only
        /// when the HTML is emitted again.
        /// </summary>
        public TBHitEx TBHit
        {
            set { this.tbHit = value; }
        }

        #endregion

        #region Vizualization

        /// <summary>
        /// Maps each sub-part name to its emitter; names are compared exactly and case-sensitively,
        /// and any other name goes to the base control.
        /// </summary>
        protected override string EmitSubSnippet(string subPartName)
        {
            if (subPartName == "showImageLink")
            {
                return this.emitShowImageLink();
            }
            else if (subPartName == "entryLevelMetas")
            {
                return this.emitEntryLevelMetas();
            }
            else if (subPartName == "langSets")
            {
                return this.emitLangSets();
            }
            else if (subPartName == "needsModeration")
            {
                return this.emitNeedsModeration();
            }
            else if (subPartName == "terms")
            {
                return this.emitTerms();
            }
            else if (subPartName == "languageLevelMetas")
            {
                return this.emitLanguageLevelMetas();
            }
            else
            {
                return base.EmitSubSnippet(subPartName);
            }
        }

        /// <summary>
        /// The "showImage" id must match the id tested in HandleLinkClick, or clicking the link
        /// would do nothing here.
        /// </summary>
        private string emitShowImageLink()
        {
            if (this.tbHit.Entry.Image != null)
            {
                return "<a href=\"#\" id=\"showImage\">View image</a>";
            }
            return string.Empty;
        }

        /// <summary>
        /// Each non-empty fixed field adds one "tbhit_entrymeta" line in a fixed order (project,
        /// client, domain, subject, note), followed by the custom metas.
        /// </summary>
        private string emitEntryLevelMetas()
        {
            string html = "";

            // metaName and metaValue are overwritten on each step, so GetSnippet must be called
            // before the next field writes them again.
            if (!string.IsNullOrEmpty(this.tbHit.Entry.ProjectID))
            {
                this.snippetVars["metaName"] = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.Project");
                this.snippetVars["metaValue"] = this.EscapeHtml(this.tbHit.Entry.ProjectID);
                html += this.GetSnippet("tbhit_entrymeta");
            }

            if (!string.IsNullOrEmpty(this.tbHit.Entry.ClientID))
            {
                this.snippetVars["metaName"] = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.Client");
                this.snippetVars["metaValue"] = this.EscapeHtml(this.tbHit.Entry.ClientID);
                html += this.GetSnippet("tbhit_entrymeta");
            }

            if (!string.IsNullOrEmpty(this.tbHit.Entry.Domain))
            {
                this.snippetVars["metaName"] = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.Domain");
                this.snippetVars["metaValue"] = this.EscapeHtml(this.tbHit.Entry.Domain);
                html += this.GetSnippet("tbhit_entrymeta");
            }

            if (!string.IsNullOrEmpty(this.tbHit.Entry.Subject))
            {
                this.snippetVars["metaName"] = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.Subject");
                this.snippetVars["metaValue"] = this.EscapeHtml(this.tbHit.Entry.Subject);
                html += this.GetSnippet("tbhit_entrymeta");
            }

            if (!string.IsNullOrEmpty(this.tbHit.Entry.Note))
            {
                this.snippetVars["metaName"] = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.Note");
                this.snippetVars["metaValue"] = this.EscapeHtml(this.tbHit.Entry.Note);
                html += this.GetSnippet("tbhit_entrymeta");
            }

            html += this.getCustomMetasHtml(this.tbHit.Entry.CustomMetas);
            // Only the last "; " is removed, so with "Project: A; Client: B; " the result is
            // "Project: A; Client: B".
            return this.removeLastSemicolon(html);
        }

        /// <summary>
        /// Orders languages as source, then target, then the rest sorted by code; with source "de",
        /// target "en" and other languages "fr" and "cs" the order is de, en, cs, fr.
        /// </summary>
        private string emitLangSets()
        {
            string html = "";
            // The source language is rendered even when it has no terms, while the other languages
            // are included only if they have at least one term.
            html += this.emitLanguage(this.tbHit.SourceLanguage);

            if (this.tbHit.TargetLanguage != null)
            {
                html += this.emitLanguage(this.tbHit.TargetLanguage);
            }

            List<string> otherLanguages = new List<string>();
            foreach (TBItemEx item in this.tbHit.Entry.Languages)
            {
                // A null TargetLanguage never equals a language code, so when there is no target,
                // every language except the source that has terms is listed here.
                if (item.Language != this.tbHit.SourceLanguage && item.Language != this.tbHit.TargetLanguage && item.Terms.Count > 0)
                {
                    otherLanguages.Add(item.Language);
                }
            }

            otherLanguages.Sort();
            foreach (string otherLanguage in otherLanguages)
            {
                html += this.emitLanguage(otherLanguage);
            }

            return html;
        }

        /// <summary>
        /// Setting "lang" just before expanding "tbhit_lang" is what lets the needs-moderation,
        /// terms and language-meta sub-parts inside that snippet know which language to read.
        /// </summary>
        private string emitLanguage(string langCode)
        {
            string html = "";
            this.snippetVars["lang"] = this.tbHit.Entry.Languages[langCode].Language;
            html += this.GetSnippet("tbhit_lang");
            return html;
        }

        /// <summary>
        /// Takes its language from snippetVars["lang"], so it gives the right answer only while a
        /// "tbhit_lang" snippet is being expanded.
        /// </summary>
        private string emitNeedsModeration()
        {
            if (this.tbHit.Entry.Languages[snippetVars["lang"].ToString()].NeedsModeration)
            {
                return "<span class=\"needs-moderation\">[?] </span>";
            }
            return "";
        }

        private string emitTerms()
        {
            string html = "";
            foreach (TBTermEx term in this.tbHit.Entry.Languages[snippetVars["lang"].ToString()].Terms)
            {
                // Each term is followed by a line break, including the last one.
                html = html + this.emitTerm(term) + "<br />";
            }

            return html;
        }

        /// <summary>
        /// Builds the term text (with forbidden marking and hit highlighting) and then appends an
        /// optional bracketed group of term metas.
        /// </summary>
        private string emitTerm(TBTermEx term)
        {
            string html = "";
            string termText = "";

            // The text is escaped before it is wrapped, so only the span markup added here reaches
            // the HTML unescaped.
            if (term.IsForbidden)
            {
                termText = "<span class=\"forbidden-term\">" + this.EscapeHtml(term.Text) + "</span>";
            }
            else
            {
                termText = this.EscapeHtml(term.Text);
            }

            // Because && binds tighter than ||, a term is highlighted when it is the hit's source
            // term in the source language or the hit's target term in the target language; the
            // text comparison is exact.
            if (snippetVars["lang"].ToString() == this.tbHit.SourceLanguage && term.Text == this.tbHit.SourceTerm ||
                snippetVars["lang"].ToString() == this.tbHit.TargetLanguage && term.Text == this.tbHit.TargetTerm)
            {
                html = html + "<span class=\"source-or-target-term\">" + termText + "</span>";
            }
            else
            {
                html += termText;
            }

            // Term metas are collected apart from the term text so that the bracket group is added
            // only when at least one meta exists.
            string metasHtml = "";
            if (!string.IsNullOrEmpty(term.Example))
            {
                this.snippetVars["metaName"] = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.Example");
                this.snippetVars["metaValue"] = this.EscapeHtml(term.Example);
                metasHtml += this.GetSnippet("tbhit_termmeta");
            }

            if (!string.IsNullOrEmpty(term.GrammarPartOfSpeech))
            {
                this.snippetVars["metaName"] = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.GrammarPartOfSpeech");
                // Grammar values go through toLocalizedName first and are escaped after
                // translation.
                this.snippetVars["metaValue"] = this.EscapeHtml(this.toLocalizedName(term.GrammarPartOfSpeech));
                metasHtml += this.GetSnippet("tbhit_termmeta");
            }

            if (!string.IsNullOrEmpty(term.GrammarGender))
            {
                this.snippetVars["metaName"] = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.GrammarGender");
                this.snippetVars["metaValue"] = this.EscapeHtml(this.toLocalizedName(term.GrammarGender));
                metasHtml += this.GetSnippet("tbhit_termmeta");
            }

            if (!string.IsNullOrEmpty(term.GrammarNumber))
            {
                this.snippetVars["metaName"] = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.GrammarNumber");
                this.snippetVars["metaValue"] = this.EscapeHtml(this.toLocalizedName(term.GrammarNumber));
                metasHtml += this.GetSnippet("tbhit_termmeta");
            }

            metasHtml += this.getCustomMetasHtml(term.CustomMetas);

            if (!string.IsNullOrEmpty(metasHtml))
            {
                // For example, "Example: x; Gender: y; " becomes " [Example: x; Gender: y]" after
                // the term.
                return html + "<span class=\"term-level-meta-group\"> [" + this.removeLastSemicolon(metasHtml) + "]</span>";
            }
            else
            {
                return html;
            }
        }

        /// <summary>
        /// Returns a table row holding the definition and custom metas of the current language, or
        /// an empty string when it has neither.
        /// </summary>
        private string emitLanguageLevelMetas()
        {
            string html = "";
            TBItemEx lang = this.tbHit.Entry.Languages[snippetVars["lang"].ToString()];
            // Only the MetaInfos count is tested here, so a language whose custom metas produce no
            // output (such as only false booleans) still gets an empty row.
            if ((string.IsNullOrEmpty(lang.Definition) && lang.CustomMetas.MetaInfos.Count == 0))
            {
                return html;
            }

            html += "<tr><td>&nbsp</td><td class=\"language-level-meta-group\" valign=\"top\">";
            string definition = lang.Definition;
            if (!string.IsNullOrEmpty(definition))
            {
                this.snippetVars["metaName"] = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.Definition");
                this.snippetVars["metaValue"] = this.EscapeHtml(definition);
                html += this.GetSnippet("tbhit_langmeta");
            }

            html += this.getCustomMetasHtml(lang.CustomMetas);
            html += "</td></tr>";
            // The trailing "; " sits before "</td></tr>", and removing the last occurrence still
            // finds it because the closing tags contain no "; ".
            return this.removeLastSemicolon(html);
        }

        /// <summary>
        /// Turns each custom meta into a line using the snippet for the meta's own scope; a null
        /// container gives an empty string, and value types not tested below are skipped.
        /// </summary>
        private string getCustomMetasHtml(TBMetaData metaData)
        {
            string html = "";
            if (metaData == null)
            {
                return html;
            }

            foreach (TBMetaInfo meta in metaData.MetaInfos)
            {
                // The meta name is escaped here, whereas the fixed field names above come straight
                // from the resource manager.
                this.snippetVars["metaName"] = this.EscapeHtml(meta.Name);

                // Plain string, integer and floating-point values are shown through their ToString
                // text.
                if (meta.Value is TBStringValue ||
                    meta.Value is TBIntegerValue ||
                    meta.Value is TBFloatingPointValue)
                {
                    this.snippetVars["metaValue"] = this.EscapeHtml(meta.Value.ValueAsObject.ToString());
                    html += this.getMetaSnippet(meta.Scope);
                }
                else if (meta.Value is TBBooleanValue && (bool)meta.Value.ValueAsObject)
                {
                    // Only true flags reach this point; removing ": " from the expanded snippet
                    // leaves the name alone, and false flags are not shown at all.
                    this.snippetVars["metaValue"] = "";
                    html += this.getMetaSnippet(meta.Scope).Replace(": ", "");
                }
                else if (meta.Value is TBDateTimeValue)
                {
                    // The quoted slashes are literal, so the date always uses "/" whatever the
                    // current culture's date separator is.
                    this.snippetVars["metaValue"] = ((DateTime)meta.Value.ValueAsObject).ToString("MM'/'dd'/'yyyy HH:mm");
                    html += this.getMetaSnippet(meta.Scope);
                }
                else if (meta.Value is TBIntegerVectorValue)
                {
                    string s = "";
                    foreach (int i in meta.Value.ValueAsObject as int[])
                    {
                        s = s + i.ToString() + ", ";
                    }

                    // Dropping the last two characters removes the trailing ", ", so {1, 2, 3}
                    // becomes "1, 2, 3, " and then "1, 2, 3".
                    this.snippetVars["metaValue"] = s.Substring(0, s.Length - 2);
                    html += this.getMetaSnippet(meta.Scope);
                }
            }

            return html;
        }

        /// <summary>
        /// The scope decides which snippet a custom meta uses, so custom metas appear in the layout
        /// for their own level whichever emitter collects them.
        /// </summary>
        private string getMetaSnippet(TBMetaScope scope)
        {
            switch (scope)
            {
                case TBMetaScope.Entry:
                    return this.GetSnippet("tbhit_entrymeta");

                case TBMetaScope.Language:
                    return this.GetSnippet("tbhit_langmeta");

                case TBMetaScope.Term:
                    return this.GetSnippet("tbhit_termmeta");

                // An unknown scope adds nothing, and the metaName and metaValue just written are
                // left unused.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Expects each meta snippet to end with "; " and removes only the last one; text with no
        /// "; " is returned unchanged.
        /// </summary>
        private string removeLastSemicolon(string text)
        {
            if (text.Contains("; "))
            {
                return text.Remove(text.LastIndexOf("; "), 2);
            }
            return text;
        }

        /// <summary>
        /// Converts a value name for custom metainfo dropdowns to a localized string.
        /// </summary>
        /// <param name="value">Value name.</param>
        /// <returns>Localized string or the original one.</returns>
        private string toLocalizedName(string value)
        {
            switch (value)
            {
                case "Noun":
                    return RentaZoResourceManager.Instance.GetString("TermBase.MetaValue.Noun");

                case "Adjective":
                    return RentaZoResourceManager.Instance.GetString("TermBase.MetaValue.Adjective");

                case "Adverb":
                    return RentaZoResourceManager.Instance.GetString("TermBase.MetaValue.Adverb");

                case "Verb":
                    return RentaZoResourceManager.Instance.GetString("TermBase.MetaValue.Verb");

                case "Other":
                    return RentaZoResourceManager.Instance.GetString("TermBase.MetaValue.Other");

                case "Masculine":
                    return RentaZoResourceManager.Instance.GetString("TermBase.MetaValue.Masculine");

                case "Feminine":
                    return RentaZoResourceManager.Instance.GetString("TermBase.MetaValue.Feminine");

                case "Neuter":
                    return RentaZoResourceManager.Instance.GetString("TermBase.MetaValue.Neuter");

                case "Singular":
                    return RentaZoResourceManager.Instance.GetString("TermBase.MetaValue.Singular");

                case "Plural":
                    return RentaZoResourceManager.Instance.GetString("TermBase.MetaValue.Plural");
            }

            // Values without a mapping, such as custom dropdown entries, are returned as they are,
            // and the callers escape them afterwards.
            return value;
        }

        /// <summary>
        /// Returns an empty string while no hit is set; otherwise it fills the entry-wide variables
        /// and expands "tbhit_entry", which pulls in the sub-parts.
        /// </summary>
        protected override string EmitHtml()
        {
            string html = "";
            if (this.tbHit == null)
            {
                return html;
            }

            this.snippetVars["tbName"] = this.EscapeHtml(this.tbHit.SourceTBName);
            // The same literal-slash "MM/dd/yyyy HH:mm" format as date metas, so entry times and
            // meta times look alike.
            this.snippetVars["modified"] = this.EscapeHtml(this.tbHit.Entry.LastModified.ToString("MM'/'dd'/'yyyy HH:mm"));
            this.snippetVars["modifier"] = this.EscapeHtml(this.tbHit.Entry.Modifier);
            html += this.GetSnippet("tbhit_entry");
            return html;
        }
        #endregion

        #region Event handling

        /// <summary>
        /// Returns true for the two links handled here, even when nothing was shown, and passes any
        /// other link id to the base control.
        /// </summary>
        public override bool HandleLinkClick(string linkId, HtmlElementEventArgs e)
        {
            if (linkId == "showImage")
            {
                if (this.tbHit.Entry.Image != null)
                {
                    // The image resource is loaded once on demand from the termbase manager, using
                    // the hit's project info, and is kept loaded on the entry for later clicks.
                    if (!this.tbHit.Entry.Image.IsLoaded)
                    {
                        this.tbHit.Entry.Image.LoadResource(TermbaseManager.Instance.GetSatelliteResource(this.tbHit.Entry.Image.ID,
                            this.tbHit.ProjectInfo));
                    }

                    System.Drawing.Image img = System.Drawing.Image.FromStream(this.tbHit.Entry.Image.Data.ImageBytes);
                    // The using block disposes the dialog after ShowDialog returns.
                    using (ShowImageForm imageForm = new ShowImageForm(img))
                    {
                        imageForm.ShowDialog();
                    }
                }

                return true;
            }
            else if (linkId == "editEntry")
            {
                // Update existence of remote registrations.
                TermbaseManager.Instance.UpdateRemoteRegistrations(new Guid[] { this.tbHit.ProjectInfo.GlobalInfo.Guid },
                    false, true);

                // QTerm termbases are edited through their web page, while all others use the
                // local edit form, opened with the hit's two texts and language pair.
                if (!this.tbHit.ProjectInfo.GlobalInfo.IsQTerm)
                {
                    EditTBEntryForm form = EditTBEntryForm.CreateForEdit(this.tbHit.Entry, this.tbHit.GetText1.Text.ToString(), this.tbHit.GetText2.Text.ToString(),
                        this.tbHit.SourceLanguage, this.tbHit.TargetLanguage, this.tbHit.ProjectInfo);
                    // The event is raised only when the dialog ends with OK, and it always passes
                    // null event arguments.
                    if (form.ShowDialog() == DialogResult.OK && this.entryEdited != null)
                    {
                        this.entryEdited(this, null);
                    }
                }
                else
                {
                    // The web page now signs in through the server's address (as 022's TranslationControl calls it).
                    if (QTermWebBrowserForm.ShowEditEntryPage(this.tbHit.QTermWebAddress, this.tbHit.ProjectInfo.Guid,
                        this.tbHit.SourceTBName, this.tbHit.Entry.ID,
                        this.tbHit.SourceLanguage, this.tbHit.TargetLanguage,
                        this.tbHit.ProjectInfo.GlobalInfo.Url, null)
                        && this.entryEdited != null)
                    { 
                        // Here the event is raised only when ShowEditEntryPage returns true, so
                        // subscribers get the same signal for either edit path.
                        this.entryEdited(this, null);
                    }
                }

                return true;
            }

            return base.HandleLinkClick(linkId, e);
        }

        #endregion
    }
}
