/*
 * Adapts the COM client interface that the Antidote server calls back into onto an
 * IAntidoteCallback: each member forwards to one callback method and narrows its long identifiers
 * and offsets to int, except the font query, which answers locally.
 */
using Interop.AntidoteLib;

namespace RentaZo.Translation.Antidote
{
	/// <summary>
	/// With no generated class interface and IServeurClient as the default, COM clients see this
	/// object only through IServeurClient.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComDefaultInterface(typeof(IServeurClient))]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class AntidoteClient : IServeurClient
	{
		private readonly IAntidoteCallback callback;

		public AntidoteClient(IAntidoteCallback callback)
		{
			// The callback is stored as given; no member checks it for null.
			this.callback = callback;
		}

		public void ActiveApplication() => callback.ActivateApplication();

		public void ActiveDocument(long idDoc) => callback.ActivateDocument((int)idDoc);

		public long DonneDebutSelection(long idDoc, long idZone) => callback.GetSelectionStart((int)idDoc, (int)idZone);

		public long DonneFinSelection(long idDoc, long idZone) => callback.GetSelectionEnd((int)idDoc, (int)idZone);

		public long DonneIdDocumentCourant() => callback.GetCurrentDocumentId();

		public long DonneIdZoneDeTexte(long id, long indice) => callback.GetContentId((int)id, (int)indice);

		public long DonneIdZoneDeTexteCourante(long id) => callback.GetCurrentContentId((int)id);

		public string DonneIntervalle(long idDoc, long idZone, long leDebut, long laFin) => callback.GetContent((int)idDoc, (int)idZone, (int)leDebut, (int)laFin);

		public long DonneLongueurZoneDeTexte(long idDoc, long idZone) => callback.GetContentLength((int)idDoc, (int)idZone);

		public long DonneNbZonesDeTexte(long id) => callback.GetContentNumber((int)id);

		/// <summary>
		/// No font information is passed to the server: the result is always an empty string, and
		/// the callback is not consulted.
		/// </summary>
		public string DonnePolice(long idDoc, long idZone) => string.Empty;

		public string DonneTitreDocCourant() => callback.GetCurrentDocumentTitle();

		/// <summary>
		/// ReplaceContent receives only the string's value, so laChaine is left unchanged for the
		/// caller whatever the callback does.
		/// </summary>
		public void RemplaceIntervalle(long idDoc, long idZone, long leDebut, long laFin, ref string laChaine) => callback.ReplaceContent((int)idDoc, (int)idZone, (int)leDebut, (int)laFin, laChaine);

		public void SelectionneIntervalle(long idDoc, long idZone, long leDebut, long laFin) => callback.SelectContent((int)idDoc, (int)idZone, (int)leDebut, (int)laFin);
	}
}
