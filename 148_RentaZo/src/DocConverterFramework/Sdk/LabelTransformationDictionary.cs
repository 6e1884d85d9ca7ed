/*
 * Keeps a two-way mapping between new label numbers and the old labels each one replaces.
 * NewLabelToOldLabels maps one new label to many old ones and is the half written to disk.
 * oldLabelToNewLabel is its inverse, rebuilt on load and updated by every mapping call, and it
 * lets each old label belong to at most one new label. maxNewLabel follows the highest new label;
 * it drives the ordering check in AddNewLabel and the helpers that test or drop an unused last
 * label. The table is read and written as XML in a given directory through the converter's default
 * file system.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using Bridarix.Utils;

namespace RentaZo.DocConverterFramework.Sdk
{
	public class LabelTransformationDictionary
	{
		public const string FILENAME = "LabConversionTable.dat";
		public readonly SerializableDictionary<int, List<int>> NewLabelToOldLabels;
		private Dictionary<int, int> oldLabelToNewLabel;
		public int MaxNewLabel => maxNewLabel;

		internal bool IsOldLabelMapped(int oldId) => oldLabelToNewLabel.ContainsKey(oldId);

		public LabelTransformationDictionary()
		{
			NewLabelToOldLabels = new SerializableDictionary<int, List<int>>();
			oldLabelToNewLabel = new Dictionary<int, int>();
		}
		/// <summary>
		/// The inverse map is rebuilt with Add, so a file that lists one old label under two new
		/// labels throws while loading. maxNewLabel starts at -1 and ends as the largest key.
		/// </summary>
		public LabelTransformationDictionary(string mrdDirectory, string fileName = FILENAME)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;
			string fullPath = Path.Combine(mrdDirectory, fileName);
			using (var stream = fileSystem.File.OpenRead(fullPath))
				NewLabelToOldLabels = (SerializableDictionary<int, List<int>>)SerializationHelper.DeserializeXMLFromMemory(typeof(SerializableDictionary<int, List<int>>), stream);

			this.oldLabelToNewLabel = new Dictionary<int, int>();

			foreach (var pair in this.NewLabelToOldLabels)
			{
				foreach (var oldLab in pair.Value)
					this.oldLabelToNewLabel.Add(oldLab, pair.Key);

				maxNewLabel = Math.Max(maxNewLabel, pair.Key);
			}
		}

		public readonly SegmentableRangeBoundaryInformation SegmentableRangeBoundaryInformation = new SegmentableRangeBoundaryInformation();

		public void Save(string mrdDirectory, string fileName = FILENAME)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;
			string fullPath = Path.Combine(mrdDirectory, fileName);
			using (var memoryStream = SerializationHelper.SerializeXMLToMemory(this.NewLabelToOldLabels))
			using (var fileStream = fileSystem.File.Create(fullPath))
			{
				// Rewound so the copy starts at the beginning of the serialized data, wherever the
				// serializer left the position.
				memoryStream.Position = 0;
				memoryStream.CopyTo(fileStream);
			}
		}

		public void AddNewLabel(int newLab, bool supressSanityCheck = false)
		{
			// New labels must arrive in order: one more than the current maximum or lower is
			// accepted, and so is 1. Example: with maxNewLabel 4, adding 5 or 3 passes and 7
			// throws; from the initial -1, adding 1 passes. Re-adding an existing label changes
			// nothing.
			if (!supressSanityCheck && newLab > maxNewLabel + 1 && newLab != 1)//Insert into the loc translation text doesn't always start with label 1
				throw new ArgumentException($"Adding {newLab} but MaxNewLabel is only {maxNewLabel}");

			maxNewLabel = Math.Max(newLab, maxNewLabel);
			if (!NewLabelToOldLabels.ContainsKey(newLab))
				NewLabelToOldLabels.Add(newLab, new List<int>());
		}

		public void MapOldLabel(int newLab, int oldLab, bool supressSanityCheck = false)
		{
			// Mapping an old label again to the same new label is allowed and changes nothing. A
			// different target throws before any state is touched.
			if (oldLabelToNewLabel.TryGetValue(oldLab, out int mappedNewLab) && mappedNewLab != newLab)
				throw new InvalidOperationException("Old label is already mapped to a different new label.");

			this.AddNewLabel(newLab, supressSanityCheck);

			if (!NewLabelToOldLabels[newLab].Contains(oldLab))
				NewLabelToOldLabels[newLab].Add(oldLab);

			if (!oldLabelToNewLabel.ContainsKey(oldLab))
				oldLabelToNewLabel.Add(oldLab, newLab);
		}
		/// <summary>
		/// Each label goes through MapOldLabel with the check on, so a failure partway leaves the
		/// earlier labels mapped.
		/// </summary>
		public void MapOldLabels(int newLab, IEnumerable<int> oldLabs)
		{
			if (oldLabs == null) throw new ArgumentNullException(nameof(oldLabs));
			foreach (var oldLab in oldLabs)
				MapOldLabel(newLab, oldLab);
		}

		public int GetFirstOldFromNew(int newLab)
		{
			// Gives the first old label in insertion order, not the smallest; an empty list makes
			// the index throw.
			return NewLabelToOldLabels[newLab][0];
		}

		/// <summary>
		/// Old label must be mapped to a new label.
		/// </summary>
		public int GetNewLabel(int oldLabel)
		{
			return oldLabelToNewLabel[oldLabel];
		}

		public IList<int> GetOldLabelsSorted(int newLab)
		{
			var list = new List<int>();
			list.AddRange(NewLabelToOldLabels[newLab]);
			list.Sort();
			return list;
		}

		public IList<int> GetAllOldLabels()
		{
			var list = new List<int>(oldLabelToNewLabel.Keys.Count);
			list.AddRange(oldLabelToNewLabel.Keys);
			return list;
		}

		public void CopyFrom(LabelTransformationDictionary rhs)
		{
			// Both maps get fresh containers, including a new list per new label, so later changes
			// to either object don't reach the other.
			maxNewLabel = rhs.maxNewLabel;
			oldLabelToNewLabel.Clear();
			foreach (var pair in rhs.oldLabelToNewLabel)
				oldLabelToNewLabel.Add(pair.Key, pair.Value);

			NewLabelToOldLabels.Clear();
			foreach (var pair in rhs.NewLabelToOldLabels)
				this.NewLabelToOldLabels.Add(pair.Key, new List<int>(pair.Value));

			this.SegmentableRangeBoundaryInformation.CopyFrom(rhs.SegmentableRangeBoundaryInformation);
		}

		public bool RemoveLastNewLabelIfNotUsed()
		{
			// maxNewLabel is decremented by one, not set to the next existing key.
			if (NewLabelToOldLabels[MaxNewLabel].Count == 0)
			{
				NewLabelToOldLabels.Remove(maxNewLabel);
				maxNewLabel--;
				return true;
			}
			return false;
		}

		public int GetFirstNewLabel()
		{
			if (NewLabelToOldLabels.Count == 0)
				throw new Exception("No labels in the dictionary yet.");

			// The int.MaxValue sentinel would only matter for an empty key set, which the check
			// above already excludes.
			return this.NewLabelToOldLabels.Keys.Concat(new[] { int.MaxValue }).Min();
		}

		public bool LastLabelAlreadyUsed
		{
			get
			{
				// An empty dictionary reports true, which also keeps the lookup below from running
				// with the initial -1.
				if (NewLabelToOldLabels.Count == 0) return true;

				bool result = NewLabelToOldLabels[maxNewLabel].Count > 0;
				return result;
			}
		}

		private int maxNewLabel = -1;
	}
}
