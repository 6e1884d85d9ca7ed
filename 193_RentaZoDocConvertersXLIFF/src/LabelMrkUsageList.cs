/*
 * Keeps an ordered list of labels, each flagged with whether it uses an mrk and whether that mrk
 * has been consumed. Callers address entries by the index at which they were added.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.XLIFF
{
    class LabelMrkUsage
    {
        readonly string label;
        readonly bool useMrk;
        bool used = false;

        public string Label => label;

        public bool UseMrk => useMrk;

        /// <summary>
        /// One-way flag: only a false-to-true change is accepted. Setting it to true a second time,
        /// or to false at any time, throws, so each entry can be marked used once.
        /// </summary>
        public bool Used
        {
            get => used;
            set
            {
                if(used == false && value == true)
                {
                    used = value;
                    return;
                }

                throw new Exception("Mark usage can be set only false -> true!");
            }
        }
        public LabelMrkUsage(string label, bool useMrk)
        {
            this.label = label;
            this.useMrk = useMrk;
        }

    }
    class LabelMrkUsageList
    {
        readonly List<LabelMrkUsage> labelMrkUsageList = new List<LabelMrkUsage>{ };

        public LabelMrkUsageList()
        {
        }

        public int Count => labelMrkUsageList.Count;

        public void AddLabelMrkUsage(string labelId, bool useMrk)
        {
            labelMrkUsageList.Add(new LabelMrkUsage(labelId, useMrk));
        }

        public string GetLabelOfMrkUsage(int index)
        {
            return labelMrkUsageList[index].Label;
        }

        public bool UsesMrk(int index)
        {
            return labelMrkUsageList[index].UseMrk;
        }

        public bool IsMrkUsed(int index)
        {
            return labelMrkUsageList[index].Used;
        }

        /// <summary>
        /// Throws if this entry was already marked used, because of the one-way Used setter.
        /// </summary>
        public void SetUsed(int index)
        {
            labelMrkUsageList[index].Used = true;
        }
    }
}
