/*
 * Defines the serializable tree of a statistics report and the code that fills it. StatInfo is the
 * root: a header of options, a summary, and per-document AnalysisGroup entries that each pair a
 * CountInfo with TM analysis results, plus per-user and post-translation tallies. FromRawCountInfo
 * and FromRawAnalysisInfo copy raw counters and add floored percentages. The Step methods add one
 * segment at a time into CountInfoBase totals, and the list classes key those totals per user (and
 * per role), creating an entry the first time a key is seen.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RentaZo.Project.Legacy
{
	/// <summary>
	/// Only a container for the nested serializable types; it has no members of its own.
	/// </summary>
	public class StatisticsResult
	{
		#region Serialized class and struct definitions

		[Serializable]
		public class StatInfo
		{
			public HeaderInfo				HeaderInfo;
			public SummaryInfo				SummaryInfo;
			public DocumentInfo[]			DocumentInfos;
			public UserCounts				UserCounts;
			public PostTranslationCounts	PostTranslationCounts;
		}

		[Serializable]
		public struct HeaderInfo
		{
			public string					Title;
			public CountOptions				CountOptions;
			public TMAnalysisOptions		TMAnalysisOptions;
		}

		[Serializable]
		public struct CountOptions
		{
            public bool ShowCounts;
			public bool IncludeTarget;
			public bool StatusReport;
			public bool ShowForEachDocument;

			public bool ShowAsianNonAsianForSource;
			public bool ShowAsianNonAsianForTarget;
		}

		[Serializable]
		public struct TMAnalysisOptions
		{
			public bool ShowResultsForEachFile;
			public bool Analysis;
			public bool Homogenity;
			public bool AnalysisByTM;
			public bool ShowAsianNonAsian;
		}

		[Serializable]
		public class SummaryInfo
		{
			public string Name;
			public AnalysisGroup AnalysisGroup;
		}
	
		[Serializable]
		public class DocumentInfo
		{
			public string Name;
			public string FullPath;
			public string FileName;
			public AnalysisGroup AnalysisGroup;
		}

		[Serializable]
		public struct AnalysisGroup
		{
			public CountInfo				CountInfo;
			public TMAnalysisInfo			TMAnalysisInfo;
			public TMAnalysisInfo[]			TMAnalysisInfoByTM;
		}

		[Serializable]
		public class TMAnalysisInfo
		{
			/// <summary>
			/// Builds a report entry from raw analysis counters: each band is assigned from src and
			/// then given Percent, its share of the source words floored to an integer; scope, its
			/// HTML form and resources are stored as passed.
			/// </summary>
			public static TMAnalysisInfo FromRawAnalysisInfo(AnalysisInfo src, string scope, string scopeHTML, string resources)
			{
				TMAnalysisInfo result = new TMAnalysisInfo();
    
				// we need the total source word count to compute the percentages
				int totalSourceWordCount = src.TMHits101.SourceWordCount + src.TMHits100.SourceWordCount + src.TMHits95_99.SourceWordCount +
					src.TMHits85_94.SourceWordCount + src.TMHits75_84.SourceWordCount + src.TMHits50_74.SourceWordCount + src.TMNoHits.SourceWordCount +
					src.TMRepetition.SourceWordCount;

				// The denominator is the sum of the eight bands (101, 100, 95-99, 85-94, 75-84,
				// 50-74, no hits, repetitions) and leaves out TMAll, so TMAll's percent is TMAll
				// measured against that sum. Example: a band of 33 words in a total of 70 gives
				// 3300 / 70 = 47.14, floored to 47; because every share is floored, the band
				// percents can add up to less than 100.
				result.TMAll = src.TMAll;
				// A zero total gives every band 0 instead of dividing by zero.
				result.TMAll.Percent = (totalSourceWordCount == 0) ? 0 : (int) System.Math.Floor((double) src.TMAll.SourceWordCount * 100 / totalSourceWordCount);
				
				result.TMNoHits = src.TMNoHits;
				result.TMNoHits.Percent = (totalSourceWordCount == 0) ? 0 : (int) System.Math.Floor((double) src.TMNoHits.SourceWordCount * 100 / totalSourceWordCount);
				
				result.TMHits50_74 = src.TMHits50_74;
				result.TMHits50_74.Percent = (totalSourceWordCount == 0) ? 0 : (int) System.Math.Floor((double) src.TMHits50_74.SourceWordCount * 100 / totalSourceWordCount);
				
				result.TMHits75_84 = src.TMHits75_84;
				result.TMHits75_84.Percent = (totalSourceWordCount == 0) ? 0 : (int) System.Math.Floor((double) src.TMHits75_84.SourceWordCount * 100 / totalSourceWordCount);
				
				result.TMHits85_94 = src.TMHits85_94;
				result.TMHits85_94.Percent = (totalSourceWordCount == 0) ? 0 : (int) System.Math.Floor((double) src.TMHits85_94.SourceWordCount * 100 / totalSourceWordCount);
				
				result.TMHits95_99 = src.TMHits95_99;
				result.TMHits95_99.Percent = (totalSourceWordCount == 0) ? 0 : (int) System.Math.Floor((double) src.TMHits95_99.SourceWordCount * 100 / totalSourceWordCount);
				
				result.TMHits100 = src.TMHits100;
				result.TMHits100.Percent = (totalSourceWordCount == 0) ? 0 : (int) System.Math.Floor((double) src.TMHits100.SourceWordCount * 100 / totalSourceWordCount);
				
				result.TMHits101 = src.TMHits101;
				result.TMHits101.Percent = (totalSourceWordCount == 0) ? 0 : (int) System.Math.Floor((double) src.TMHits101.SourceWordCount * 100 / totalSourceWordCount);			
				
				result.TMRepetition = src.TMRepetition;
				result.TMRepetition.Percent = (totalSourceWordCount == 0) ? 0 : (int) System.Math.Floor((double) src.TMRepetition.SourceWordCount * 100 / totalSourceWordCount);
				
				result.Scope = scope;
				result.ScopeHTML = scopeHTML;
				result.Resources = resources;

				return result;
			}
    
			/// <summary>
			/// Every band starts at its default value until FromRawAnalysisInfo assigns it.
			/// </summary>
			public AnalysisInfo.AnalysisInfoEntry TMAll = default(AnalysisInfo.AnalysisInfoEntry);
			public AnalysisInfo.AnalysisInfoEntry TMNoHits = default(AnalysisInfo.AnalysisInfoEntry);
			public AnalysisInfo.AnalysisInfoEntry TMHits50_74 = default(AnalysisInfo.AnalysisInfoEntry);
			public AnalysisInfo.AnalysisInfoEntry TMHits75_84 = default(AnalysisInfo.AnalysisInfoEntry);
			public AnalysisInfo.AnalysisInfoEntry TMHits85_94 = default(AnalysisInfo.AnalysisInfoEntry);
			public AnalysisInfo.AnalysisInfoEntry TMHits95_99 = default(AnalysisInfo.AnalysisInfoEntry);
			public AnalysisInfo.AnalysisInfoEntry TMHits100 = default(AnalysisInfo.AnalysisInfoEntry);
			public AnalysisInfo.AnalysisInfoEntry TMHits101 = default(AnalysisInfo.AnalysisInfoEntry);
			public AnalysisInfo.AnalysisInfoEntry TMRepetition = default(AnalysisInfo.AnalysisInfoEntry);
		
			public string Scope;
			public string ScopeHTML;
			public string Resources;
		}

		[Serializable]
		public class CountInfo
		{
			public string Scope = string.Empty;
			public string ScopeHTML = "";
			public RentaZo.Project.CountInfo.CountInfoEntry All = default(RentaZo.Project.CountInfo.CountInfoEntry);
			public RentaZo.Project.CountInfo.CountInfoEntry Repetition = default(RentaZo.Project.CountInfo.CountInfoEntry);
			public RentaZo.Project.CountInfo.CountInfoEntry Locked = default(RentaZo.Project.CountInfo.CountInfoEntry);

			/// <summary>
			/// Source characters per source word, rounded to two decimal places by
			/// FromRawCountInfo.
			/// </summary>
			public double AverageCharacterNumberPerWord;
			/// <summary>
			/// Text form of the average, always with a dot and two decimals because it is formatted
			/// through avgCharNumberFormat.
			/// </summary>
			public string AverageCharacterNumberPerWordTradosString;

			private static System.Globalization.NumberFormatInfo avgCharNumberFormat;

			/// <summary>
			/// NumberFormatInfo.CurrentInfo is cloned so that the separator and digit count can be
			/// changed on the copy without altering the current culture's own format object. The
			/// result is built once and shared by every call.
			/// </summary>
			static CountInfo()
			{
				avgCharNumberFormat = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
				avgCharNumberFormat.NumberDecimalDigits = 2;
				avgCharNumberFormat.NumberDecimalSeparator = ".";
			}

			/// <summary>
			/// Stays null unless FromRawCountInfo is called with statusReport set to true.
			/// </summary>
			public CountStatusReport CountStatusReport;

			/// <summary>
			/// Converts raw counts into the report form. All, Repetition and Locked, and with
			/// statusReport the six status buckets, are each assigned from src and get Percent as a
			/// floored share of src.All.SourceWordCount, or 0 when that count is zero.
			/// includeTarget is copied into both target Specified flags of every entry filled here.
			/// </summary>
			public static CountInfo FromRawCountInfo(RentaZo.Project.CountInfo src, bool statusReport, bool includeTarget, string scope, string scopeHTML)
			{
				CountInfo result = new CountInfo();
				
				result.All = src.All;
				// All is measured against itself, so its percent is 100 whenever it has any source
				// words and 0 otherwise.
				result.All.Percent = (src.All.SourceWordCount == 0) ? 0 : (int) Math.Floor((double) src.All.SourceWordCount * 100 / src.All.SourceWordCount);
				result.All.TargetWordCountSpecified = includeTarget;
                result.All.TargetCharCountSpecified = includeTarget;
				
				result.Repetition = src.Repetition;
				// Example: 1,000 source words in All and 237 in Repetition give 23700 / 1000 =
				// 23.7, floored to 23.
				result.Repetition.Percent = (src.All.SourceWordCount == 0) ? 0 : (int) Math.Floor((double) src.Repetition.SourceWordCount * 100 / src.All.SourceWordCount);
				result.Repetition.TargetWordCountSpecified = includeTarget;
                result.Repetition.TargetCharCountSpecified = includeTarget;
				
				result.Locked = src.Locked;
				result.Locked.Percent = (src.All.SourceWordCount == 0) ? 0 : (int) Math.Floor((double) src.Locked.SourceWordCount * 100 / src.All.SourceWordCount);
				result.Locked.TargetWordCountSpecified = includeTarget;
                result.Locked.TargetCharCountSpecified = includeTarget;

				// Example: 1,234 source characters over 270 source words is 4.5703, rounded to
				// 4.57 and written as "4.57" in the string form; no source words gives 0.
				result.AverageCharacterNumberPerWord = src.All.SourceWordCount == 0 ? 0 : System.Math.Round((double)src.All.SourceCharCount / (double)src.All.SourceWordCount, 2);
				// 'string' values are only used in the XML export. This is a hack to allow us
				// to display two decimal digits even if the users Windows is set to a culture with
				// a different amount of decimal digit.
				result.AverageCharacterNumberPerWordTradosString = result.AverageCharacterNumberPerWord.ToString("0.00", avgCharNumberFormat);

				// Without statusReport the six status buckets are not computed and
				// CountStatusReport keeps its null default.
				if (statusReport)
				{
					result.CountStatusReport = new CountStatusReport();

					result.CountStatusReport.NotStarted = src.NotStarted;
					result.CountStatusReport.NotStarted.Percent = (src.All.SourceWordCount == 0) ? 0 : (int) Math.Floor((double) src.NotStarted.SourceWordCount * 100 / src.All.SourceWordCount);
					result.CountStatusReport.NotStarted.TargetWordCountSpecified = includeTarget;
                    result.CountStatusReport.NotStarted.TargetCharCountSpecified = includeTarget;

					result.CountStatusReport.Pretranslated = src.Pretranslated;
					result.CountStatusReport.Pretranslated.Percent = (src.All.SourceWordCount == 0) ? 0 : (int) Math.Floor((double) src.Pretranslated.SourceWordCount * 100 / src.All.SourceWordCount);
					result.CountStatusReport.Pretranslated.TargetWordCountSpecified = includeTarget;
                    result.CountStatusReport.Pretranslated.TargetCharCountSpecified = includeTarget;

					result.CountStatusReport.FragAssembled = src.FragAssembled;
					result.CountStatusReport.FragAssembled.Percent = (src.All.SourceWordCount == 0) ? 0 : (int) Math.Floor((double) src.FragAssembled.SourceWordCount * 100 / src.All.SourceWordCount);
					result.CountStatusReport.FragAssembled.TargetWordCountSpecified = includeTarget;
                    result.CountStatusReport.FragAssembled.TargetCharCountSpecified = includeTarget;

					result.CountStatusReport.Edited = src.Edited;
					result.CountStatusReport.Edited.Percent = (src.All.SourceWordCount == 0) ? 0 : (int) Math.Floor((double) src.Edited.SourceWordCount * 100 / src.All.SourceWordCount);
					result.CountStatusReport.Edited.TargetWordCountSpecified = includeTarget;
                    result.CountStatusReport.Edited.TargetCharCountSpecified = includeTarget;

					result.CountStatusReport.Confirmed = src.Confirmed;
					result.CountStatusReport.Confirmed.Percent = (src.All.SourceWordCount == 0) ? 0 : (int) Math.Floor((double) src.Confirmed.SourceWordCount * 100 / src.All.SourceWordCount);
					result.CountStatusReport.Confirmed.TargetWordCountSpecified = includeTarget;
                    result.CountStatusReport.Confirmed.TargetCharCountSpecified = includeTarget;

					result.CountStatusReport.Proofread = src.Proofread;
					result.CountStatusReport.Proofread.Percent = (src.All.SourceWordCount == 0) ? 0 : (int) Math.Floor((double) src.Proofread.SourceWordCount * 100 / src.All.SourceWordCount);
					result.CountStatusReport.Proofread.TargetWordCountSpecified = includeTarget;
                    result.CountStatusReport.Proofread.TargetCharCountSpecified = includeTarget;
				}

				// Scope and ScopeHTML are set last and stored exactly as passed.
				result.Scope = scope;
				result.ScopeHTML = scopeHTML;

				return result;
			}

		}

		[Serializable]
		public class CountStatusReport
		{
			public RentaZo.Project.CountInfo.CountInfoEntry NotStarted = default(RentaZo.Project.CountInfo.CountInfoEntry);
			public RentaZo.Project.CountInfo.CountInfoEntry Pretranslated = default(RentaZo.Project.CountInfo.CountInfoEntry);
			public RentaZo.Project.CountInfo.CountInfoEntry FragAssembled = default(RentaZo.Project.CountInfo.CountInfoEntry);
			public RentaZo.Project.CountInfo.CountInfoEntry Edited = default(RentaZo.Project.CountInfo.CountInfoEntry);
			public RentaZo.Project.CountInfo.CountInfoEntry Confirmed = default(RentaZo.Project.CountInfo.CountInfoEntry);
			public RentaZo.Project.CountInfo.CountInfoEntry Proofread = default(RentaZo.Project.CountInfo.CountInfoEntry);
		}

		[Serializable]
		public class CountInfoBase
		{
			/// <summary>
			/// Rises by exactly one per Step call, whatever counts are passed.
			/// </summary>
			public int SegmentCount;

			public int SourceWordCount;
			public int SourceCharCount;
			public int TargetWordCount;
			public int TargetCharCount;

			public int SourceNonAsianWordCount;
			public int SourceAsianCharCount;
			public int TargetNonAsianWordCount;
			public int TargetAsianCharCount;

			/// <summary>
			/// Builds a new CountInfoBase that adds the nine counters field by field and leaves
			/// both operands unchanged. Example: segment counts of 3 and 2 give 5. When it is
			/// applied to a UserCountInfo, the result is a plain CountInfoBase, so UserName, role
			/// and ConfirmedSegmentCount are not carried over.
			/// </summary>
			public static CountInfoBase operator+(CountInfoBase e1, CountInfoBase e2)
			{
				return new CountInfoBase()
				{
					SegmentCount = e1.SegmentCount + e2.SegmentCount,
					SourceCharCount = e1.SourceCharCount + e2.SourceCharCount,
					SourceWordCount = e1.SourceWordCount + e2.SourceWordCount,
					TargetCharCount = e1.TargetCharCount + e2.TargetCharCount,
					TargetWordCount = e1.TargetWordCount + e2.TargetWordCount,

					SourceAsianCharCount = e1.SourceAsianCharCount + e2.SourceAsianCharCount,
					SourceNonAsianWordCount = e1.SourceNonAsianWordCount + e2.SourceNonAsianWordCount,
					TargetAsianCharCount = e1.TargetAsianCharCount + e2.TargetAsianCharCount,
					TargetNonAsianWordCount = e1.TargetNonAsianWordCount + e2.TargetNonAsianWordCount
				};
			}

			/// <summary>
			/// Records one segment: SegmentCount rises by one and each of the eight word and
			/// character totals adds its argument. The arguments come in the order source word,
			/// source character, source non-Asian word, source Asian character, then the same four
			/// for the target, which is not the order the fields are declared in.
			/// </summary>
			public void Step(int sourceWordCount, int sourceCharCount, int sourceNonAsianWordCount,
				int sourceAsianCharCount, int targetWordCount, int targetCharCount, int targetNonAsianWordCount,
				int targetAsianCharCount)
			{
				SegmentCount++;

				SourceAsianCharCount += sourceAsianCharCount;
				SourceCharCount += sourceCharCount;
				SourceNonAsianWordCount += sourceNonAsianWordCount;
				SourceWordCount += sourceWordCount;

				TargetAsianCharCount += targetAsianCharCount;
				TargetCharCount += targetCharCount;
				TargetNonAsianWordCount += targetNonAsianWordCount;
				TargetWordCount += targetWordCount;
			}
		}

		[Serializable]
		public class UserCounts : System.Collections.Generic.List<UserCountInfo>
		{
			/// <summary>
			/// Finds the entry whose UserName and DocumentAssignmentRole both match, appending a
			/// new one the first time, then adds the segment to it. The same user under two roles
			/// therefore gets two separate entries, and each call does a linear scan of the list.
			/// </summary>
			public void Step(string documentAssignedUser, byte documentAssignmentRole,
				int sourceWordCount, int sourceCharCount, int sourceNonAsianWordCount,
				int sourceAsianCharCount, int targetWordCount, int targetCharCount,
				int targetNonAsianWordCount, int targetAsianCharCount,
				bool isConfirmedOrProofreadForProofreader)
			{
				UserCountInfo currentUserInfo = Find((UserCountInfo x) => { return x.UserName == documentAssignedUser && x.DocumentAssignmentRole == documentAssignmentRole; });

				if (currentUserInfo == null)
				{
					currentUserInfo = new UserCountInfo();
					currentUserInfo.UserName = documentAssignedUser;
					currentUserInfo.DocumentAssignmentRole = documentAssignmentRole;
					this.Add(currentUserInfo);
				}

				currentUserInfo.Step(sourceWordCount, sourceCharCount, sourceNonAsianWordCount, sourceAsianCharCount,
					targetWordCount, targetCharCount, targetNonAsianWordCount, targetAsianCharCount, isConfirmedOrProofreadForProofreader);
			}
		}

		[Serializable]
		public class UserCountInfo : CountInfoBase
		{
			public string UserName;
			public byte DocumentAssignmentRole;

			public int ConfirmedSegmentCount;

			/// <summary>
			/// The eight-argument call resolves to CountInfoBase.Step, so SegmentCount and the
			/// totals grow as for any count. ConfirmedSegmentCount grows only for segments flagged
			/// isConfirmedOrProofreadForProofreader.
			/// </summary>
			public void Step(int sourceWordCount, int sourceCharCount, int sourceNonAsianWordCount,
				int sourceAsianCharCount, int targetWordCount, int targetCharCount, int targetNonAsianWordCount,
				int targetAsianCharCount, bool isConfirmedOrProofreadForProofreader)
			{
				this.Step(sourceWordCount, sourceCharCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount,
					targetCharCount, targetNonAsianWordCount, targetAsianCharCount);

				if (isConfirmedOrProofreadForProofreader)
				{
					ConfirmedSegmentCount++;
				}
			}
		}

		[Serializable]
		public class PostTranslationCounts : System.Collections.Generic.List<PostTranslationCountInfo>
		{
			/// <summary>
			/// Returns the entry for userName and adds an empty one the first time it is asked for,
			/// so every call leaves an entry for that name in the list. Names are matched with
			/// ordinal, case-sensitive string equality, and an empty name throws
			/// ArgumentNullException just as a null one does.
			/// </summary>
			public PostTranslationCountInfo GetForUser(string userName)
			{
				if (string.IsNullOrEmpty(userName))
				{
					throw new ArgumentNullException();
				}

				PostTranslationCountInfo result = Find((PostTranslationCountInfo x) => { return x.UserName == userName; });

				if (result == null)
				{
					result = new PostTranslationCountInfo();
					result.UserName = userName;
					this.Add(result);
				}

				return result;
			}
		}

		[Serializable]
		public class PostTranslationCountInfo
		{
			public string UserName;

			/// <summary>
			/// Step adds every segment to All and to exactly one of the nine buckets below, so when
			/// filled only through Step, All equals the sum of the other nine.
			/// </summary>
			public CountInfoBase All = new CountInfoBase();
			public CountInfoBase AutoProagated = new CountInfoBase();
			public CountInfoBase Match101 = new CountInfoBase();
			public CountInfoBase Match100 = new CountInfoBase();
			public CountInfoBase Match95_99 = new CountInfoBase();
			public CountInfoBase Match85_94 = new CountInfoBase();
			public CountInfoBase Match75_84 = new CountInfoBase();
			public CountInfoBase Match50_74 = new CountInfoBase();
			public CountInfoBase Fragments = new CountInfoBase();
			public CountInfoBase NoMatch = new CountInfoBase();

			/// <summary>
			/// Sorts one segment into a bucket by matchRate and then adds it to All as well.
			/// </summary>
			public void Step(int matchRate, int sourceWordCount, int sourceCharCount,
				int sourceNonAsianWordCount, int sourceAsianCharCount, int targetWordCount,
				int targetCharCount, int targetNonAsianWordCount, int targetAsianCharCount)
			{
				// The auto-propagated and internal-fragment hit types are tested before the
				// numeric bands, so those values decide the bucket even if they fall inside a
				// band. Example: 97 goes to Match95_99, 101 goes to Match101 and 100 goes to
				// Match100.
				if (matchRate == (int) PhraseHitType.AutoPropagatedExact ||
					matchRate == (int) PhraseHitType.AutoPropagatedFuzzy)
				{
					this.AutoProagated.Step(
						sourceWordCount, sourceCharCount, sourceNonAsianWordCount, sourceAsianCharCount,
						targetWordCount, targetCharCount, targetNonAsianWordCount, targetAsianCharCount);
				}
				else if (matchRate == (int) PhraseHitType.FromInternalFragment)
				{
					this.Fragments.Step(
						sourceWordCount, sourceCharCount, sourceNonAsianWordCount, sourceAsianCharCount,
						targetWordCount, targetCharCount, targetNonAsianWordCount, targetAsianCharCount);
				}
				else if (matchRate == 101)
				{
					this.Match101.Step(
						sourceWordCount, sourceCharCount, sourceNonAsianWordCount, sourceAsianCharCount,
						targetWordCount, targetCharCount, targetNonAsianWordCount, targetAsianCharCount);
				}
				else if (matchRate == 100)
				{
					this.Match100.Step(
						sourceWordCount, sourceCharCount, sourceNonAsianWordCount, sourceAsianCharCount,
						targetWordCount, targetCharCount, targetNonAsianWordCount, targetAsianCharCount);
				}
				else if (matchRate >= 95 && matchRate <= 99)
				{
					this.Match95_99.Step(
						sourceWordCount, sourceCharCount, sourceNonAsianWordCount, sourceAsianCharCount,
						targetWordCount, targetCharCount, targetNonAsianWordCount, targetAsianCharCount);
				}
				else if (matchRate >= 85 && matchRate <= 94)
				{
					this.Match85_94.Step(
						sourceWordCount, sourceCharCount, sourceNonAsianWordCount, sourceAsianCharCount,
						targetWordCount, targetCharCount, targetNonAsianWordCount, targetAsianCharCount);
				}
				else if (matchRate >= 75 && matchRate <= 84)
				{
					this.Match75_84.Step(
						sourceWordCount, sourceCharCount, sourceNonAsianWordCount, sourceAsianCharCount,
						targetWordCount, targetCharCount, targetNonAsianWordCount, targetAsianCharCount);
				}
				else if (matchRate >= 50 && matchRate <= 74)
				{
					this.Match50_74.Step(
						sourceWordCount, sourceCharCount, sourceNonAsianWordCount, sourceAsianCharCount,
						targetWordCount, targetCharCount, targetNonAsianWordCount, targetAsianCharCount);
				}
				else
				{
					// Takes every rate that matched nothing above: anything below 50, negative
					// values, and anything above 101 that is not one of the tested hit types.
					this.NoMatch.Step(
						sourceWordCount, sourceCharCount, sourceNonAsianWordCount, sourceAsianCharCount,
						targetWordCount, targetCharCount, targetNonAsianWordCount, targetAsianCharCount);
				}

				// Runs for every segment, after the bucket has been chosen.
				this.All.Step(
					sourceWordCount, sourceCharCount, sourceNonAsianWordCount, sourceAsianCharCount,
					targetWordCount, targetCharCount, targetNonAsianWordCount, targetAsianCharCount);
			}
		}

		#endregion
	}
}
