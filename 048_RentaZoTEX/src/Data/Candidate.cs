using RentaZo.Languages;
using RentaZo.TEX.Extraction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Common.Resources;

namespace RentaZo.TEX.Data
{
	[Serializable]
	/// <summary>
	/// <para>Candidate keeps information about an candidate term of the wide range of domain terms.</para>
	/// <para>The candidate may be the main form of a term (in this case, this is a representative instance), or a merged candidate belonging to a main form.</para>
	/// <para>The candidate is read-only unless its not constructed via TEXHelper. Modifying functions set the dirty flag.</para>
	/// </summary>
	public class Candidate : ICompactSerializable
	{
		#region Fields
		internal static Language ActualTargetLanguage;
		private readonly TEXData parentTEXData;

		private List<int> mergedCandidateIds; //indices of the merged candidates
		private int mergedIntoID; //the candidate this candidate is merged into. -1 if this candidate isn't merged
		private List<int> hiddenByIds; //the indices of the candidates this candidate is hidden by
		private List<int> hidesIds; //the indices of the candidates this candidate hides


		private Dictionary<string, List<Term>> targetTermsByLang; //termek a target szovegekhez

		private string sourceExample = "";
		private Dictionary<string, string> targetExamplesByLang = new Dictionary<string, string>();

		private List<Term> sourceTerms; //source termben tobb kulonbozo term volt

		private int count;

		[NonSerialized]
		private bool dirty = false;

		[NonSerialized]
		private bool updated = false;
		#endregion

		#region Matching

		/// <summary>
		/// Only candidates with a single source term can be matched; a candidate with several
		/// source terms always gives No. The first Partial or Full result from any pair of source
		/// terms wins.
		/// </summary>
		public static Term.PrefixMatch Match(Candidate active, Candidate other, string wildChars)
		{
			if(active.SourceTermCount > 1 || other.SourceTermCount > 1) return Term.PrefixMatch.No;
			foreach(Term at in active.SourceTerms)
			{
				foreach(Term ot in other.SourceTerms)
				{
					Term.PrefixMatch res=Term.Match(at,ot,wildChars);
					if(Term.PrefixMatch.Partial==res || Term.PrefixMatch.Full==res) return res;
				}
			}
			return Term.PrefixMatch.No;
		}

		#endregion

		#region Private regular TB handling fields

		internal List<TBOccurrenceHit> tbRegularHits = new List<TBOccurrenceHit>();
		internal List<CandidateOccurrenceItem> manualItems = new List<CandidateOccurrenceItem>();

		#endregion

		public int ID
		{ get; private set; }

		/// <summary>
		/// If this candidate was imported from a TB, this is the original entry ID in the TB and TBId property is set.
		/// ID can not be used in this case since a TB entry can be split onto two markers.
		/// </summary>
		public int TBEntryID
		{get; set;}

		public IEnumerable<Term> SourceTerms { get { return sourceTerms; } }
		public int SourceTermCount { get { return sourceTerms.Count; } }
		public Term OriginalSourceTerm { get; private set; }

		public CandidateStatus Status { get; set; }

		public double Score { get; set; }

		public bool HidingShorter { get { return hidesIds.Count > 0; } }
		public bool Dirty { get { return dirty; } set { dirty = value; } }
		public bool Updated { get { return updated; } set { updated = value; } }

		/// <summary>
		/// How many times this term and its merged candidates occur in the document.
		/// </summary>
		public int CountWithChildren
		{
			get
			{
				int actual = count;
				// Children add only their own count, because MergeWith keeps groups one level
				// deep.
				foreach(Candidate candidate in MergedCandidates) actual+=candidate.CountWithoutChildren;
				return actual;
			}
		}

		/// <summary>
		/// How many times this term occurs in the document.
		/// </summary>
		public int CountWithoutChildren
		{
			get
			{
				return count;
			}
		}

		/// <summary>
		/// Length of the original source term without the divider spaces.
		/// </summary>
		public int SourceLength
		{
			get
			{
				// Only the word lengths are summed. For the words "data" and "set", the result is
				// 7, with no space counted.
				return OriginalSourceTerm.Words.Sum(w=>w.Length);
			}
		}

		#region Group (merge) handling functions

		/// <summary>
		/// Returns null if the current candidate is not merged.
		/// </summary>
		public Candidate MergedInto
		{
			get
			{
				if(-1==mergedIntoID) return null;
				else return parentTEXData.Candidates[mergedIntoID];
			}
		}

		public IEnumerable<Candidate> MergedCandidates
		{
			get
			{
				foreach(int mergedID in mergedCandidateIds) yield return parentTEXData.Candidates[mergedID];
			}
		}

		public int MergedCandidateCount { get { return mergedCandidateIds.Count; } }

		public IEnumerable<Candidate> HiddenBy
		{
			get
			{
				foreach(int hidingID in hiddenByIds) yield return parentTEXData.Candidates[hidingID];
			}
		}

		public IEnumerable<Candidate> Hides
		{
			get
			{
				foreach(int candID in hidesIds) yield return parentTEXData.Candidates[candID];
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs a new candidate from an extracted node. The constructed term will be a representative.
		/// </summary>
		public Candidate(int id, PrefixTreeNode sourceNode, TEXData parentTEXData)
		{
			if(sourceNode == null) throw new ArgumentNullException("extractedCandidate");
			if(parentTEXData == null) throw new ArgumentNullException("parentTEXData");
			// The ID doubles as the index into parentTEXData.Candidates, and the merge, hide and
			// merged-into lookups index that list with it. The candidate must therefore be created
			// just before it is appended, at position Count.
			if(id != parentTEXData.Candidates.Count) throw new ApplicationException("The ID of the candidate must be its index in the parent TEX document.");

			this.parentTEXData = parentTEXData;
			// This is kept separate from the merged children, which are added in
			// CountWithChildren.
			this.count = sourceNode.Count; //should be 0 for hit terms of PrefixTree.
			// This is kept as its own Term instance apart from sourceTerms, so a later SetSource
			// leaves the original form unchanged.
			OriginalSourceTerm = new Term(sourceNode.Expression);

			sourceTerms = new List<Term>();
			sourceTerms.Add(new Term(sourceNode.Expression));

			mergedCandidateIds = new List<int>();
			hiddenByIds = new List<int>();
			hidesIds = new List<int>();
			Status = CandidateStatus.Candidate;
			targetTermsByLang = new Dictionary<string, List<Term>>();
			ID = id;
			TBEntryID = -1;
			mergedIntoID = -1;
		}

		#endregion

		#region Target and Source

		/// <summary>
		/// Returns a list of all languages for which a target exists.
		/// </summary>
		public IEnumerable<string> GetTargetLanguages()
		{
			foreach(string lang in targetTermsByLang.Keys)
			{
				List<Term> terms = targetTermsByLang[lang];
				if(null != terms && 0 < terms.Count)
					yield return lang; //empty terms are ignored
			}
		}

		/// <summary>
		/// Gets all targets in the parameter language. Returns empty enumerable if no targets.
		/// </summary>
		public IEnumerable<Term> GetTarget(string languageCode)
		{
			if(string.IsNullOrEmpty(languageCode)) throw new ArgumentNullException("languageCode");

			if(targetTermsByLang.ContainsKey(languageCode))
				return targetTermsByLang[languageCode];
			else
				return new List<Term>();
		}

		/// <summary>
		/// Concatenates the target terms in the target language, delimited with "; " and returns them as a string.
		/// </summary>
		public string GetTargetString(string languageCode)
		{
			StringBuilder ret=new StringBuilder();
			foreach(Term t in GetTarget(languageCode)) ret.Append(t.AsString(languageCode)+"; ");
			// This trims the trailing delimiter, so "x; y; " becomes "x; y". An empty builder is
			// left as it is.
			if(0 != ret.Length) ret.Remove(ret.Length-2,2); //remove last "; "
			return ret.ToString();
		}

		/// <summary>
		/// Gets the target example in the given language.
		/// </summary>
		public string GetTargetExampleString(string languageCode)
		{
			if(string.IsNullOrEmpty(languageCode)) throw new ArgumentNullException("languageCode");
			if(targetExamplesByLang.ContainsKey(languageCode))
				return targetExamplesByLang[languageCode];
			else
				return "";
		}

		/// <summary>
		/// Sets the target terms in the target language by calling SetTarget.
		/// Splits the string at ';' and parses the items.
		/// </summary>
		/// <param name="value">String to parse. Pass empty or null for resetting the strings. Can contain multiple senses.</param>
		public void SetTargetString(string languageCode, string value)
		{
			List<Term> terms = new List<Term>();
			if(!string.IsNullOrEmpty(value))
			{
				// Empty pieces are dropped, but whitespace-only pieces are still trimmed to an
				// empty string and added. For example, "a; b;;" gives the terms "a" and "b".
				string[] segments=value.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
				foreach(string segment in segments)
				{
					terms.Add(new Term(segment.Trim(), languageCode));
				}
			}
			SetTarget(languageCode, terms);
		}

		/// <summary>
		/// Sets all of the targets in the given language.
		/// </summary>
		/// <param name="targetTerms">Pass empty not null for deleting all terms.</param>
		public void SetTarget(string languageCode, IList<Term> targetTerms)
		{
			if(string.IsNullOrEmpty(languageCode)) throw new ArgumentNullException("languageCode");
			if(null == targetTerms) throw new ArgumentNullException("targetTerms");

			// An empty list removes the language key altogether, so GetTargetLanguages does not
			// report it.
			if(0 == targetTerms.Count)
			{
				targetTermsByLang.Remove(languageCode);
			}
			else
			{
				if(!targetTermsByLang.ContainsKey(languageCode)) targetTermsByLang[languageCode] = new List<Term>();
				targetTermsByLang[languageCode].Clear();
				targetTermsByLang[languageCode].AddRange(targetTerms);
			}
			dirty = true;
			updated = true;
		}

		/// <summary>
		/// Unlike SetTarget, this adds to the existing targets and neither sets dirty nor updated.
		/// A new term is skipped when it equals an existing one either exactly or after removing
		/// '|' and '*', so "ab|c" and "abc*" count as the same. An empty input list returns before
		/// any language entry is created.
		/// </summary>
		public void MergeIntoTarget(string langCode, List<Term> targetTerms)
		{
			if(string.IsNullOrEmpty(langCode)) throw new ArgumentNullException("languageCode");
			if(null == targetTerms) throw new ArgumentNullException("targetTerms");
			if(0==targetTerms.Count) return;

			if(!targetTermsByLang.ContainsKey(langCode)) targetTermsByLang[langCode] = new List<Term>();
			foreach(Term newTerm in targetTerms)
			{
				bool found=false;
				foreach(Term oldTerm in targetTermsByLang[langCode])
				{
					if(oldTerm.AsString(langCode)==newTerm.AsString(langCode))
					{
						found=true;
						break;
					}
					else
					{
						string normalizedOldTerm = oldTerm.AsString(langCode).Replace("|", "");
						normalizedOldTerm = normalizedOldTerm.Replace("*", "");

						string normalizedNewTerm = newTerm.AsString(langCode).Replace("|", "");
						normalizedNewTerm = normalizedNewTerm.Replace("*", "");
						if(normalizedOldTerm == normalizedNewTerm)
						{
							found = true;
							break;
						}
					}
				}
				if(!found) targetTermsByLang[langCode].Add(newTerm);
			}
		}

		/// <summary>
		/// Resets the source terms, overriding the original source terms with the ones in the parameter.
		/// The parameter must be neither null nor empty.
		/// </summary>
		public void SetSource(IList<Term> terms)
		{
			if(null == terms) throw new ArgumentNullException("terms");
			if(0 == terms.Count) throw new ArgumentException("Terms cannot be empty.");
			sourceTerms.Clear();
			sourceTerms.AddRange(terms);
			dirty = true;
			updated = true;
		}

		/// <summary>
		/// Concatenates the source texts (merges) to one string delimited by "; ".
		/// </summary>
		public string GetSourceString(string languageCode)
		{
			StringBuilder ret=new StringBuilder();
			foreach(Term t in SourceTerms) ret.Append(t.AsString(languageCode)+"; "); ;
			// At least one source term is assumed here; with none, the Remove call would throw.
			ret.Remove(ret.Length-2,2); //remove last "; "
			return ret.ToString();
		}

		/// <summary>
		/// Gets the source example.
		/// </summary>
		public string GetSourceExampleString()
		{
			return sourceExample;
		}

		/// <summary>
		/// Sets the source terms from a string delimited by "; ".
		/// </summary>
		public void SetSourceString(string svalue, string languageCode)
		{
			List<Term> terms = new List<Term>();
			// This splits only on the exact "; " delimiter that GetSourceString writes. An empty
			// string or one with no terms makes SetSource throw.
			string[] ts = svalue.Split(new string[] { "; " }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string s in ts)
			{
				terms.Add(new Term(s, languageCode));
			}
			SetSource(terms);
		}

		/// <summary>
		/// Concatenates the source strings of all merged candidates, delimited with "; " and returns them as a string.
		/// </summary>
		public string MergedString(string languageCode)
		{
			StringBuilder ret = new StringBuilder();
			foreach (Candidate t in MergedCandidates) ret.Append(t.GetSourceString(languageCode)+"; ");
			if (0 != ret.Length) ret.Remove(ret.Length - 2, 2); //remove last "; "
			return ret.ToString();
		}

		/// <summary>
		/// Sets the source example.
		/// </summary>
		public void SetSourceExampleString(string example)
		{
			sourceExample = example;
			dirty = true;
			updated = true;
		}

		/// <summary>
		/// Sets the example in the specified language.
		/// </summary>
		public void SetTargetExampleString(string languageCode, string example)
		{
			if(string.IsNullOrEmpty(languageCode)) throw new ArgumentNullException("languageCode");
			targetExamplesByLang[languageCode] = example;
			dirty = true;
			updated = true;
		}

		#endregion

		#region Private utility functions

		internal bool HasRegularTBLookup { get { return tbRegularHits.Count > 0; } }
		internal bool HasManualLookup { get { return manualItems.Count > 0; } }
		internal bool HasMerged() { return mergedCandidateIds.Count > 0; }
		

		#endregion

		#region Candidate handling functions

		/// <summary>
		/// The link is recorded on both sides, in this candidate's hiddenByIds and in the hider's
		/// hidesIds, and UnhideShorter relies on both. A candidate hidden by several others appears
		/// once per hider.
		/// </summary>
		internal void Hide(Candidate hiddenByThis)
		{
			hiddenByIds.Add(hiddenByThis.ID);
			Status = CandidateStatus.Hidden;

			hiddenByThis.hidesIds.Add(this.ID);

			hiddenByThis.Dirty=true;
			this.Dirty=true;
		}

		internal void UnhideShorter()
		{
			if(!this.HidingShorter) return;
			foreach(Candidate shorter in this.Hides)
			{
				shorter.hiddenByIds.Remove(this.ID);
				// A shorter candidate returns to plain candidate status only when its last hider
				// is gone. With two hiders, unhiding one leaves it Hidden.
				if(0==shorter.hiddenByIds.Count) shorter.Status=CandidateStatus.Candidate;
				shorter.Dirty=true;
			}
			this.hidesIds.Clear();
			this.Dirty=true;
		}

		/// <summary>
		/// Declares that the original term has the same meaning as the parameter. The parameter's unchanged
		/// but will be visible only by MergedCandidates in its original form, the original's term will be
		/// equivalent as if all source terms of the parameter has been added to the original's list.
		/// Twist:
		///		If the parameter is merged, its merged candidates are unmerged and this method is called
		///		with them as a parameter.
		/// </summary>
		internal void MergeWith(Candidate merged)
		{
			// Merging is transitive. If the candidate being merged has merged children of its own,
			// they are detached and merged into this one directly, which keeps the group exactly
			// one level deep.
			if(null == merged) throw new ArgumentNullException("merged");
			// A candidate can belong to only one group. It has to be unmerged first before it can
			// be merged elsewhere.
			if(null!=merged.MergedInto) throw new InvalidOperationException("The item to be merged seems to be already merged into another candidate.");

			merged.mergedIntoID = this.ID;
			this.mergedCandidateIds.Add(merged.ID);
			if(merged.HasMerged())
			{
				List<Candidate> unmerged=merged.Unmerge();
				foreach(Candidate c in unmerged) this.MergeWith(c);
			}
			// The score counts merged children, so rescoring has to follow every change to
			// mergedCandidateIds.
			parentTEXData.ScoreCandidate(this); //merged candidate information changed
			this.Dirty=true;
			merged.Dirty=true;
		}

		/// <summary>
		/// Unmerges this candidate and all of its merged items. All items become visible.
		/// </summary>
		internal List<Candidate> Unmerge()
		{
			// The list is copied before the ID list is cleared, because MergedCandidates is read
			// lazily from mergedCandidateIds and would be empty after Clear.
			List<Candidate> ret=new List<Candidate>(this.MergedCandidates);
			this.mergedCandidateIds.Clear();
			parentTEXData.ScoreCandidate(this); //merged candidate information changed
			this.Dirty=true;
			foreach(Candidate c in ret)
			{
				c.mergedIntoID=-1;
				c.Dirty=true;
			}
			return ret;
		}

		#endregion

		#region TB lookup handling

		/// <summary>
		/// Clears all TB lookup data from the candidate, but retains source, target designations.
		/// </summary>
		internal void ClearTBOccurrences()
		{
			this.tbRegularHits.Clear();
			List<CandidateOccurrenceItem> newManHits = new List<CandidateOccurrenceItem>();
			foreach(CandidateOccurrenceItem citem in this.manualItems)
			{
				// Manual items that are not termbase matches are kept, so user-entered occurrences
				// survive a fresh lookup.
				if (!citem.IsTBMatch) newManHits.Add(citem);
			}
			this.manualItems = newManHits;
			this.Dirty=true;
		}

		#endregion

		#region Status handling functions

		public string StatusString
		{
			get
			{
                switch (Status)
				{
					case CandidateStatus.Candidate:
						return RentaZoResourceManager.Instance.GetString("TEX.CandidateStatus.Candidate");

					case CandidateStatus.Accepted:
						return RentaZoResourceManager.Instance.GetString("TEX.CandidateStatus.Accepted");

					case CandidateStatus.Dropped:
						return RentaZoResourceManager.Instance.GetString("TEX.CandidateStatus.Dropped");

					case CandidateStatus.Hidden:
						return RentaZoResourceManager.Instance.GetString("TEX.CandidateStatus.Hidden");

					default:
						throw new NotImplementedException();
				}
			}
		}

		/// <summary>
		/// Accepts the term for export.
		/// </summary>
		internal void Accept()
		{
			Status=CandidateStatus.Accepted;
			dirty=true;
			updated=true;
		}

		/// <summary>
		/// Rejects the term for export.
		/// </summary>
		internal void Drop()
		{
			Status=CandidateStatus.Dropped;
			dirty=true;
			updated=true;
		}

		#endregion

		#region Persistency

		/// <summary>
		/// The field order written here is the exact order the loading constructor reads back, so
		/// any change to one side must be mirrored in the other. Fields added later belong inside
		/// the skip region so that a reader that does not know them can jump past them.
		/// </summary>
		public void CompactSave(ByteBuffer buff)
		{
			CompactSerializationHelper wrapper=new CompactSerializationHelper(buff, true, false);
			wrapper.SaveFlags();

			buff.CompactSaveArray(tbRegularHits,false);
			buff.CompactSaveArray(manualItems,false);
			buff.WriteInt(ID);
			buff.WriteInt(TBEntryID);
			buff.CompactSaveArray(sourceTerms,false);
			OriginalSourceTerm.CompactSave(buff);
			buff.WriteByte((byte)Status);
			// Score is a double but is stored as a float, so a loaded value may differ from the
			// saved one in the low digits.
			buff.WriteFloat((float)Score);
			buff.WriteCompactNumber(count);
			buff.WriteCompactNumber(targetTermsByLang.Count);
			foreach(KeyValuePair<string,List<Term>> row in this.targetTermsByLang)
			{
				buff.WriteString(row.Key);
				buff.CompactSaveArray(row.Value,false);
			}
			buff.WriteInt(mergedIntoID);
			buff.CompactSaveArray(mergedCandidateIds);
			buff.CompactSaveArray(hiddenByIds);
			buff.CompactSaveArray(hidesIds);

			// skip bytes for future versions to skip the following data if an older version tries to read it:
			wrapper.StartSkipBytesRegion();
			buff.WriteString(this.sourceExample);
			buff.WriteCompactNumber(this.targetExamplesByLang.Count);
			foreach(KeyValuePair<string,string> row in this.targetExamplesByLang)
			{
				buff.WriteString(row.Key);
				buff.WriteString(row.Value);
			}
			wrapper.EndSkipBytesRegion();
		}

		/// <summary>
		/// Loading sets the ID straight from the stream without the index check the other
		/// constructor makes, so the stream must keep IDs equal to list positions for the merge and
		/// hide lookups to resolve.
		/// </summary>
		public Candidate(TEXData parentTEXData, ByteBuffer buff)
		{
			CompactSerializationHelper wrapper=new CompactSerializationHelper(buff);

			this.parentTEXData=parentTEXData;
			this.tbRegularHits=new List<TBOccurrenceHit>(buff.CreateAndCompactLoadArray<TBOccurrenceHit>(false,(ByteBuffer b)=>{return new TBOccurrenceHit(b);}));
			this.manualItems=new List<CandidateOccurrenceItem>(buff.CreateAndCompactLoadArray<CandidateOccurrenceItem>(false,(ByteBuffer b)=>{return new CandidateOccurrenceItem(b);}));
			this.ID=buff.ReadInt();
			this.TBEntryID=buff.ReadInt();
			this.sourceTerms=new List<Term>(buff.CreateAndCompactLoadArray<Term>(false,(ByteBuffer b)=>{return new Term(b);}));
			this.OriginalSourceTerm=new Term(buff);
			this.Status=(CandidateStatus)buff.ReadByte();
			this.Score=buff.ReadFloat();
			this.count=buff.ReadCompactNumber();
			this.targetTermsByLang=new Dictionary<string, List<Term>>();
			int t=buff.ReadCompactNumber();
			for(int i=0;i<t;i++)
			{
				string langCode=buff.ReadString();
				Term[] terms=buff.CreateAndCompactLoadArray<Term>(false,(ByteBuffer b)=>{return new Term(b);});
				targetTermsByLang[langCode]=new List<Term>(terms);
			}
			this.mergedIntoID=buff.ReadInt();
			this.mergedCandidateIds=new List<int>(buff.CreateAndCompactLoadArrayInt());
			this.hiddenByIds=new List<int>(buff.CreateAndCompactLoadArrayInt());
			this.hidesIds=new List<int>(buff.CreateAndCompactLoadArrayInt());

			// skip bytes for older versions trying to read this candidate from the future:
			if(wrapper.GetSkipBytes())
			{
				this.sourceExample=buff.ReadString();
				this.targetExamplesByLang=new Dictionary<string, string>();
				int count=buff.ReadCompactNumber();
				for(int i=0;i<count;i++)
				{
					string langCode=buff.ReadString();
					string example=buff.ReadString();
					targetExamplesByLang[langCode]=example;
				}
				wrapper.SkipToEndOfSkipRegion();
			}
		}

		#endregion
	}
}
