/*
 * Queues text as a first-in, first-out list of units. Translatable text is split into one unit per
 * character, each given the next index. Non-translatable text becomes a single unit that takes the
 * current index without advancing it. GetValue removes units from the front and counts the
 * translatable characters consumed in ActIdx, while CurrentIdx is the number of translatable
 * characters added. For example, AddTransData("ab") gives indices 0 and 1 and sets CurrentIdx to
 * 2, and a following AddNonTransData("<x/>") gets index 2.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace RentaZo.DocConverters.XLIFF
{
    class XLIFFBuffer
    {
        /// <summary>
        /// Counts the translatable characters added so far, which is the next index to assign.
        /// </summary>
        long elemnum;
        /// <summary>
        /// Counts the translatable, non-marker units removed by GetValue.
        /// </summary>
        long actidx;

        LinkedList<XLIFFBufferUnit> buffer;

        public XLIFFBuffer()
        {
            this.elemnum = 0;
            this.actidx = 0;

            buffer = new LinkedList<XLIFFBufferUnit>();
        }

        public void AddTransData(StringBuilder data, XLIFFBufferUnit.SourceTypes sourcetype)
        {
            // The text is split per UTF-16 char, so a surrogate pair becomes two units with two
            // indices.
            for (int i = 0; i < data.Length; i++)
                buffer.AddLast(new XLIFFBufferUnit(data[i].ToString(), elemnum++, true, sourcetype));
        }

        public void AddNonTransData(StringBuilder data, XLIFFBufferUnit.SourceTypes sourcetype)
        {
            buffer.AddLast(new XLIFFBufferUnit(data.ToString(), elemnum, false, sourcetype));
        }

        public long ActIdx
        {
            get
            {
                return actidx;
            }
        }

        public long CurrentIdx
        {
            get
            {
                return elemnum;
            }
        }

        /// <summary>
        /// Returns null when the queue is empty. Non-translatable units and label markers are
        /// removed without changing ActIdx.
        /// </summary>
        public XLIFFBufferUnit GetValue()
        {
            if (buffer.Count == 0)
                return null;

            XLIFFBufferUnit result = buffer.First.Value;
            if (result.Translatable && !result.IsLabelStart)
                actidx++;
            buffer.RemoveFirst();

            return result;
        }

        public long Count
        {
            get
            {
                return buffer.Count;
            }
        }

        /// <summary>
        /// Renders each unit as " [idx:value]" and each label marker as "{L}". For example, "ab"
        /// queued by AddTransData renders as " [0:a] [1:b]".
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            if (buffer.Count > 0)
            {
                for (LinkedListNode<XLIFFBufferUnit> item = buffer.First; item != null; item = item.Next)
                {
                    if (item.Value.IsLabelStart)
                        result.Append("{L}");
                    else
                        result.Append(" [" + item.Value.Idx.ToString() + ":" + item.Value.Value + "]");
                }
            }
            return result.ToString();
        }

        public string StringVal
        {
            get { return this.ToString(); }
        }


        internal void AddLabelMarker()
        {
            // A label marker is an empty, translatable Target unit that takes the current index
            // without advancing it.
            buffer.AddLast(new XLIFFBufferUnit("", elemnum, true, XLIFFBufferUnit.SourceTypes.Target, true)); 
        }
    }



    /// <summary>
    /// Holds one queued value with its index, translatability, source type and label-marker flag.
    /// It cannot be changed after construction.
    /// </summary>
    class XLIFFBufferUnit
    {
        string value;
        long idx;
        bool translatable;
        SourceTypes sourcetype;
        public bool IsLabelStart { get; private set; }

        public XLIFFBufferUnit(string value, long idx, bool translatable, SourceTypes sourcetype, bool isLabelStart = false)
        {
            this.value = value;
            this.idx = idx;
            this.translatable = translatable;
            this.sourcetype = sourcetype;

            // A label marker must be translatable; combining isLabelStart with translatable false
            // throws ApplicationException.
            if (isLabelStart && !translatable)
                throw new ApplicationException("Label starters should be translatabels");
            
            this.IsLabelStart = isLabelStart;
        }

        public string Value
        {
            get 
            { 
                return value; 
            }
        }

        public long Idx
        {
            get
            {
                return idx;
            }
        }

        public bool Translatable
        {
            get
            {
                return translatable;
            }
        }

        public enum SourceTypes
        {
            Source,
            Target,
            Control
        }

        public SourceTypes SourceType
        {
            get
            {
                return sourcetype;
            }
        }

    }
}
