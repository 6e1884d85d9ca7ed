using System;

namespace RentaZo.ClientService
{
	/// <summary>
	/// TM Import Options for scripting, as <see cref="TMImportOptions"/> with DefaultValues as an array of <see cref="TMMetaValue"/> objects
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class TMImportOptionsScripting
	{
		/// <summary>
		/// Use this TMX source culture regardless of the xml:lang attribute in the TMX header
		/// </summary>
		public String TMXSourceLanguageCode;

		/// <summary>
		/// Use this TMX target culture regardless of the xml:lang attribute in the TMX header
		/// </summary>
		public String TMXTargetLanguageCode;

		/// <summary>
		/// Speed improvements for files imported from Trados TM 2007 and Multiterm
		/// </summary>
		public Boolean TradosImportOptimization;

		/// <summary>
		/// Behavior for unknown property
		/// </summary>
		public TMImportCustomFieldBehavior UndefinedPropertyBehavior;

		/// <summary>
		/// Behavior for unknown value of a picklist property
		/// </summary>
		public TMImportCustomFieldBehavior UndefinedPicklistValueBehavior;

		/// <summary>
		/// Behavior for property with wrong type in TU XML
		/// </summary>
		public TMImportWrongTypeBehavior WrongTypeBehavior;

		/// <summary>
		/// Default values of fields
		/// </summary>
		public Object[] DefaultValues;

		/// <summary>
		/// Override value of fields present in the input
		/// </summary>
		public Boolean DefaultsOverrideInput;
	};
}
