/*
 * Keeps one NonTranslationHandler per loaded non-translatable list and looks segments up in all of
 * them. The base class reports resources as they open, change, close or fail, and the callbacks
 * mirror those changes into nonTranslationHandlers by index. When no list is loaded, the list
 * holds one handler built from a default data object and usingEmptyNonTransHandler is true. Lookup
 * merges every handler's hits under lockObject and raises LookupError for each resource error.
 * AddNonTranslatableToPrimaryNonTrans adds an entry to the project's primary list and saves it.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.ResFx;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.NonTranslation;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Framework;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment.NonTranslatable {
	//The List manager deals between User Assigned Nontranslatable Lists and the NonTransHandler.
	public class NonTranslationManager : ResourceInProjectManager<NonTranslatableData>, INonTranslationManager {		
		/// <summary>
		/// Positions follow the indexes that the base class passes to the update and remove
		/// callbacks.
		/// </summary>
		private List<NonTranslationHandler> nonTranslationHandlers = new List<NonTranslationHandler>();
		private ProjectResourceRegistry nonTransResources;

		public NonTranslationManager(ProjectResourceRegistry nonTransResources)
			: base("NonTrans") {
			whenNoNonTransAreAvailable();
			this.nonTransResources = nonTransResources;
		}

		/*Used as a placeholder when there are no nontranslatable lists assigned to the project */
		bool usingEmptyNonTransHandler = false;

		#region Event Handlers
		protected override void onAllResourcesClosed() {
			nonTranslationHandlers.Clear();
			whenNoNonTransAreAvailable();
		}

		/// <summary>
		/// The first real resource clears the placeholder so that it does not sit at index 0 ahead
		/// of real lists; later resources are appended.
		/// </summary>
		protected override void onNewResourceAvailable(string objectId, NonTranslatableData data) {
			//a resource is about to be added. if previously the Empty NonTransHandler was used, clear it
			if (usingEmptyNonTransHandler) {
				usingEmptyNonTransHandler = false;
				nonTranslationHandlers.Clear();
			}

			// add the new handler
			nonTranslationHandlers.Add(new NonTranslationHandler(data));
		}

		protected override void onResourceDataUpdated(string objectId, int index, NonTranslatableData data) {
			nonTranslationHandlers[index] = new NonTranslationHandler(data);			
		}

		protected override void onResourceNoLongerAvailable(string objectId, int index) {
			nonTranslationHandlers.RemoveAt(index);
			// Removing the last real handler brings the placeholder back, so Lookup still has a
			// handler to run.
			if (nonTranslationHandlers.Count == 0) {// replace it with a blank nontransHandler
				whenNoNonTransAreAvailable();
			}
		}


		/// <summary>
		/// When no non-trans lists are available, an empty non-trans handler is used. At this point, the list is empty.
		/// So, add an empty non-trans handler to the handler list.
		/// </summary>
		private void whenNoNonTransAreAvailable() {
			// The placeholder's data is the default resource object created by the "NonTrans"
			// resource handler.
			var ntd = (NonTranslatableData)ResourceManager.Instance.GetHandler("NonTrans").CreateDefaultResourceObject(null);
			nonTranslationHandlers.Add(new NonTranslationHandler(ntd));
			usingEmptyNonTransHandler = true;
		}
		#endregion

		public event AsyncLookupHandlerBase.ProcessingErrorDelegate LookupError;

		#region INonTranslationManager Members

		public NonTranslatableHit[] Lookup(Segment input, out List<Highlight> highlights, NonVeldeVikLookUpOptions nonVeldeVikLookUpOptions) {
			lock (lockObject) {
				highlights = new List<Highlight>();
				List<NonTranslatableHit> hits = new List<NonTranslatableHit>();
				foreach (NonTranslationHandler ntmHandler in nonTranslationHandlers) {
					// highlights is passed by ref, so every handler adds to, or may replace, the
					// one list that is returned to the caller.
					List<NonTranslatableHit> res = ntmHandler.Lookup(input, ref highlights, nonVeldeVikLookUpOptions);
					if (res != null && res.Count > 0)
						hits.AddRange(res);
				}
				// Resource errors are reported on each lookup, so a list that failed to load
				// raises LookupError on every call.
				if (resourceErrors != null) {
					foreach (ResourceErrorInfo rei in resourceErrors) {
						onLookupError(rei.Exception);
					}
				}
				if (hits.Count > 0)
					return hits.ToArray();
				else
					return new NonTranslatableHit[0];
			}
		}

		private void onLookupError(Exception ex) {
			if (LookupError != null)
				LookupError(ex);
		}

		#endregion

		#region INonTranslationManager Members

		public RentaZo.Common.Interfaces.SaveResult AddNonTranslatableToPrimaryNonTrans(string nontrans) {
			// Throws only when no list is either loaded or in error; a failed primary list is
			// handled below.
			if (resources.Count == 0 && resourceErrors.Count == 0) {
				throw new InvalidOperationException("There are no nontranslatable lists assigned to the project.");
			}

			lock (lockObject) {

				ResourceRef nontransRef = nonTransResources.GetPrimaryResource();
				foreach (ResourceInUseInfo rii in resources) {
					if (rii.ResourceRef.Url == nontransRef.Url && rii.ResourceRef.Guid == nontransRef.Guid) {
						// The entry is added to the in-memory data, and then the whole data object
						// is saved back under the primary list's URL and Guid.
						rii.ResourceData.AddNew(nontrans);
						return GlobalServiceManager.Instance.BaseServices.ClientResourceManager.SaveData(nontransRef.Url, "NonTrans", nontransRef.Guid, rii.ResourceData);						
					}
				}
				foreach (ResourceErrorInfo rei in resourceErrors) {
					if (rei.ResourceRef.Url == nontransRef.Url && rei.ResourceRef.Guid == nontransRef.Guid) {
						// If the primary list failed to load, its stored load exception is thrown
						// instead of saving.
						throw rei.Exception;
					}
				}
				throw new ApplicationException("The primary resource is not found.");							
			}
		}

		#endregion		
	}
}
