using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.MonolingualReview
{
	/// <summary>
	/// What the review import gives MonolinugalAlignerJob: the translation's units (with their original
	/// source rows) and the reviewed document's units, each segmented into rows, and the tag definition
	/// of the imported file.
	/// </summary>
	public class MRImportResult
	{
		public TagDefinition TagDef;
		public List<MRImportedUnit> SegmentedSourceUnits = new List<MRImportedUnit>();
		public List<MRImportedUnit> SegmentedTargetUnits = new List<MRImportedUnit>();
	}
}
