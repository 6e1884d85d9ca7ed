/*
 * Takes three enumerators of source aligner units, target aligner units and alignment links and
 * drains each into a list when constructed. It wraps them in collections that are then exposed
 * read-only. The structural flag goes to both aligner unit collections but not to the link
 * collection.
 */
using System.Collections.Generic;
using RentaZo.ReferenceDocuments.Alignment;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments
{
	public class DocumentPairForAlignment
	{
		private AlignerUnitCollection sourceAlignerUnits;

		private AlignerUnitCollection targetAlignerUnits;

		private AlignmentLinkCollection alignmentLinks;

		public AlignerUnitCollection SourceAlignerUnits => sourceAlignerUnits;

		public AlignerUnitCollection TargetAlignerUnits => targetAlignerUnits;

		public AlignmentLinkCollection AlignmentLinks => alignmentLinks;

		/// <summary>
		/// Each enumerator is read to its end here, so the pair holds a snapshot taken at
		/// construction time. The enumerators are never reset, which means an enumerator that was
		/// already advanced contributes only its remaining items.
		/// </summary>
		public DocumentPairForAlignment(IEnumerator<AlignerUnit> newSourceAlignerUnitsEnumerator, IEnumerator<AlignerUnit> newTargetAlignerUnitsEnumerator, IEnumerator<AlignmentLink> newAlignmentLinksEnumerator, bool structural)
		{
			List<AlignerUnit> list = new List<AlignerUnit>();
			while (newSourceAlignerUnitsEnumerator.MoveNext())
			{
				list.Add(newSourceAlignerUnitsEnumerator.Current);
			}
			sourceAlignerUnits = new AlignerUnitCollection(list, structural);
			List<AlignerUnit> list2 = new List<AlignerUnit>();
			while (newTargetAlignerUnitsEnumerator.MoveNext())
			{
				list2.Add(newTargetAlignerUnitsEnumerator.Current);
			}
			targetAlignerUnits = new AlignerUnitCollection(list2, structural);
			List<AlignmentLink> list3 = new List<AlignmentLink>();
			while (newAlignmentLinksEnumerator.MoveNext())
			{
				list3.Add(newAlignmentLinksEnumerator.Current);
			}
			alignmentLinks = new AlignmentLinkCollection(list3);
		}
	}
}
