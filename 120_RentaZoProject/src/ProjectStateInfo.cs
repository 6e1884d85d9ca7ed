using System;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.Controls.WPF;
using HierarchicalListViewAppearance = RentaZo.Controls.WPF.HierarchicalListViewAppearance;
using RentaZo.Controls.Grids;

using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.POVReports;

namespace RentaZo.Project
{
	/// <summary>
	/// State of a translation project related to GUI, when closed
	/// </summary>
	public class ProjectStateInfo
	{
        // Support for forward-compatible deserialization
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;
		
        // Visible members

		/// <summary>
		/// Guids of documents that were open when the project was closed (always needed)
		/// </summary>
		private Guid[] openDocumentGuids;		
		/// <summary>
		/// The constructor makes this an empty array, so a new instance never holds null. A
		/// deserialized instance can still set it to null.
		/// </summary>
		public Guid[] OpenDocumentGuids
		{
			get { return openDocumentGuids; }
			set { openDocumentGuids = value; }
		}

		/// <summary>
		/// The guid of the active document of the project
		/// </summary>
		private Guid? activeDocumentGuid;
		/// <summary>
		/// Null means no document was active. This is kept apart from Guid.Empty so that "no active
		/// document" cannot be mistaken for a real guid.
		/// </summary>
		public Guid? ActiveDocumentGuid
		{
			get { return activeDocumentGuid; }
			set { activeDocumentGuid = value; }
		}

		/// <summary>
		/// The grid layout for the all-languages view is stored apart from the single-language
		/// view, because the two show different columns.
		/// </summary>
		private DataGridSettings translationDocsDataGridSettingsForAllLang;
		public DataGridSettings TranslationDocsDataGridSettingsForAllLang
		{
			get { return translationDocsDataGridSettingsForAllLang; }
			set { translationDocsDataGridSettingsForAllLang = value; }
		}

		/// <summary>
		/// The grid layout used when one target language is selected in the translation documents
		/// list.
		/// </summary>
		private DataGridSettings translationDocsDataGridSettingsForSpecifiedLang;
		public DataGridSettings TranslationDocsDataGridSettingsForSpecifiedLang
		{
			get { return translationDocsDataGridSettingsForSpecifiedLang; }
			set { translationDocsDataGridSettingsForSpecifiedLang = value; }
		}

		/// <summary>
		/// The views grid keeps its own pair of settings, for all languages and for one language,
		/// in the same way as the documents grid.
		/// </summary>
		private DataGridSettings translationViewsDataGridSettingsForAllLang;
		public DataGridSettings TranslationViewsDataGridSettingsForAllLang
		{
			get { return translationViewsDataGridSettingsForAllLang; }
			set { translationViewsDataGridSettingsForAllLang = value; }
		}

		private DataGridSettings translationViewsDataGridSettingsForSpecifiedLang;
		public DataGridSettings TranslationViewsDataGridSettingsForSpecifiedLang
		{
			get { return translationViewsDataGridSettingsForSpecifiedLang; }
			set { translationViewsDataGridSettingsForSpecifiedLang = value; }
		}

		/// <summary>
		/// Only used as value in document view (multi language)
		/// </summary>
		private HierarchicalListViewAppearance translationDocGridAppearance=new HierarchicalListViewAppearance();
		/// <summary>
		/// The field initializer makes sure a fresh instance has an appearance object.
		/// XmlSerializer replaces it only when the element is present in the XML.
		/// </summary>
		public HierarchicalListViewAppearance TranslationDocGridAppearance
		{
			get { return translationDocGridAppearance; }
			set { translationDocGridAppearance = value; }
		}

		/// <summary>
		/// Defaults to a new appearance object for the same reason as TranslationDocGridAppearance.
		/// </summary>
		private HierarchicalListViewAppearance translationViewGridAppearance =new HierarchicalListViewAppearance();
		public HierarchicalListViewAppearance TranslationViewGridAppearance
		{
			get { return translationViewGridAppearance; }
			set { translationViewGridAppearance = value; }
		}

		/// <summary>
		/// The deleted documents grid has its own appearance object, so its layout is independent
		/// of the live documents grid.
		/// </summary>
		private HierarchicalListViewAppearance deletedTranslationDocGridAppearance = new HierarchicalListViewAppearance();
		public HierarchicalListViewAppearance DeletedTranslationDocGridAppearance
		{
			get { return deletedTranslationDocGridAppearance; }
			set { deletedTranslationDocGridAppearance = value; }
		}

		/// <summary>
		/// Saves Selected Full ISO Code of LangPair dropdown which specifies the active tab of Translation Control
		/// </summary>
		private string selectedTargetLangIsoCode;
		/// <summary>
		/// A full ISO code such as a language-region pair, not only the major language. Null means
		/// no tab has been remembered yet.
		/// </summary>
		public string SelectedTargetLangIsoCode
		{
			get { return selectedTargetLangIsoCode; }
			set { selectedTargetLangIsoCode = value; }
		}

		/// <summary>
		/// Saves the last sorting in the Delivery Status documents list of Translators
		/// </summary>
		private HandoffDocumentInfoSortDimension translatorDeliveryStatusSortDimension;
		/// <summary>
		/// If nothing is saved, this enum field keeps its default (zero) member. The same holds for
		/// the other sort dimensions and orders below.
		/// </summary>
		public HandoffDocumentInfoSortDimension TranslatorDeliveryStatusSortDimension
		{
			get { return translatorDeliveryStatusSortDimension; }
			set { translatorDeliveryStatusSortDimension = value; }
		}

		/// <summary>
		/// Saves the last sorting in the Delivery Status documents list of Monolingual Review 1
		/// </summary>
		private HandoffDocumentInfoSortDimension review1DeliveryStatusSortDimension;
		public HandoffDocumentInfoSortDimension Review1DeliveryStatusSortDimension
		{
			get { return review1DeliveryStatusSortDimension; }
			set { review1DeliveryStatusSortDimension = value; }
		}

		/// <summary>
		/// Saves the last sorting in the Delivery Status documents list of Monolingual Review 2
		/// </summary>
		private HandoffDocumentInfoSortDimension review2DeliveryStatusSortDimension;
		public HandoffDocumentInfoSortDimension Review2DeliveryStatusSortDimension
		{
			get { return review2DeliveryStatusSortDimension; }
			set { review2DeliveryStatusSortDimension = value; }
		}

		/// <summary>
		/// Saves the last sorting direction in the Delivery Status documents list of Translators
		/// </summary>
		private HandoffDocumentInfoSortOrder translatorDeliveryStatusSortOrder;
		public HandoffDocumentInfoSortOrder TranslatorDeliveryStatusSortOrder
		{
			get { return translatorDeliveryStatusSortOrder; }
			set { translatorDeliveryStatusSortOrder = value; }
		}

		/// <summary>
		/// Saves the last sorting direction in the Delivery Status documents list of Monolingual Review 1
		/// </summary>
		private HandoffDocumentInfoSortOrder review1DeliveryStatusSortOrder;
		public HandoffDocumentInfoSortOrder Review1DeliveryStatusSortOrder
		{
			get { return review1DeliveryStatusSortOrder; }
			set { review1DeliveryStatusSortOrder = value; }
		}

		/// <summary>
		/// Saves the last sorting direction in the Delivery Status documents list of Monolingual Review 2
		/// </summary>
		private HandoffDocumentInfoSortOrder review2DeliveryStatusSortOrder;
		public HandoffDocumentInfoSortOrder Review2DeliveryStatusSortOrder
		{
			get { return review2DeliveryStatusSortOrder; }
			set { review2DeliveryStatusSortOrder = value; }
		}

		/// <summary>
		/// Calculation option of Overview report
		/// </summary>
		private ReportCalculationMode overviewReportCalculationMode= ReportCalculationMode.Words;
		/// <summary>
		/// CountOfWords is the default whenever the saved state has no calculation mode element.
		/// </summary>
		public ReportCalculationMode OverviewReportCalculationMode
		{
			get { return overviewReportCalculationMode; }
			set { overviewReportCalculationMode = value; }
		}

		/// <summary>
		/// XmlSerializer calls this parameterless constructor before it fills in members. An older
		/// file without OpenDocumentGuids therefore gets an empty array instead of null.
		/// </summary>
		public ProjectStateInfo()
		{
			openDocumentGuids = new Guid[0];
		}
	}
}
