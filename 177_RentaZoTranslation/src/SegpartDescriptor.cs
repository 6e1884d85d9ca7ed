using System;
using System.Windows.Forms;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Interfaces;
using RentaZo.Controls;
using RentaZo.DocConverterFramework;
using RentaZo.MTInterfaces;
using RentaZo.Security;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils.Serialization;


namespace RentaZo.Translation
{
	/// <summary>
	/// An event indicating that a switch from dynamic to filtering-sorting or vice versa view is needed to be performed.
	/// </summary>
	/// <param name="document">The document instance.</param>
	/// <param name="control">The translation control for which the view changes.</param>
	/// <param name="toDinamicView">Whether to switch to dynamic view (if false, switching to filtering-sorting view).</param>
	/// <param name="serialisedNewTransDocData">The serialised data of the new translation document.</param>
	public delegate void FilteringSortingViewNeededEventHandler(TranslationDocument document, TranslationControl control, Boolean toDinamicView, ByteBuffer serialisedNewTransDocData);

	/// <summary>
	/// Pretranslate event handler.
	/// </summary>
	public delegate void PreTranslateEventHandler();

	/// <summary>
	/// Describes components of an HTML segment part.
	/// </summary>
	public struct SegpartDescriptor
	{
		/// <summary>
		/// The web browser instance that holds this segment part.
		/// </summary>
		public WebBrowser myBrowser;
		/// <summary>
		/// The HTML element that describes this segment part.
		/// </summary>
		public HtmlElement hElement;
		/// <summary>
		/// The HTML prefix string for this segment part.
		/// </summary>
		public string prefixHTML;
		/// <summary>
		/// The HTML postfix string for this segment part.
		/// </summary>
		public string postfixHTML;
	}
}
