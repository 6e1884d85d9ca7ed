/*
 * Rebuilds a list of source/target file pairs for import. Invalid and manually linked pairs are
 * kept as they are. Source-only, target-only and automatically linked entries are broken up into
 * source and target candidates and matched again: first by equal names without extension, then by
 * a similarity score for the sources still unmatched. Ties go to a matching extension and then to
 * the nearest file size. A matched target leaves the pool, so it can pair with only one source,
 * and targets left over become unpaired entries.
 */
using System;
using System.Collections.Generic;
using RentaZo.DocConverterConfiguration;
using RentaZo.Common.Data;
using System.IO;

namespace RentaZo.ReferenceDocuments.GUI
{
	public class FilePairMaker
	{
		/// <summary>
		/// With no name match the list is empty, and pickBestMatch falls through and returns null.
		/// </summary>
		private static ItemInfo FindPairWithTheSameName(ItemInfo sourceInfo, List<ItemInfo> targetCandidates)
		{
			List<ItemInfo> bestMatchList = getFilesWithMatchingNames(sourceInfo, targetCandidates);
			return pickBestMatch(sourceInfo, bestMatchList);
		}

		private static ItemInfo FindBestSimilarPair(ItemInfo sourceInfo, List<ItemInfo> targetCandidates)
		{
			List<ItemInfo> bestMatchList = getFilesWithMatchingNames(sourceInfo, targetCandidates);
			if (bestMatchList.Count == 0)
			{
				bestMatchList = getSimilarFiles(sourceInfo, targetCandidates);
				if (bestMatchList == null)
					return null;
			}
			return pickBestMatch(sourceInfo, bestMatchList);
		}

		/// <summary>
		/// Ties are broken by extension and then by file size, which is read from disk. The size
		/// limit starts at twice the source size: for a 100-byte source, targets of 150 and 320
		/// bytes differ by 50 and 220, so only the 150-byte file can win. If no target is within
		/// the limit, the result is null.
		/// </summary>
		private static ItemInfo pickBestMatch(ItemInfo sourceInfo, List<ItemInfo> bestMatchList)
		{
			if (bestMatchList.Count == 1)
				return bestMatchList[0];

			List<ItemInfo> sameExtensionList = new List<ItemInfo>();
			foreach (ItemInfo target in bestMatchList)
			{
				if (Path.GetExtension(sourceInfo.file.FileName) == Path.GetExtension(target.file.FileName))
				{
					sameExtensionList.Add(target);
				}
			}
			if (sameExtensionList.Count > 0)
				bestMatchList = sameExtensionList;
			if (bestMatchList.Count == 1)
				return bestMatchList[0];
			// In last resort, we return the file with the closest file size.
			FileInfo info = new FileInfo(sourceInfo.file.FullPath);
			long size = info.Length;
			long bestSize = size * 2;
			ItemInfo best = null;
			foreach (ItemInfo target in bestMatchList)
			{
				info = new FileInfo(target.file.FullPath);
				if (Math.Abs(size - info.Length) < bestSize)
				{
					bestSize = Math.Abs(size - info.Length);
					best = target;
				}
			}
			return best;
		}

		/// <summary>
		/// Keeps every target tied at the highest rate and skips the source's own path. Rates 0.3,
		/// 0.5 and 0.5 leave the two 0.5 targets. If the best rate is below 0.25, the result is
		/// null.
		/// </summary>
		private static List<ItemInfo> getSimilarFiles(ItemInfo sourceInfo, List<ItemInfo> targetCandidates)
		{
			List<ItemInfo> matchList = new List<ItemInfo>();
			float highestMatchRate = 0f;
			foreach (ItemInfo target in targetCandidates)
			{
				if (sourceInfo.file.FullPath == target.file.FullPath)
					continue;
				float matchRate = sourceInfo.GetMatchRate(target);
				if (matchRate == highestMatchRate)
				{
					matchList.Add(target);
				}
				if (matchRate > highestMatchRate)
				{
					highestMatchRate = matchRate;
					matchList.Clear();
					matchList.Add(target);
				}
			}
			// Minimum 25% similarity
			if (highestMatchRate < 0.25)
				return null;
			return matchList;
		}

		private static List<ItemInfo> getFilesWithMatchingNames(ItemInfo sourceInfo, List<ItemInfo> targetCandidates)
		{
			List<ItemInfo> bestMatchList = new List<ItemInfo>();
			foreach (ItemInfo target in targetCandidates)
			{
				if (sourceInfo.fileWithoutExtension == target.fileWithoutExtension)
					bestMatchList.Add(target);
			}
			return bestMatchList;
		}

		public static SortableBindingList<ImportableFilePair> CreatePairs(SortableBindingList<ImportableFilePair> originalList)
		{
			SortableBindingList<ImportableFilePair> result = new SortableBindingList<ImportableFilePair>();
			List<ItemInfo> sourceCandidates = new List<ItemInfo>();
			List<ItemInfo> targetCandidates = new List<ItemInfo>();
			foreach (ImportableFilePair pair in originalList)
			{
				// Automatic links feed both candidate lists, so earlier automatic pairs are
				// matched again from scratch.
				if (pair.LinkType == AlignmLinkType.Invalid || pair.LinkType == AlignmLinkType.ManualLink)
				{
					result.Add(pair);
				}
				if (pair.LinkType == AlignmLinkType.SourceOnly || pair.LinkType == AlignmLinkType.AutomaticLink)
				{
					sourceCandidates.Add(new ItemInfo(pair.SourceSideFile));
				}
				if (pair.LinkType == AlignmLinkType.TargetOnly || pair.LinkType == AlignmLinkType.AutomaticLink)
				{
					targetCandidates.Add(new ItemInfo(pair.TargetSideFile));
				}
			}
			addImportablePairs(result, sourceCandidates, targetCandidates);
			return result;
		}

		/// <summary>
		/// Every name match claims its target before the similarity round starts, so a merely
		/// similar source cannot take a target that another source matches by name.
		/// </summary>
		static void addImportablePairs(SortableBindingList<ImportableFilePair> resultList, 
			List<ItemInfo> sourceCandidates, List<ItemInfo> targetCandidates)
		{
			List<ItemInfo> secondRoundSource = new List<ItemInfo>();
			foreach (ItemInfo s in sourceCandidates)
			{
				ItemInfo t = FindPairWithTheSameName(s, targetCandidates);
				if (t == null)
				{
					secondRoundSource.Add(s);
					continue;
				}
				addFilePair(resultList, s, t);
				targetCandidates.Remove(t);
			}
			foreach (ItemInfo s in secondRoundSource)
			{
				ItemInfo t = FindBestSimilarPair(s, targetCandidates);
				addFilePair(resultList, s, t);
				if (t != null)
					targetCandidates.Remove(t);
			}
			// Some targets maybe left over
			foreach (ItemInfo t in targetCandidates)
			{
				resultList.Add(new ImportableFilePair(null, t.file));
			}
		}

		static void addFilePair(SortableBindingList<ImportableFilePair> resultList, ItemInfo sourceInfo, ItemInfo targetInfo)
		{
			// With no target the pair stays source-only, and only full pairs are marked
			// AutomaticLink.
			if (targetInfo == null)
			{
				resultList.Add(new ImportableFilePair(sourceInfo.file, null));
				return;
			}
			ImportableFilePair p = new ImportableFilePair(sourceInfo.file, targetInfo.file);
			p.LinkType = AlignmLinkType.AutomaticLink;
			resultList.Add(p);
		}
	}
}
