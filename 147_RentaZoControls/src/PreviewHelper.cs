using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Controls {
	/// <summary>
	/// Módszerek browser-alapú preview vezérlő táplálására.
	/// </summary>
	public class PreviewHelper {
		/// <summary>
		/// Set on the first failed refresh and never cleared here, so the warning appears at most
		/// once for the life of this helper.
		/// </summary>
		private bool errorMessageAlreadyShownForThisDocument = false;
		private PreviewControl tprev;
		private IPreviewDataProvider doc;
		private Form messageBoxParent;

		/// <summary>
		/// Létrehozza a példányt.
		/// </summary>
		/// <param name="tprev">Ez az objektum segít a HTML tartalom betáplálásában a preview vezérlőre.</param>
		/// <param name="doc">Ezzel az adatforrással működik együtt.</param>
		/// <param name="messageBoxParent">Ez a form szolgál a hibaüzenet szülőjeként.</param>
		public PreviewHelper(PreviewControl tprev, IPreviewDataProvider doc, Form messageBoxParent) {
			this.tprev = tprev;
			this.doc = doc;
			this.messageBoxParent = messageBoxParent;
		}

		/// <summary>
		/// Felülírja a HTML tartalmakat a böngészőkben.
		/// </summary>
		/// <returns><c>true</c>, ha sikerült; <c>false</c> hibakor (pl. helyettesítési probléma, vagy HTML háttérforrás hiba).</returns>
		public bool FillPreviewSegmentRange(int fromIdx, int len) {
			// ha nincs érvényes tartalom, azzal nem dolgozunk
			if (!tprev.HasValidContent)
				return true;

			// a szegmensekhez tartozó labr táblák lekérése:
			var labrTables = LabReplacementTable.GetLabReplacementTables(doc, fromIdx, len);

			// az összes szűrthető szegmens lekérése
			bool ret = true;
			// Every typed part is attempted even after one fails, because the results are combined
			// with &= and not short-circuited; the range still reports false if any single part
			// failed.
			foreach (var kvpSegment in labrTables) {
				// minden szegmens ggépelt részét állítjuk
				foreach (int nTypedPart in kvpSegment.Value.LabelList) {
					ret &= tprev.SetSegpartText(kvpSegment.Key, nTypedPart, kvpSegment.Value.GetReplacingHTMLForLabel(nTypedPart));
				}
			}

			return ret;
		}

		/// <summary>
		/// Frissíti az összes szegmenst; hiba esetén dokumentumonként egyszer figyelmeztet.
		/// </summary>
		public void FillPreviewSegments() {
			// ha nincs érvényes tartalom, azzal nem dolgozunk
			if (!tprev.HasValidContent)
				return;

			// The whole document is refreshed as one range, starting at row 0 with doc.RowCount
			// rows.
			if (!FillPreviewSegmentRange(0, doc.RowCount)) {
				// megmutatjuk a hibaüzenetet, ha te első alkalommal derül ki a hiba a dokumentumon.
				if (!errorMessageAlreadyShownForThisDocument)
					MessageBox.Show(messageBoxParent, RentaZoResourceManager.Instance.GetString("TranslationControl.HTMLUpdateError"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// Set even when the message was already shown, so any later failure stays silent.
				errorMessageAlreadyShownForThisDocument = true;
			}
		}
	}
}
