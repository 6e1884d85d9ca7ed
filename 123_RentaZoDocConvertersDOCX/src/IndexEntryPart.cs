/*
 * Accumulates the text of one typed part of an index entry, split by the instrText object each
 * piece came from. AppendChar fills a temporary buffer, and InstrTextStartReached sets the source
 * index for the current run. FinishInstrTextRecording moves the buffer into the component list
 * under that index and clears it. The components can then be read back per source index, joined,
 * or measured.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.DocConverters.DOCX
{
	internal class IndexEntryPart
	{
		public IndexEntryPartTypes IndexPartType;
		private readonly StringBuilder temporaryTextBuilder;
		private int lastSourceInstrTextIndex = -1;
		private readonly List<InstrTextIdxAndTextForPart> instrTextComponentList = new List<InstrTextIdxAndTextForPart>();

		public IndexEntryPart(IndexEntryPartTypes indexEntryPartType, string text, int sourceInstrTextIdx)
		{
			IndexPartType = indexEntryPartType;
			temporaryTextBuilder = new StringBuilder(text);
			lastSourceInstrTextIndex = sourceInstrTextIdx;
		}

		public List<string> GetTextsForInstrTextIdx(int instrTextIdx)
		{
			return instrTextComponentList.Where(x => x.SourceInstrTextIndex == instrTextIdx).Select(x => x.InstrTextContent).ToList();
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (InstrTextIdxAndTextForPart txt in instrTextComponentList)
			{
				sb.Append(txt.InstrTextContent);
			}
			return sb.ToString();
		}

		public int GetFirstComponentsIdx()
		{
			if (instrTextComponentList.Count == 0)
			{
				return -1;
			}
			return instrTextComponentList.First().SourceInstrTextIndex;
		}

		public void InstrTextStartReached(int instrTextIdx)
		{
			lastSourceInstrTextIndex = instrTextIdx;
		}

		/// <summary>
		/// Call this at the end of every run; without it, a later InstrTextStartReached would file
		/// the buffered text under the newer index. The index resets to -1 afterwards.
		/// </summary>
		public void FinishInstrTextRecording()
		{
			instrTextComponentList.Add(new InstrTextIdxAndTextForPart(lastSourceInstrTextIndex, temporaryTextBuilder.ToString()));
			temporaryTextBuilder.Remove(0, temporaryTextBuilder.Length);
			lastSourceInstrTextIndex = -1;
		}

		public void AppendChar(char ch)
		{
			temporaryTextBuilder.Append(ch);
		}

		/// <summary>
		/// Counts the recorded components plus the unflushed buffer, so a part holding only
		/// buffered text still has a nonzero length.
		/// </summary>
		public int Length
		{
			get
			{
				int totalLength = 0;
				foreach (string str in instrTextComponentList.Select(x=>x.InstrTextContent))
				{
					totalLength += str.Length;
				}
				totalLength += temporaryTextBuilder.Length;
				return totalLength;
			}
		}

		/// <summary>
		/// Deep copy: component entries are rebuilt, so later changes to the original list do not
		/// reach the copy.
		/// </summary>
		public IndexEntryPart Clone()
		{
			IndexEntryPart copy = new IndexEntryPart(IndexPartType, temporaryTextBuilder.ToString(), lastSourceInstrTextIndex);
			foreach (InstrTextIdxAndTextForPart instr in instrTextComponentList)
			{
				copy.instrTextComponentList.Add(new InstrTextIdxAndTextForPart(instr.SourceInstrTextIndex, instr.InstrTextContent));
			}
			return copy;
		}
	}
}
