/*
 * Keeps one list of penalties of mixed kinds and answers lookups by kind and subject. Each single
 * lookup walks the list in insertion order and returns the first penalty whose runtime type and
 * subject match, or null. Each plural lookup returns a new list of all penalties of one kind.
 * Clone builds a new bag holding a clone of each penalty.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class CorpusPenaltyBag : ICloneable
	{
		private List<CorpusPenaltyBase> penalties;

		/// <summary>
		/// CAUTION: This is public only for serialization!
		/// </summary>
		public List<CorpusPenaltyBase> PenaltyList
		{
			get
			{
				return penalties;
			}
			set
			{
				// Replaces the whole list; the bag then works on the list passed in, not on a
				// copy.
				penalties = value;
			}
		}

		public CorpusPenaltyBag()
		{
			penalties = new List<CorpusPenaltyBase>();
		}

		/// <summary>
		/// There is no duplicate check: when two penalties share a kind and subject, the lookups
		/// return the earlier one.
		/// </summary>
		public void AddPenalty(CorpusPenaltyBase penalty)
		{
			penalties.Add(penalty);
		}

		public void AddPenalties(List<CorpusPenaltyBase> penalties)
		{
			this.penalties.AddRange(penalties);
		}

		public UserPenalty GetUserPenalty(string userName)
		{
			foreach (CorpusPenaltyBase penalty in penalties)
			{
				UserPenalty userPenalty = penalty as UserPenalty;
				if (userPenalty != null)
				{
					// A UserPenalty with no subject stands for a missing user: it matches a null
					// or empty userName.
					if (userPenalty.Subject == null && string.IsNullOrEmpty(userName))
					{
						return userPenalty;
					}
					if (userPenalty.Subject != null && userPenalty.Subject.Equals(userName))
					{
						return userPenalty;
					}
				}
			}
			return null;
		}

		public List<UserPenalty> GetUserPenalties()
		{
			// The result is a new list, so adding to or removing from it leaves the bag unchanged.
			List<UserPenalty> list = new List<UserPenalty>();
			foreach (CorpusPenaltyBase penalty in penalties)
			{
				if (penalty is UserPenalty)
				{
					list.Add(penalty as UserPenalty);
				}
			}
			return list;
		}

		public CorpusPenalty GetCorpusPenalty(string corpusName)
		{
			foreach (CorpusPenaltyBase penalty in penalties)
			{
				// Subject is compared with Equals, so for string subjects the match is exact and
				// case-sensitive.
				if (penalty is CorpusPenalty && ((CorpusPenalty)penalty).Subject.Equals(corpusName))
				{
					return penalty as CorpusPenalty;
				}
			}
			return null;
		}

		public List<CorpusPenalty> GetCorpusPenalties()
		{
			List<CorpusPenalty> list = new List<CorpusPenalty>();
			foreach (CorpusPenaltyBase penalty in penalties)
			{
				if (penalty is CorpusPenalty)
				{
					list.Add(penalty as CorpusPenalty);
				}
			}
			return list;
		}

		public DocumentTypePenalty GetDocumentTypePenalty(string docTypeName)
		{
			foreach (CorpusPenaltyBase penalty in penalties)
			{
				if (penalty is DocumentTypePenalty && ((DocumentTypePenalty)penalty).Subject.Equals(docTypeName))
				{
					return penalty as DocumentTypePenalty;
				}
			}
			return null;
		}

		public List<DocumentTypePenalty> GetDocumentTypePenalties()
		{
			List<DocumentTypePenalty> list = new List<DocumentTypePenalty>();
			foreach (CorpusPenaltyBase penalty in penalties)
			{
				if (penalty is DocumentTypePenalty)
				{
					list.Add(penalty as DocumentTypePenalty);
				}
			}
			return list;
		}

		public KeywordPenalty GetContainedKeywordPenalty(string keyword)
		{
			foreach (CorpusPenaltyBase penalty in penalties)
			{
				// Keyword penalties are split by ContainedKeyword. This lookup and
				// GetContainedKeywordPenalties see only those with the flag set, and the
				// NotContained pair see only those with it cleared, so one keyword can carry one
				// penalty of each sort.
				if (penalty is KeywordPenalty && ((KeywordPenalty)penalty).Subject.Equals(keyword) && ((KeywordPenalty)penalty).ContainedKeyword)
				{
					return penalty as KeywordPenalty;
				}
			}
			return null;
		}

		public List<KeywordPenalty> GetContainedKeywordPenalties()
		{
			List<KeywordPenalty> list = new List<KeywordPenalty>();
			foreach (CorpusPenaltyBase penalty in penalties)
			{
				if (penalty is KeywordPenalty && ((KeywordPenalty)penalty).ContainedKeyword)
				{
					list.Add(penalty as KeywordPenalty);
				}
			}
			return list;
		}

		public KeywordPenalty GetNotContainedKeywordPenalty(string keyword)
		{
			foreach (CorpusPenaltyBase penalty in penalties)
			{
				if (penalty is KeywordPenalty && ((KeywordPenalty)penalty).Subject.Equals(keyword) && !((KeywordPenalty)penalty).ContainedKeyword)
				{
					return penalty as KeywordPenalty;
				}
			}
			return null;
		}

		public List<KeywordPenalty> GetNotContainedKeywordPenalties()
		{
			List<KeywordPenalty> list = new List<KeywordPenalty>();
			foreach (CorpusPenaltyBase penalty in penalties)
			{
				if (penalty is KeywordPenalty && !((KeywordPenalty)penalty).ContainedKeyword)
				{
					list.Add(penalty as KeywordPenalty);
				}
			}
			return list;
		}

		public DateRangePenalty GetDateRangePenalty(DateRange dateRange)
		{
			foreach (CorpusPenaltyBase penalty in penalties)
			{
				// Matching relies on DateRange's own Equals.
				if (penalty is DateRangePenalty && ((DateRangePenalty)penalty).Subject.Equals(dateRange))
				{
					return penalty as DateRangePenalty;
				}
			}
			return null;
		}

		public List<DateRangePenalty> GetDateRangePenalties()
		{
			List<DateRangePenalty> list = new List<DateRangePenalty>();
			foreach (CorpusPenaltyBase penalty in penalties)
			{
				if (penalty is DateRangePenalty)
				{
					list.Add(penalty as DateRangePenalty);
				}
			}
			return list;
		}

		public DifferentSubLanguagePenalty GetDifferentSubLanguagePenalty(string penaltyName)
		{
			foreach (CorpusPenaltyBase penalty in penalties)
			{
				if (penalty is DifferentSubLanguagePenalty && ((DifferentSubLanguagePenalty)penalty).Subject.Equals(penaltyName))
				{
					return penalty as DifferentSubLanguagePenalty;
				}
			}
			return null;
		}

		public List<DifferentSubLanguagePenalty> GetDifferentSubLanguagePenalties()
		{
			List<DifferentSubLanguagePenalty> list = new List<DifferentSubLanguagePenalty>();
			foreach (CorpusPenaltyBase penalty in penalties)
			{
				if (penalty is DifferentSubLanguagePenalty)
				{
					list.Add(penalty as DifferentSubLanguagePenalty);
				}
			}
			return list;
		}

		/// <summary>
		/// The new bag has its own list, filled with the result of each penalty's own Clone.
		/// </summary>
		public CorpusPenaltyBag Clone()
		{
			CorpusPenaltyBag obj = new CorpusPenaltyBag();
			foreach (CorpusPenaltyBase penalty in penalties)
			{
				obj.penalties.Add(penalty.Clone());
			}
			return obj;
		}

		object ICloneable.Clone()
		{
			return Clone();
		}
	}
}
