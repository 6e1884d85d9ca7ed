/*
 * Bundles the items of a concordance search with the total hit count and any errors, and
 * MergeErrors joins the errors of several results. CompactSave writes the count, the items and the
 * errors only when present, flagged 1 to 3, and the ByteBuffer constructor reads them back in that
 * order.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
	[Serializable]
	public class ConcordanceResult : ICompactSerializable
	{
		private ConcordanceItem[] resultArr;
		public ConcordanceItem[] ResultArr {
			get { return resultArr; }
			set { resultArr = value; }
		}

		private int totalResultsNum;
		public int TotalResultsNum {
			get { return totalResultsNum; }
			set { totalResultsNum = value; }
		}

		private ConcordanceError[] errors;
		public ConcordanceError[] Errors {
			get { return errors; }
			set { errors = value; }
		}

		private ConcTransItem[] concTransArr;
		public ConcTransItem[] ConcTransArr {
			get { return concTransArr; }
			set { concTransArr = value; }
		}

		public ConcordanceResult()
		{
		}

		public bool HasErrors()
		{
			return errors != null && errors.Length != 0;
		}

		/// <summary>
		/// Keeps the first error for each pair of ErrorType and QueryPart, in the order the results
		/// and their errors arrive; results with null or empty Errors add nothing.
		/// </summary>
		public static List<ConcordanceError> MergeErrors(List<ConcordanceResult> results)
		{
			List<ConcordanceError> merged = new List<ConcordanceError>();
			foreach (ConcordanceResult result in results)
			{
				if (result.Errors == null || result.Errors.Length == 0)
					continue;

				foreach (ConcordanceError error in result.Errors)
				{
					bool alreadyListed = false;
					foreach (ConcordanceError existing in merged)
					{
						if (error.ErrorType == existing.ErrorType && error.QueryPart == existing.QueryPart)
						{
							alreadyListed = true;
							break;
						}
					}
					if (!alreadyListed)
						merged.Add(error);
				}
			}
			return merged;
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, false, false);
			// Only a positive count is written, and on reading a clear flag yields 0, so a zero or
			// negative count comes back as 0.
			if (totalResultsNum > 0)
				csh.SetFlag(1);
			if (resultArr != null)
				csh.SetFlag(2);
			// An empty errors array sets no flag, so it is read back as null.
			if (HasErrors())
				csh.SetFlag(3);
			csh.SaveFlags();

			if (totalResultsNum > 0)
				buf.WriteCompactNumber(totalResultsNum);
			if (resultArr != null)
				buf.CompactSaveArray(resultArr, true);
			if (HasErrors())
				buf.CompactSaveArray(errors, false);
		}

		public ConcordanceResult(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);

			if (csh.IsFlagSet(1))
				totalResultsNum = buf.ReadCompactNumber();
			else
				totalResultsNum = 0;

			if (csh.IsFlagSet(2))
				resultArr = buf.CreateAndCompactLoadArray(true,
				                                          delegate (ByteBuffer b) { return new ConcordanceItem(b); });
			else
				resultArr = null;

			if (csh.IsFlagSet(3))
				errors = buf.CreateAndCompactLoadArray(false,
				                                       delegate (ByteBuffer b) { return new ConcordanceError(b); });
			else
				errors = null;

			if (csh.GetSkipBytes())
				csh.SkipToEndOfSkipRegion();
		}
	}
}
