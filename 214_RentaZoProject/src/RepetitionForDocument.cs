/*
 * Keeps repetition data for one document and target language as a map from row Guid to
 * RepetitionRowInfo, and writes or reads that map in compact binary form. CompactSave writes a
 * flag header, the pair count, then each row Guid followed by its row info; the buffer constructor
 * reads them back in that order.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using Bridarix.Utils;

namespace RentaZo.Project
{
	/// <summary>
	/// Stores the repetiton data in a compact form for one document
	/// </summary>
	public class RepetitionForDocument : RentaZo.Translation.IRepetitionDataSource
	{
		#region ICompactSerializable Members

        /// <summary>
        /// The write order must stay in step with the buffer constructor, which reads the same
        /// sequence.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            var csh = new CompactSerializationHelper(buf, false, false);
					
            //we don't have any flags currently.
            csh.SaveFlags();
				
            //number of pairs
            buf.WriteCompactNumber(perRow.Count);

            foreach (KeyValuePair<Guid, RepetitionRowInfo> p in perRow)
            {
                buf.WriteGUID(p.Key);
                p.Value.CompactSave(buf);
            }
        }

		/// <summary>
		/// Restores the repetition data from a buffer
		/// </summary>
		/// <param name="buf">the  buffer</param>
		public RepetitionForDocument(string targetLang, Guid documentGuid, ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);
						
            this.DocumentGuid = documentGuid;
            this.TargetLang = targetLang;

			//number of pairs
			int n = buf.ReadCompactNumber();					
			for(int i=0; i<n; ++i)
			{
                // A Guid that appears twice in the buffer keeps the later row info.
                perRow[buf.ReadGUID()] = new RepetitionRowInfo(buf);
			}

			if (csh.GetSkipBytes())
				csh.SkipToEndOfSkipRegion();
		}

		#endregion

        private Dictionary<Guid, RepetitionRowInfo> perRow = new Dictionary<Guid, RepetitionRowInfo>();
        public string TargetLang { get; private set; }
        public Guid DocumentGuid { get; private set; }

        public RepetitionForDocument(string targetLang, Guid documentGuid)
        {
            // Empty strings are rejected as well, also with ArgumentNullException.
            if (string.IsNullOrEmpty(targetLang))
                throw new ArgumentNullException("targetLang");
            this.TargetLang = targetLang;
            this.DocumentGuid = documentGuid;
        }

        #region IRepetitionDataSource Members

        public RepetitionRowInfo this[Guid rowGuid]
        {
            get
            {
                // Unknown rows get a non-first entry with count 0, which IsRepetition reports as
                // not a repetition, instead of throwing.
                if (perRow.ContainsKey(rowGuid))
                    return perRow[rowGuid];
                else
                    return new RepetitionRowInfo(false, 0);
            }
            set
            {
                // Adds the row or replaces its earlier info.
                perRow[rowGuid] = value;
            }
        }

        public bool ContainsRow(Guid rowGuid)
        {
            return perRow.ContainsKey(rowGuid);
        }

        #endregion
    }
}
