using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.Muse.Common;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.Translation
{
	/// <summary>
	/// The suggestions the translation view gathers for typing in the active row's target: the
	/// auto-translatable, non-translatable and Muse hits of the current lookup session. Hits of an
	/// older session are dropped. Written from the view's calls.
	/// </summary>
	internal class AutoCompleteSource
	{
		private readonly GeneralMetaValues projectMetaValues;
		private readonly List<VeldeViklatableHit> veldeVikHits = new List<VeldeViklatableHit>();
		private readonly List<NonTranslatableHit> nonTransHits = new List<NonTranslatableHit>();
		private readonly List<MuseHit> museHits = new List<MuseHit>();
		private int lookupSessionId = -1;

		public AutoCompleteSource(System.Windows.Forms.Control translationControl, GeneralMetaValues projectMetaValues)
		{
			TranslationControl = translationControl;
			this.projectMetaValues = projectMetaValues;
		}

		/// <summary>The view the suggestions are for; null once it is disposed.</summary>
		public System.Windows.Forms.Control TranslationControl { get; set; }

		/// <summary>Termbase suggestions are ordered by rank before text when set.</summary>
		public bool OrderTBHitsPrimarilyByRank { get; set; }

		public GeneralMetaValues ProjectMetaValues => projectMetaValues;

		public IReadOnlyList<VeldeViklatableHit> VeldeVikHits => veldeVikHits;

		public IReadOnlyList<NonTranslatableHit> NonTransHits => nonTransHits;

		public IReadOnlyList<MuseHit> MuseHits => museHits;

		/// <summary>A new lookup starts: the hits gathered for the previous row are dropped.</summary>
		public void ResetState(int lookupSessionId)
		{
			this.lookupSessionId = lookupSessionId;
			veldeVikHits.Clear();
			nonTransHits.Clear();
			museHits.Clear();
		}

		public void AddVeldeVikHits(VeldeViklatableHit[] hits, int lookupSessionId)
		{
			if (hits != null && lookupSessionId == this.lookupSessionId)
				veldeVikHits.AddRange(hits);
		}

		public void AddNonTransHits(NonTranslatableHit[] hits, int lookupSessionId)
		{
			if (hits != null && lookupSessionId == this.lookupSessionId)
				nonTransHits.AddRange(hits);
		}

		public void AddMuseHits(MuseHit[] hits, int lookupSessionId)
		{
			if (hits != null && lookupSessionId == this.lookupSessionId)
				museHits.AddRange(hits);
		}
	}
}
