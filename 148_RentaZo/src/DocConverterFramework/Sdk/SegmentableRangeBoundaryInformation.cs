/*
 * Keeps inclusive label ranges, persists them as an XML file in a storage folder and answers
 * whether two labels fall in the same range. Ranges can be added in any order. They are sorted by
 * starting label only when needed, tracked by rangesAreSorted, and checked for overlap at that
 * point. Save and BelongToSameRange trigger this sort. Range lookup is a binary search over the
 * sorted list. Load returns null when there is no folder or no stored file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace RentaZo.DocConverterFramework.Sdk
{
    public class SegmentableRangeBoundaryInformation
    {
        private static string SkeletonStorageFileName = "SegRangeInfo.xml";

        private List<RangeInformation> ranges = new List<RangeInformation>();
        /// <summary>
        /// Stays int.MinValue until the first AddRange, then holds the largest ending label added
        /// so far.
        /// </summary>
        private int maxAddedLabel = int.MinValue;
        public int MaxAddedLabel => maxAddedLabel;
        /// <summary>
        /// AddRange clears this flag and sorting sets it; CopyFrom copies it from the source.
        /// </summary>
        private bool rangesAreSorted = false;

        private const string Tag_SegmentationInformation = "SegmentationInformation";
        private const string Tag_SegmentableRanges = "SegmentableRanges";
        private const string Tag_Range = "Range";
        private const string Att_start = "start";
        private const string Att_end = "end";



        internal SegmentableRangeBoundaryInformation()
        {
        }

        /// <summary>
        /// Sorting and validation run before the XML is built, so overlapping ranges throw before
        /// any file is created. The file holds one Range element with start and end attributes for
        /// each range, in sorted order, and File.Create overwrites an existing file.
        /// </summary>
        public void Save(string skeletonStorageFolder)
        {
            var fileSystem = DocConverterFileSystem.Default;
            SortAcordingToStartingLabelAndCheckSanity();
            XmlDocument doc = new XmlDocument();
            var root = doc.CreateElement(string.Empty, Tag_SegmentationInformation, string.Empty);
            var rangesEl = doc.CreateElement(string.Empty, Tag_SegmentableRanges, string.Empty);
            root.AppendChild(rangesEl);
            doc.AppendChild(root);
            foreach (var range in ranges)
            {
                var rangeEl = doc.CreateElement(string.Empty, Tag_Range, string.Empty);
                var a0 = doc.CreateAttribute(Att_start);
                a0.Value = range.StartingLabel.ToString();
                rangeEl.Attributes.Append(a0);
                var a1 = doc.CreateAttribute(Att_end);
                a1.Value = range.EndingLabel.ToString();
                rangeEl.Attributes.Append(a1);
                rangesEl.AppendChild(rangeEl);
            }

            using (Stream writeStream = fileSystem.File.Create(Path.Combine(skeletonStorageFolder, SegmentableRangeBoundaryInformation.SkeletonStorageFileName)))
            {
                doc.Save(writeStream);
            }
        }

        /// <summary>
        /// Each range must start after the previous one ends, so ranges are strictly disjoint. The
        /// initial -2 lets a first range at -1 pass. Example: [0,3],[4,6] passes, but [0,3],[3,5]
        /// throws because 3 &lt;= 3. Two [-1,-1] ranges also throw.
        /// </summary>
        public void SortAcordingToStartingLabelAndCheckSanity()
        {
            if (rangesAreSorted)
                return;
            ranges.Sort((x, y) => { return x.StartingLabel.CompareTo(y.StartingLabel); });
            rangesAreSorted = true;
            int prevEndingLabel = -2;
            foreach (var item in ranges)
            {
                if (item.StartingLabel <= prevEndingLabel)
                    throw new Exception("The range starts too early.");
                prevEndingLabel = item.EndingLabel;
            }
        }

        /// <summary>
        /// With a null XmlResolver, external resources such as DTDs referenced by the file are not
        /// fetched while loading.
        /// </summary>
        public static SegmentableRangeBoundaryInformation Load(string skeletonStorageFolder)
        {
            var fileSystem = DocConverterFileSystem.Default;
            string path = null;
            if (skeletonStorageFolder != null && fileSystem.File.Exists(Path.Combine(skeletonStorageFolder, SegmentableRangeBoundaryInformation.SkeletonStorageFileName)))
                path = Path.Combine(skeletonStorageFolder, SegmentableRangeBoundaryInformation.SkeletonStorageFileName);

            if (path == null)
                return null;
            var ret = new SegmentableRangeBoundaryInformation();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (var stream = fileSystem.File.OpenRead(path))
            {
                doc.Load(stream);
            }

            // Reads every Range element at any depth. GetAttribute returns an empty string for a
            // missing attribute, and int.Parse then throws. Ranges go through AddRange, so the
            // loaded instance starts unsorted.
            var nl = doc.GetElementsByTagName(SegmentableRangeBoundaryInformation.Tag_Range);
            foreach (var element in nl)
            {
                var xe = element as XmlElement;
                ret.AddRange(int.Parse(xe.GetAttribute(SegmentableRangeBoundaryInformation.Att_start)), int.Parse(xe.GetAttribute(SegmentableRangeBoundaryInformation.Att_end)));
            }

            return ret;
        }

        /// <summary>
        /// The RangeInformation constructor validates the pair, but overlap with existing ranges is
        /// only checked at the next sort.
        /// </summary>
        public void AddRange(int firstLabel, int lastLabel)
        {
            ranges.Add(new RangeInformation(firstLabel, lastLabel));
            maxAddedLabel = Math.Max(maxAddedLabel, lastLabel);
            rangesAreSorted = false;
        }

        /// <summary>
        /// Deep-copies the ranges so later changes to either instance do not affect the other;
        /// copying from itself does nothing.
        /// </summary>
        internal void CopyFrom(SegmentableRangeBoundaryInformation orig)
        {
            if (this == orig)
                return;
            rangesAreSorted = orig.rangesAreSorted;
            maxAddedLabel = orig.maxAddedLabel;
            ranges.Clear();
            foreach (var item in orig.ranges)
            {
                ranges.Add(new RangeInformation(item.StartingLabel, item.EndingLabel));
            }
        }

        /// <summary>
        /// Indexes the list as it currently stands. The order is sorted only if a sort has already
        /// run since the last AddRange.
        /// </summary>
        public SegmentableRangeBoundaryInformation.RangeInformation GetSortedRange(int idx)
        {
            return ranges[idx];
        }

        public int RangeCount
        {
            get { return ranges.Count; }
        }

        /// <summary>
        /// A -1 label never shares a range, and equal labels always do. With no ranges at all,
        /// every pair counts as the same range. Otherwise the range holding startLabel is found and
        /// endLabel is tested against its bounds. Example: with [0,4],[5,9], (2,4) is true and
        /// (2,6) is false. A startLabel outside every range throws.
        /// </summary>
        public bool BelongToSameRange(int startLabel, int endLabel)
        {
            if (startLabel < -1 || endLabel < -1)
                throw new Exception("Such labels are not supported");
            if (startLabel == -1 || endLabel == -1)
                return false;
            if (startLabel == endLabel)
                return true;
            if (this.ranges.Count == 0)
                return true;

            SortAcordingToStartingLabelAndCheckSanity();

            var rangeOfStart = this.findRangeForLabel(startLabel, 0, ranges.Count - 1);
            return rangeOfStart.StartingLabel <= endLabel && rangeOfStart.EndingLabel >= endLabel;
        }

        private SegmentableRangeBoundaryInformation.RangeInformation findRangeForLabel(int label, int startPos, int endPos)
        {
            if (startPos == endPos)
            {
                if (this.ranges[startPos].StartingLabel <= label && this.ranges[startPos].EndingLabel >= label)
                    return ranges[startPos];
                throw new Exception("Something is not right, this range should be the one.");
            }
            // Narrows to the leftmost range whose end is at least the label. Example: with
            // [0,4],[5,9],[10,12] and label 7, middle 1 ends at 9 ≥ 7, giving (0,1). Then middle 0
            // ends at 4 < 7, giving (1,1), and [5,9] contains 7. A label past every range ends on
            // the last one, fails the bounds test and throws.
            int middle = (startPos + endPos) / 2;
            if (this.ranges[middle].EndingLabel >= label)
            {
                return this.findRangeForLabel(label, startPos, middle);
            }
            return this.findRangeForLabel(label, middle + 1, endPos);
        }

        public class RangeInformation
        {
            public int StartingLabel { get; private set; }
            public int EndingLabel { get; private set; }

            /// <summary>
            /// A range needs start ≤ end and start ≥ -1, and -1 is allowed only as [-1,-1].
            /// Example: (-1,3) throws.
            /// </summary>
            internal RangeInformation(int startingLabel, int endingLabel)
            {
                if (startingLabel > endingLabel) throw new Exception("This is not right.");
                if (startingLabel < -1) throw new Exception("This is not right.");
                if (startingLabel == -1 && endingLabel != -1) throw new Exception("-1 ranges belong to translatable attributes, but in those cases the end values should also be -1.");
                this.StartingLabel = startingLabel;
                this.EndingLabel = endingLabel;
            }
        }
    }
}
