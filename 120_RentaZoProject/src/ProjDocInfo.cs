using RentaZo.Common.Utils;
namespace RentaZo.Project
{
	/// <summary>
	/// This class contains the information needed for a document in a server project.
	/// </summary>
	public class ProjDocInfo
	{
		/// <summary>
		/// The type of document.
		/// </summary>
		public enum Types
		{
			/// <summary>
			/// Translation documents
			/// </summary>
			Translation = 0,

			/// <summary>
			/// Alignment
			/// </summary>
			Alignment = 1,

			/// <summary>
			/// Unknown document type
			/// </summary>
			Unknown = 2
		}

		#region Public Fields

		/// <summary>
		/// Starts as Unknown when the default constructor is used.
		/// </summary>
		private Types docType;

		/// <summary>
		/// The type of the document: alignment or translation
		/// </summary>
		public Types DocType
		{
			get
			{
				return this.docType;
			}
			set
			{
				this.docType = value;
			}
		}

		private string name;

		/// <summary>
		/// The name of the document
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		private string languageCode;

		/// <summary>
		/// The target language code of document.
		/// </summary>
		public string LanguageCode
		{
			get
			{
				return this.languageCode;
			}
			set
			{
				this.languageCode = value;
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Default constructor
		/// </summary>
		public ProjDocInfo()
		{
			this.docType = Types.Unknown;
			// The default constructor leaves strings empty rather than null; the other constructor
			// stores whatever it is given, including null.
			this.name = "";
			this.languageCode = "";
		}

		/// <summary>
		/// Constructor with setting fields.
		/// </summary>
		/// <param name="docType"></param>
		/// <param name="name"></param>
		/// <param name="lang"></param>
		public ProjDocInfo(Types docType, string name, string lang)
		{
			this.docType = docType;
			this.name = name;
			this.languageCode = lang;
		}

		#endregion
	}
}
