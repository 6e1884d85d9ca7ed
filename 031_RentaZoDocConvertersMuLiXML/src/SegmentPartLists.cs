using System.Collections.Generic;

namespace RentaZo.DocConverters.MuLiXML
{
	/// <summary>
	/// A class where each list contains the <see cref="SectionChar"/>-s that are inline between
	/// <see cref="SectionTag"/>-s
	/// </summary>
	public class SegmentPartLists
	{
		/// <summary>
		/// Part lists are only added by CloseCurrent. Text that is still in the current list cannot
		/// be reached here.
		/// </summary>
		public List<string> this[int index]
		{
			get { return segmentPartLists[index]; }
		}

		/// <summary>
		/// Adds the <paramref name="segmentPart"/> into the current list
		/// </summary>
		/// <param name="segmentPart">The segment part.</param>
		public void AddToCurrent(string segmentPart)
		{
			currentList.Add(segmentPart);
		}

		/// <summary>
		/// Flushes the last list to segmentPartLists
		/// </summary>
		public void CloseCurrent()
		{
			// Adds the list object itself and then starts a new one, so a closed list is never
			// changed again by later additions.
			segmentPartLists.Add(currentList);
			currentList = new List<string>();
		}

		/// <summary>
		/// Clears the current SectionChar list (which potentially contains residues from the last structural change)
		/// </summary>
		public void DismissCurrent()
		{
			currentList.Clear();
		}

		private List<List<string>> segmentPartLists = new List<List<string>>();
		private List<string> currentList = new List<string>();
	}
}
