/*
 * Orders translation hits of mixed kinds in one list. Compare first ranks hits of different kinds
 * by each kind's position in the user's hit-order list from EditboxOptions. Hits of the same kind
 * are then ordered by their own keys. Fuzzy hits go to FuzzyHitComparer, with this object as its
 * TM info provider. Termbase hits are ordered by language, match rate, rank, project metadata, and
 * then text or position. Every comparison reads the static settings, so they should be set before
 * sorting.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.CoreStructures;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using FuzzyHitComparer = RentaZo.TranslationEnvironment.FuzzyHitComparer;
using Segment = RentaZo.CoreStructures.Segment;
namespace RentaZo.Translation {
	internal class TranslationHitCollection : List<ITextPairProvider> {
		/// <summary>
		/// Each element is cast, so an element that is not an ITextPairProvider throws
		/// InvalidCastException after the earlier elements have been added. This hides
		/// List.AddRange only when called through a TranslationHitCollection reference.
		/// </summary>
		internal new void AddRange(IEnumerable hits) {
			foreach (object current in hits) {
				this.Add((ITextPairProvider)current);
			}
		}
	}
	public class TranslationHitComparer : IComparer<ITextPairProvider>, FuzzyHitComparer.ITMInfoProvider {
		public enum TBHitOrderModes {
			Alphabetically,
			OrderOfAppearance
		}
		public static string SourceLanguage;
		public static string TargetLanguage;
		/// <summary>
		/// Chooses the last tie-breakers for termbase hits: source text then target text, or
		/// position and length in the segment.
		/// </summary>
		public static TranslationHitComparer.TBHitOrderModes TBHitOrderMode = TranslationHitComparer.TBHitOrderModes.Alphabetically;
		/// <summary>
		/// When true, Rank and the metadata score are compared right after match rate, ahead of the
		/// TBHitOrderMode keys.
		/// </summary>
		public static bool TBHitOrderRankPrimary = false;
		public static bool StrictSubLangMatchingTM;
		private static TranslationHitComparer instance = null;
		/// <summary>
		/// Reference values that orderByMeta scores each termbase entry against.
		/// </summary>
		public static GeneralMetaValues ProjectMetaValues = new GeneralMetaValues("", "", "", "");
		public static TranslationHitComparer Instance {
			get {
				if (TranslationHitComparer.instance == null) {
					TranslationHitComparer.instance = new TranslationHitComparer();
				}
				return TranslationHitComparer.instance;
			}
		}
		private static bool segmentIsEmpty(Segment segment) {
			return segment == null || segment.FinalView.IsEmpty;
		}
		/// <summary>
		/// Fuzzy hits map to TM whether or not their target is empty, and the three termbase kinds
		/// share the TB index. IndexOf gives -1 for a kind missing from the list, which sorts that
		/// kind ahead of every listed kind. An unrecognized type throws ArgumentException.
		/// </summary>
		private static int getHitTypeOrderNumber(ITextPairProvider x) {
			int num;
			if (x is IFuzzyHit && !TranslationHitComparer.segmentIsEmpty((x as IFuzzyHit).TargetSegment)) {
				num = EditboxOptions.Instance.HitOrderExList.IndexOf(HitOrderEnumEx.TM);
			}
			else {
				if (x is IFuzzyHit && TranslationHitComparer.segmentIsEmpty((x as IFuzzyHit).TargetSegment)) {
					num = EditboxOptions.Instance.HitOrderExList.IndexOf(HitOrderEnumEx.TM);
				}
				else {
					if (x is MachineTranslatableHit) {
						num = EditboxOptions.Instance.HitOrderExList.IndexOf(HitOrderEnumEx.MT);
					}
					else {
						if (x is ManualMachineTranslatableHit) {
							num = EditboxOptions.Instance.HitOrderExList.IndexOf(HitOrderEnumEx.ManualMT);
						}
						else {
							if (x is TBHitWithTopics) {
								num = EditboxOptions.Instance.HitOrderExList.IndexOf(HitOrderEnumEx.TB);
							}
							else {
								if (x is TerminologyHit) {
									num = EditboxOptions.Instance.HitOrderExList.IndexOf(HitOrderEnumEx.TB);
								}
								else {
									if (x is EmbeddedTerminologyHit) {
										num = EditboxOptions.Instance.HitOrderExList.IndexOf(HitOrderEnumEx.TB);
									}
									else {
										if (x is VeldeViklatableHit) {
											num = EditboxOptions.Instance.HitOrderExList.IndexOf(HitOrderEnumEx.VeldeViklation);
										}
										else {
											if (x is NonTranslatableHit) {
												num = EditboxOptions.Instance.HitOrderExList.IndexOf(HitOrderEnumEx.NonTranslatable);
											}
											else {
												if (x is FragmentAssemblerHit) {
													num = EditboxOptions.Instance.HitOrderExList.IndexOf(HitOrderEnumEx.FragAss);
												}
												else {
													if (x is LSCHit) {
														num = EditboxOptions.Instance.HitOrderExList.IndexOf(HitOrderEnumEx.LSC);
													}
													else {
														if (x is EmbeddedMTHit) {
															num = EditboxOptions.Instance.HitOrderExList.IndexOf(HitOrderEnumEx.MT);
														}
														else {
															throw new ArgumentException("Variable is not TranslationHit, cannot be compared.");
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return num;
		}
		public int Compare(ITextPairProvider x, ITextPairProvider y) {
			int num = 0;
			if (x == y) {
				return 0;
			}
			// Unless both hits are fuzzy, hits of different kinds are ordered by kind alone. For
			// example, with a list of TM, TB, MT, a MachineTranslatableHit gets 2 and a
			// TerminologyHit gets 1, so the MT hit sorts after.
			if (x.GetType() != y.GetType() && (!(x is IFuzzyHit) || !(y is IFuzzyHit))) {
				int hitTypeOrderNumber = TranslationHitComparer.getHitTypeOrderNumber(x);
				int hitTypeOrderNumber2 = TranslationHitComparer.getHitTypeOrderNumber(y);
				// Both kinds share the TB index, so this fixed rule separates them. Order numbers
				// are computed first, so an unknown type still throws.
				if (x is TBHitWithTopics && y is TerminologyHit) {
					return -1;
				}
				if (x is TerminologyHit && y is TBHitWithTopics) {
					return 1;
				}
				return hitTypeOrderNumber.CompareTo(hitTypeOrderNumber2);
			}
			// Past the check above, a fuzzy x means y is fuzzy too.
			if (x is IFuzzyHit) {
				IFuzzyHit x2 = x as IFuzzyHit;
				IFuzzyHit y2 = y as IFuzzyHit;
				return FuzzyHitComparer.FuzzyHitComparer.CompareFuzzyHits(x2, y2, new FuzzyHitComparer.FuzzyHitComparerTMOptions(LookupSettings.Instance.LimitTMHitsEnabled, this, TranslationHitComparer.StrictSubLangMatchingTM));
			}
			// Here x and y have the same runtime type, so y can be cast like x.
			if (!(x is TBHit) && !(x is TBHitWithTopics)) {
				if (x is LSCHit) {
					// The earlier start sorts first, then the shorter range: ranges starting at 4
					// with lengths 2 and 5 give -1.
					int num2 = (x as LSCHit).RangeInSource.Start.CompareTo((y as LSCHit).RangeInSource.Start);
					if (num2 == 0) {
						num2 = (x as LSCHit).RangeInSource.Length.CompareTo((y as LSCHit).RangeInSource.Length);
					}
					return num2;
				}
				if (x is VeldeViklatableHit) {
					VeldeViklatableHit veldeViklatableHit = x as VeldeViklatableHit;
					VeldeViklatableHit veldeViklatableHit2 = y as VeldeViklatableHit;
					if (veldeViklatableHit.StartPosInSegment < veldeViklatableHit2.StartPosInSegment) {
						return -1;
					}
					if (veldeViklatableHit.StartPosInSegment == veldeViklatableHit2.StartPosInSegment) {
						return 0;
					}
					return 1;
				}
				return 0;
			}
			TBHit tBHit = x as TBHit;
			TBHit tBHit2 = y as TBHit;
			// Unwrapping lets both termbase kinds share the keys below.
			if (x is TBHitWithTopics) {
				tBHit = (x as TBHitWithTopics).TBHit;
			}
			if (y is TBHitWithTopics) {
				tBHit2 = (y as TBHitWithTopics).TBHit;
			}
			// Terms in the document's target language come first, then a higher MatchRate comes
			// first.
			if (tBHit.TargetLanguage == TranslationHitComparer.TargetLanguage && tBHit2.TargetLanguage != TranslationHitComparer.TargetLanguage) {
				return -1;
			}
			if (tBHit2.TargetLanguage == TranslationHitComparer.TargetLanguage && tBHit.TargetLanguage != TranslationHitComparer.TargetLanguage) {
				return 1;
			}
			if (tBHit.MatchRate < tBHit2.MatchRate) {
				return 1;
			}
			if (tBHit2.MatchRate < tBHit.MatchRate) {
				return -1;
			}
			if (TranslationHitComparer.TBHitOrderRankPrimary) {
				num = tBHit.Rank.CompareTo(tBHit2.Rank);
				if (num != 0) {
					return num;
				}
				num = this.orderByMeta(tBHit, tBHit2);
				if (num != 0) {
					return num;
				}
			}
			// Whether or not the entry IDs match, the outcome of this branch is the comparison of
			// the target plain texts.
			if (TranslationHitComparer.TBHitOrderMode == TranslationHitComparer.TBHitOrderModes.Alphabetically) {
				num = tBHit.GetText1.FinalView.PlainText.CompareTo(tBHit2.GetText1.FinalView.PlainText);
				if (num != 0) {
					return num;
				}
				num = tBHit.Rank.CompareTo(tBHit2.Rank);
				if (num != 0) {
					return num;
				}
				num = this.orderByMeta(tBHit, tBHit2);
				if (num != 0) {
					return num;
				}
				if (tBHit.Entry.ID.CompareTo(tBHit2.Entry.ID) == 0) {
					num = tBHit.GetText2.FinalView.PlainText.CompareTo(tBHit2.GetText2.FinalView.PlainText);
					if (num != 0) {
						return num;
					}
				}
				return tBHit.GetText2.FinalView.PlainText.CompareTo(tBHit2.GetText2.FinalView.PlainText);
			}
			// Ties in position fall through to Rank, the metadata score, the shorter length, the
			// lower entry ID, and finally TargetTermIndex.
			if (tBHit.StartPosInSegment < tBHit2.StartPosInSegment) {
				return -1;
			}
			if (tBHit.StartPosInSegment != tBHit2.StartPosInSegment) {
				return 1;
			}
			num = tBHit.Rank.CompareTo(tBHit2.Rank);
			if (num != 0) {
				return num;
			}
			num = this.orderByMeta(tBHit, tBHit2);
			if (num != 0) {
				return num;
			}
			if (tBHit.LengthInSegment < tBHit2.LengthInSegment) {
				return -1;
			}
			if (tBHit.LengthInSegment != tBHit2.LengthInSegment) {
				return 1;
			}
			if (tBHit.Entry.ID < tBHit2.Entry.ID) {
				return -1;
			}
			if (tBHit.Entry.ID != tBHit2.Entry.ID) {
				return 1;
			}
			return tBHit.TargetTermIndex.CompareTo(tBHit2.TargetTermIndex);
		}
		/// <summary>
		/// The comparison is negated so the higher score sorts first: scores 3 and 1 give
		/// 3.CompareTo(1) = 1, returned as -1, putting x first.
		/// </summary>
		private int orderByMeta(TBHit x, TBHit y) {
			TBEntry entry = x.Entry;
			TBEntry entry2 = y.Entry;
			int value = MetaValueCalculator.CalculateMetaValue(new GeneralMetaValues(entry.ProjectID, entry.ClientID, entry.Subject, entry.Domain), TranslationHitComparer.ProjectMetaValues);
			int value2 = MetaValueCalculator.CalculateMetaValue(new GeneralMetaValues(entry2.ProjectID, entry2.ClientID, entry2.Subject, entry2.Domain), TranslationHitComparer.ProjectMetaValues);
			return value.CompareTo(value2) * -1;
		}
		/// <summary>
		/// FuzzyHitComparer queries this through the options built in Compare. A TM not among the
		/// project's TMs yields null.
		/// </summary>
		public FuzzyHitComparer.TMRankInfo GetTMRankInfo(Guid tmGuid) {
			TMProjectInfo tMProjectInfo = TranslationMemory.ProjectTMManager.Instance.GetProjectInfos().FindByGuid(tmGuid);
			if (tMProjectInfo == null) {
				return null;
			}
			return FuzzyHitComparer.TMRankInfo.Create(tMProjectInfo.IsPrimary, tMProjectInfo.IsMaster);
		}
		/// <summary>
		/// Returns Unknown for a TM not in the project; otherwise compares the TM's target language
		/// code with the static TargetLanguage.
		/// </summary>
		public LanguageCompareResult CompareTMLanguageToDocumentLanguage(Guid tmGuid) {
			TMProjectInfo tMProjectInfo = TranslationMemory.ProjectTMManager.Instance.GetProjectInfos().FindByGuid(tmGuid);
			if (tMProjectInfo == null) {
				return LanguageCompareResult.Unknown;
			}
			string targetLangCode = tMProjectInfo.GlobalInfo.LangCodePair.TargetLangCode;
			return HitLanguageHelper.CompareTMLanguageToDocumentLanguage(targetLangCode, TranslationHitComparer.TargetLanguage);
		}
	}
}
