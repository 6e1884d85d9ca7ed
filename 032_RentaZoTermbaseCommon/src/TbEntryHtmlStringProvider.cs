/*
 * Supplies the localized labels that the termbase HTML formatters print, with one read-only
 * property per label. Each getter asks the shared RentaZoResourceManager for its resource key on
 * every read, and nothing is cached here. Keys under PrettyHTML hold link and header texts. Keys
 * under EntryHistory.Meta hold names of built-in metas, and keys under MetaValue hold their
 * display values.
 */
using RentaZo.Common;

namespace RentaZo.Termbase.Common
{
	public class TbEntryHtmlStringProvider : ITBEntryHtmlStringProvider 
	{
        #region ITBEntryHtmlStringProvider
		public string LinkTextEdit
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.PrettyHTML.LinkEdit"); }
		}

		public string LinkTextImage
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.PrettyHTML.LinkImage"); }
		}

		public string LinkTextTopics
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.PrettyHTML.LinkTopics"); }
		}
		public string LinkTextAddTopic
		{
            get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.PrettyHTML.LinkAddTopic"); }
		}

		public string EntryId
		{
            get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.PrettyHTML.EntryId"); }
		}

		/// <summary>
		/// The inline formatter reads this for the label before the modification date. By then
		/// labels the modifier name that follows it.
		/// </summary>
		public string Modified
		{
            get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.PrettyHTML.Modified"); }
		}

		public string Created
		{
            get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.PrettyHTML.Created"); }
		}

		public string By
		{
            get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.PrettyHTML.By"); }
		}

		public string DiscussionsHeader
		{
            get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.PrettyHTML.DiscussionsHeader"); }
		}

		/// <summary>
		/// Display names for built-in metas, read from EntryHistory.Meta keys.
		/// </summary>
		public string MetaProject
		{
            get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.Project"); }
		}
		public string MetaClient
		{
            get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.Client"); }
		}
		public string MetaDomain
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.Domain"); }
		}
		public string MetaSubject
		{
            get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.Subject"); }
		}
		public string MetaNote
		{
            get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.Note"); }
		}

		// Predefined termbase entry metadata.
		public string MetaDefinition
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.Definition"); }
		}

		// Predefined termbase entry metadata.
		public string MetaExample
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.Example"); }
		}
		// Predefined termbase entry metadata.
		public string MetaGrammarPartOfSpeech
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.GrammarPartOfSpeech"); }
		}

		/// <summary>
		/// Part-of-speech values, read from MetaValue keys like the gender and number values below.
		/// </summary>
		public string MetaValueNoun
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Noun"); }
		}
		public string MetaValueAdjective
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Adjective"); }
		}
		public string MetaValueAdverb
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Adverb"); }
		}
		public string MetaValueVerb
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Verb"); }
		}
		public string MetaValueOther
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Other"); }
		}

		// Predefined termbase entry metadata.
		public string MetaGrammarGender
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.GrammarGender"); }
		}
		
		public string MetaValueMasculine
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Masculine"); }
		}
		public string MetaValueFeminine
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Feminine"); }
		}
		public string MetaValueNeuter
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Neuter"); }
		}

		// Predefined termbase entry metadata.
		public string MetaGrammarNumber
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Meta.GrammarNumber"); }
		}
		
		public string MetaValueSingular
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Singular"); }
		}
		public string MetaValuePlural
		{
			get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Plural"); }
		}

        /// <summary>
        /// Yes and No are read from MetaValue keys in the same way as the grammar values.
        /// </summary>
        public string MetaValueYes
        {
            get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Yes"); }
        }
        public string MetaValueNo
        {
            get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.No"); }
        }


		public string ETBPluginName
		{
            get { return RentaZoResourceManager.Instance.GetTrickyString("TermBase.PrettyHTML.ETBPluginName"); }
		}

		/// <summary>
		/// The constructor is public, so callers may create instances besides the shared Instance.
		/// Every getter reads only the resource manager, so all instances return the same texts.
		/// </summary>
		public TbEntryHtmlStringProvider() {}
		/// <summary>
		/// A shared instance, created when the type is initialized.
		/// </summary>
		public static readonly TbEntryHtmlStringProvider Instance = new TbEntryHtmlStringProvider();

        #endregion
    }
}
