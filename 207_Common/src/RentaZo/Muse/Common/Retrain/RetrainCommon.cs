/*
 * Simple data carriers for retraining. They describe a reference document, a translation memory,
 * the retraining options, and a source/target segment pair that can be serialized. RetrainParams
 * rejects null resource arrays. SegmentPair writes and reads its two segments in the same fixed
 * order.
 */
using System;
using Bridarix.Utils.Serialization;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Common.ResFx;

namespace RentaZo.Muse.Common.Retrain
{
	public class RefDocRetrainData
	{
		public  Guid DocumentGuid { get; }
		public string Name { get; }
		public LangCodePair LangCodePair { get; }
		public Guid ParentCorpusGuid { get; }
		public string ParentCorpusName { get; }

		public RefDocRetrainData(Guid documentGuid, string name, LangCodePair langCodePair, Guid parentCorpusGuid, string parentCorpusName)
		{
			DocumentGuid = documentGuid;
			Name = name;
			ParentCorpusName = parentCorpusName;
			LangCodePair = langCodePair;
			ParentCorpusGuid = parentCorpusGuid;
		}
	}

	[Serializable]
	public class RetrainParams
	{
		public readonly ResourceRef[] SelectedTMs;
		public readonly ResourceRef[] SelectedCorpora;
		public readonly bool OnlyConfirmedLinks;
		public readonly int MinSupportLevel;
		public readonly int Precision;

		public RetrainParams(ResourceRef[] selectedTMs, ResourceRef[] selectedCorpora, bool onlyConfirmedLinks, int minSupport, int precisionParam)
		{
			// Empty arrays are accepted, and a job then counts only its final packing step.
			if (selectedTMs == null)
			{
				throw new ArgumentNullException(nameof(selectedTMs));
			}

			if (selectedCorpora == null)
			{
				throw new ArgumentNullException(nameof(selectedCorpora));
			}

			SelectedTMs = selectedTMs;
			SelectedCorpora = selectedCorpora;
			OnlyConfirmedLinks = onlyConfirmedLinks;
			MinSupportLevel = minSupport;
			Precision = precisionParam;
		}
	}

	public class TMRetrainData
	{
		public Guid Guid { get; }
		public string Name { get; }
		public LangCodePair LangCodePair { get; }

		public TMRetrainData(Guid tmGuid, string name, LangCodePair langCodePair)
		{
			this.Guid = tmGuid;
			Name = name;
			LangCodePair = langCodePair;
		}
	}

	public class SegmentPair : ICompactSerializable
	{
		public Segment Source { get; private set; }
		public Segment Target { get; private set; }
		
		public SegmentPair(Segment source, Segment target)
		{
			Source = source;
			Target = target;
		}

		/// <summary>
		/// The order of source first, then target, must match the reading constructor below, or a
		/// reload would swap the two segments.
		/// </summary>
		public void CompactSave(ByteBuffer buf)
		{
			Source.CompactSave(buf);
			Target.CompactSave(buf);
		}

		/// <summary>
		/// Reads two segments in the order CompactSave wrote them.
		/// </summary>
		public SegmentPair(ByteBuffer buf)
		{
			Source = new Segment(buf);
			Target = new Segment(buf);
		}
	}
}
