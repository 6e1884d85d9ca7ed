/*
 * Decides whether a corpus passes a set of list filters. The corpus comes either as a CorpusInfo
 * or as a CorpusRegisteredInfo, with the published state passed in separately. The constructor
 * turns null arguments into empty strings or an empty list and lowercases the description. Both
 * Matches methods then test each criterion in turn and reject on the first one that fails. Empty
 * strings and null nullable fields mean no restriction, and the language test runs last.
 */
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class CorpusListFilter
	{
		public bool IsPublished;

		public string Project = "";

		public string Domain = "";
		
		public string Client = "";
		
		public string Subject = "";

		public string Description = "";
		
		/// <summary>
		/// Never null after construction; an empty list means any language.
		/// </summary>
		public List<string> Languages;

		// New Filters 

		[OptionalField]
		public DateTime? LastUsedBefore;

		/// <summary>
		/// OptionalField lets older serialized filters that lack these members be read; the missing
		/// ones stay null and disable their tests.
		/// </summary>
		[OptionalField]
		public DateTime? LastUsedAfter;

		[OptionalField]
		public DateTime? LastModifiedBefore;

		[OptionalField]
		public DateTime? LastModifiedAfter;

		[OptionalField]
		public int? NumberOfEntriesMin;

		[OptionalField]
		public int? NumberOfEntriesMax;

		/// <summary>
		/// Checked against the resourcesUsedInProject set given to Matches; when that set is null
		/// this filter is ignored.
		/// </summary>
		[OptionalField]
		public bool? UsedInProject;

		public CorpusListFilter(string project, string client, string domain, string subject, string description, IList<string> languages)
		{
			if (client != null)
			{
				Client = client;
			}
			else
			{
				Client = "";
			}
			if (description != null)
			{
				// Stored lowercased with the invariant culture so Matches can search the
				// lowercased corpus description and name for it as a substring.
				Description = description.ToLower(CultureInfo.InvariantCulture);
			}
			else
			{
				Description = "";
			}
			if (domain != null)
			{
				Domain = domain;
			}
			else
			{
				Domain = "";
			}
			if (project != null)
			{
				Project = project;
			}
			else
			{
				Project = "";
			}
			if (subject != null)
			{
				Subject = subject;
			}
			else
			{
				Subject = "";
			}
			if (languages != null)
			{
				Languages = new List<string>(languages);
			}
			else
			{
				Languages = new List<string>();
			}
		}

		/// <summary>
		/// empty is an optional marker: a text filter equal to it selects corpora whose field is
		/// empty. Example with empty "(none)": Project "(none)" keeps only corpora with Project "",
		/// while Project "A" keeps only those with "A".
		/// </summary>
		public bool Matches(CorpusInfo ci, HashSet<Guid> resourcesUsedInProject = null, string empty = null)
		{
			if (!matchesFilterContainingEmptyValue(empty, Project, ci.Project))
			{
				return false;
			}
			if (!matchesFilterContainingEmptyValue(empty, Domain, ci.Domain))
			{
				return false;
			}
			if (!matchesFilterContainingEmptyValue(empty, Client, ci.Client))
			{
				return false;
			}
			if (!matchesFilterContainingEmptyValue(empty, Subject, ci.Subject))
			{
				return false;
			}
			// Passes when the lowercased filter text occurs in either the description or the name.
			if (Description != "" && ci.Description.ToLower(CultureInfo.InvariantCulture).IndexOf(Description) < 0 && ci.Name.ToLower(CultureInfo.InvariantCulture).IndexOf(Description) < 0)
			{
				return false;
			}
			if (IsPublished && !ci.IsPublished)
			{
				return false;
			}
			// Both bounds are inclusive: a corpus last used exactly at LastUsedBefore or
			// LastUsedAfter passes. The same holds for the modification dates and the entry counts
			// below.
			if (LastUsedBefore.HasValue && ((DateTime)LastUsedBefore).CompareTo(ci.LastUsed) < 0)
			{
				return false;
			}
			if (LastUsedAfter.HasValue && ((DateTime)LastUsedAfter).CompareTo(ci.LastUsed) > 0)
			{
				return false;
			}
			if (LastModifiedBefore.HasValue && ((DateTime)LastModifiedBefore).CompareTo(ci.LastModified) < 0)
			{
				return false;
			}
			if (LastModifiedAfter.HasValue && ((DateTime)LastModifiedAfter).CompareTo(ci.LastModified) > 0)
			{
				return false;
			}
			if (NumberOfEntriesMax.HasValue && ((int)NumberOfEntriesMax).CompareTo(ci.IndexedEntryCount) < 0)
			{
				return false;
			}
			if (NumberOfEntriesMin.HasValue && ((int)NumberOfEntriesMin).CompareTo(ci.IndexedEntryCount) > 0)
			{
				return false;
			}
			if (UsedInProject.HasValue && resourcesUsedInProject != null)
			{
				bool arg = resourcesUsedInProject.Contains(ci.Guid);
				if (((bool)UsedInProject) && !arg)
				{
					return false;
				}
				if (!((bool)UsedInProject) && arg)
				{
					return false;
				}
			}
			// A filter with no languages, or a corpus with no languages, passes; otherwise one
			// shared language is enough.
			if (Languages.Count == 0)
			{
				return true;
			}
			if (ci.Languages.Count() == 0)
			{
				return true;
			}
			foreach (string language in Languages)
			{
				if (ci.ContainsLanguage(language))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// An empty selected value means no restriction. A selected value equal to a non-null empty
		/// marker requires an empty corpus value. Any other value requires exact, case-sensitive
		/// equality.
		/// </summary>
		private bool matchesFilterContainingEmptyValue(string empty, string selected, string corpuInfoValue)
		{
			if (selected != "")
			{
				if (empty != null && selected == empty)
				{
					if (corpuInfoValue != "")
					{
						return false;
					}
				}
				else if (selected != corpuInfoValue)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Runs the same tests as the CorpusInfo overload, but the text fields are compared with
		/// ProjectID, DefaultDomain, ClientID and DefaultSubject by plain equality without an empty
		/// marker, and the published state comes from isPublished.
		/// </summary>
		public bool Matches(CorpusRegisteredInfo ci, bool isPublished, HashSet<Guid> resourcesUsedInProject = null)
		{
			if (Project != "" && Project != ci.ProjectID)
			{
				return false;
			}
			if (Domain != "" && Domain != ci.DefaultDomain)
			{
				return false;
			}
			if (Client != "" && Client != ci.ClientID)
			{
				return false;
			}
			if (Subject != "" && Subject != ci.DefaultSubject)
			{
				return false;
			}
			if (Description != "" && ci.Description.ToLower(CultureInfo.InvariantCulture).IndexOf(Description) < 0 && ci.Name.ToLower(CultureInfo.InvariantCulture).IndexOf(Description) < 0)
			{
				return false;
			}
			if (IsPublished && !isPublished)
			{
				return false;
			}
			if (LastUsedBefore.HasValue && ((DateTime)LastUsedBefore).CompareTo(ci.LastUsed) < 0)
			{
				return false;
			}
			if (LastUsedAfter.HasValue && ((DateTime)LastUsedAfter).CompareTo(ci.LastUsed) > 0)
			{
				return false;
			}
			if (LastModifiedBefore.HasValue && ((DateTime)LastModifiedBefore).CompareTo(ci.LastModified) < 0)
			{
				return false;
			}
			if (LastModifiedAfter.HasValue && ((DateTime)LastModifiedAfter).CompareTo(ci.LastModified) > 0)
			{
				return false;
			}
			if (NumberOfEntriesMax.HasValue && ((int)NumberOfEntriesMax).CompareTo(ci.IndexedEntryCount) < 0)
			{
				return false;
			}
			if (NumberOfEntriesMin.HasValue && ((int)NumberOfEntriesMin).CompareTo(ci.IndexedEntryCount) > 0)
			{
				return false;
			}
			if (UsedInProject.HasValue && resourcesUsedInProject != null)
			{
				bool arg = resourcesUsedInProject.Contains(ci.Guid);
				if (((bool)UsedInProject) && !arg)
				{
					return false;
				}
				if (!((bool)UsedInProject) && arg)
				{
					return false;
				}
			}
			if (Languages.Count == 0)
			{
				return true;
			}
			if (ci.Languages.Count() == 0)
			{
				return true;
			}
			foreach (string language in Languages)
			{
				if (ci.ContainsLanguage(language))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// WARNING: Don't forget to add the new fields account here!
		/// </summary>
		public CorpusListFilter Clone()
		{
			// Description is already lowercased, so the constructor lowercasing it again leaves it
			// unchanged; the constructor also copies Languages into a new list.
			return new CorpusListFilter(Project, Client, Domain, Subject, Description, Languages)
			{ 	IsPublished = IsPublished,
				LastUsedBefore = LastUsedBefore,
				LastUsedAfter = LastUsedAfter,
				LastModifiedBefore = LastModifiedBefore,
				LastModifiedAfter = LastModifiedAfter,
				NumberOfEntriesMax = NumberOfEntriesMax,
				NumberOfEntriesMin = NumberOfEntriesMin,
				UsedInProject = UsedInProject
			};
		}

		/// <summary>
		/// Every criterion is empty or null, so Matches accepts any corpus.
		/// </summary>
		public static CorpusListFilter NoFilter()
		{
			return new CorpusListFilter(null, null, null, null, null, null);
		}

		public static CorpusListFilter OnlyPublished()
		{
			return new CorpusListFilter(null, null, null, null, null, null)
			{
				IsPublished = true
			};
		}
	}
}
