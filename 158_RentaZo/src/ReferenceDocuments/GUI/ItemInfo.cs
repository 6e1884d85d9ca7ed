using System.Collections.Generic;
using System.IO;
using RentaZo.DocConverterConfiguration;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// One file of the pairing done by FilePairMaker: the file, its name without extension (files of the same
	/// base name pair first) and the bigram similarity of that name to another file's. Written from FilePairMaker,
	/// its only caller; no part holds it.
	/// </summary>
	internal class ItemInfo
	{
		public readonly ImportableFile file;
		public readonly string fileWithoutExtension;
		private readonly List<string> bigrams;

		public ItemInfo(ImportableFile file)
		{
			this.file = file;
			fileWithoutExtension = Path.GetFileNameWithoutExtension(file.FileName);
			bigrams = getBigrams(fileWithoutExtension.ToLowerInvariant());
		}

		/// <summary>
		/// Dice similarity of the two names' letter pairs: 1 for the same pairs, 0 for none in common.
		/// </summary>
		public float GetMatchRate(ItemInfo other)
		{
			int total = bigrams.Count + other.bigrams.Count;
			if (total == 0)
				return 0f;
			List<string> rest = new List<string>(other.bigrams);
			int common = 0;
			foreach (string b in bigrams)
			{
				if (rest.Remove(b))
					common++;
			}
			return 2f * common / total;
		}

		private static List<string> getBigrams(string s)
		{
			List<string> result = new List<string>();
			for (int i = 0; i + 1 < s.Length; i++)
				result.Add(s.Substring(i, 2));
			return result;
		}
	}
}
