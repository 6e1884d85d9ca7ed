using System.Collections.Generic;
using System.Linq;

namespace RentaZo.CoreStructures
{
	/// <summary>
	/// This class provides information about two things: how the tags are paired, and which relationship ID each tag pair gets
	/// </summary>
	public class TagPairingInformationProvider
	{
		internal class TagPair
		{
			public readonly InlineTag OpenTag;
			public readonly InlineTag CloseTag;
			public readonly int ReferenceId;

			public TagPair(InlineTag openTag, InlineTag closeTag, int relId)
			{
				OpenTag = openTag;
				CloseTag = closeTag;
				ReferenceId = relId;
			}
		}

		// member variables
		List<TagPair> tagpairs;

		/// <summary>
		/// Returns the largest ID used in tag pairing
		/// </summary>
		public int MaxRId
		{
			get
			{
				// Returns 0 when nothing is paired, whatever firstFreeRid was.
				if (tagpairs.Count == 0)
				{
					return 0;
				}

				return tagpairs.Max(pair => pair.ReferenceId);
			}
		}

		/// <summary>
		/// Pairs are found once here, so later changes to the tag list are not reflected.
		/// </summary>
		public TagPairingInformationProvider(List<InlineTag> iTags, int firstFreeRid)
		{
			tagpairs = new List<TagPair>();
			getTagPairs(iTags, firstFreeRid);
		}

		private void getTagPairs(List<InlineTag> iTags, int firstFreeRid)
		{
			if (iTags != null)
			{
				// Each open tag is paired with the first later close tag of the same name that is
				// not taken by a nested open tag of that name; an open tag with no such close
				// stays unpaired.
				for (int a = 0; a < iTags.Count; a++)
				{
					if (iTags[a].TagType == InlineTagTypes.Open)
					{
						int NestedCounter = 0;
						string tagName = iTags[a].Name;
						for (int b = a + 1; b < iTags.Count; b++)
						{
							if (iTags[b].Name == tagName)
							{
								if (iTags[b].TagType == InlineTagTypes.Open)
								{
									NestedCounter++;
								}

								if (iTags[b].TagType == InlineTagTypes.Close)
								{
									if (NestedCounter == 0)
									{
										// IDs are given in order of the open tags, so with
										// firstFreeRid 5 and three pairs they get 5, 6 and 7.
										tagpairs.Add(new TagPair(iTags[a], iTags[b], firstFreeRid++));
										break;
									}
									NestedCounter--;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// This function returns whether the tag is paired or not
		/// </summary>
		/// <param name="tag">The inline tag that is tested for being paired</param>
		/// <returns>True if paired, false if not</returns>
		public bool TagIsPaired(InlineTag tag)
		{
			// Any tag that is not Open is looked up among the closing tags.
			if (tag.TagType == InlineTagTypes.Open)
			{
				if (tagpairs.Any(x => x.OpenTag == tag))
				{
					return true;
				}
			}
			else
			{
				if (tagpairs.Any(x => x.CloseTag == tag))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Throws if the tag is not a closing tag or was never paired.
		/// </summary>
		public InlineTag GetPairForClosingTag(InlineTag tag)
		{
			if (tag.TagType != InlineTagTypes.Close)
			{
				throw new System.Exception("Not a closing tag!");
			}

			TagPair pair = tagpairs.FirstOrDefault(x => x.CloseTag == tag);
			if (pair != null)
			{
				return pair.OpenTag;
			}
			throw new System.Exception("Pair not found!");
		}

		//returns a tag pair's rid based on one of the pair's member (doesn't matter which one)
		internal int GetRidForTag(InlineTag tag)
		{
			// Throws if the tag belongs to no pair.
			return tagpairs.First(x => (x.OpenTag == tag) || (x.CloseTag == tag)).ReferenceId;
		}
	}
}
