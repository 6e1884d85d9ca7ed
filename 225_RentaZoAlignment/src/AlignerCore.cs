/*
 * Finds a minimum-cost alignment between source and target text units by dynamic programming.
 * Align picks a matrix, and RunDPAlgorithm fills each cell (i, j) with the cheapest way to cover
 * the first i source units and the first j target units. It prices each correspondence type
 * through CurrentCost and CharLengthDiffCost. ProcessDPResults then walks back from cell (m, n)
 * and emits InternalAlignmentLink objects in document order. The owner aligner supplies Source and
 * Target segments indexed in step with the unit lists, plus progress and cancellation, and the
 * alignment options must be assigned before Align runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RentaZo.Common;
using SegmentContent_MQ = RentaZo.Common.Segment; // the older name of the segment class that the casts use

namespace RentaZo.Alignment
{
	/// <summary>
	/// A partial element of a translation unit alignment.
	/// Direct members:
	/// MQ_CLS_INTERNAL_ALIGNMENT_LINK
	/// </summary>
	public class InternalAlignmentLink
	{
		/// <summary>
		/// The source translation unit index of the system of the correspondence.
		/// </summary>
		public int SourceIndex1;
		/// <summary>
		/// The target translation unit index of the system of the correspondence.
		/// </summary>
		public int TargetIndex1;
		/// <summary>
		/// A label of the type of the correspondence. Might be one of the following:
		/// CorrespondenceType:None - not given
		/// CorrespondenceType:C1_1 - a system-target correspondence
		/// CorrespondenceType:C0_1 - a target-only correspondence
		/// CorrespondenceType:C1_0 - a system-only correspondence
		/// CorrespondenceType:C1_2 - a join correspondence
		/// CorrespondenceType:C2_1 - a split correspondence
		/// CorrespondenceType:C2_2 - a merge correspondence
		/// </summary>
		public CorrespondenceType CorrespType;
		/// <summary>
		/// Score (alignment quality estimate)
		/// </summary>
		public Single Score;
	}

	/// <summary>
	/// Summary description for AlignerCore.
	/// </summary>
	public class AlignerCore
	{
		/// <summary>
		/// Owner object. It supplies the Source and Target segment lists, which are read at the
		/// same indices as sUnits and tUnits, along with the inline tag statistics helper and the
		/// progress and cancellation checks.
		/// </summary>
		private Aligner           aligner;
		/// <summary>
		/// Holds the configuration object taken from the owner at construction; if aligner.config
		/// is later reassigned, this field keeps the old reference, although some cost terms read
		/// aligner.config directly.
		/// </summary>
		private AlignerConfig     config;
		/// <summary>
		/// Set only through the write-only AlignOptions property. It must be non-null before Align,
		/// because CurrentCost reads FmtAnchors and ITagAnchors from it directly, which throws
		/// NullReferenceException when it is null.
		/// </summary>
		private AlignmentOptions  alignOptions;

		/// <summary>
		/// Set the alignment options.
		/// </summary>
		public AlignmentOptions AlignOptions
		{
			// No getter exists; the value is read only inside CurrentCost.
			set { alignOptions = value; }
		}

		/// <summary>
		/// The default constructor.
		/// </summary>
		/// <param name="aligner">The owner aligner object.</param>
		public AlignerCore(Aligner aligner)
		{
			this.aligner = aligner;
			this.config  = aligner.config;
		}

		/// <summary>
		/// Runs the alignment process.
		/// </summary>
		/// <param name="sUnits">Systemtext units</param>
		/// <param name="tUnits">Targettext units</param>
		/// <param name="alignmentLinks">Collection of the computed alignment links</param>
		public void Align(ArrayList sUnits, ArrayList tUnits, ArrayList alignmentLinks)
		{
			//*** Create a DP align matrix... ***
			IDPMatrix dpm;
			// Below 100 units in total, a matrix sized (m+1) x (n+1) is used, with row 0 and
			// column 0 standing for no unit consumed yet. For example, 40 + 50 units gives a 41 x
			// 51 matrix, while 60 + 50 switches to LargeDPMatrix.
			if (sUnits.Count + tUnits.Count < 100)
				dpm = new SmallDPMatrix(sUnits.Count+1, tUnits.Count+1);
			else
				dpm = new LargeDPMatrix();

			//*** Run DP algorithm ***
			this.RunDPAlgorithm(config, sUnits, tUnits, dpm);

			//*** Extract the results of the DP process ***
			ProcessDPResults(sUnits, tUnits, dpm, alignmentLinks);

			// Final cancellation check, made after the links have already been appended to
			// alignmentLinks.
			this.aligner.CheckCancellation();
		}


		/// <summary>
		/// Runs the DP-based alignment.
		/// </summary>
		/// <param name="config">aligner configuration</param>
		/// <param name="sUnits">units that conform to sentences of the system text</param>
		/// <param name="tUnits">units that conform to sentences of the target text</param>
		/// <param name="dpm">The DP matrix to store the process</param>
		private void RunDPAlgorithm(AlignerConfig config,
			                      ArrayList sUnits,
			                      ArrayList tUnits,
								  IDPMatrix dpm)
		{
			// m and n are unit counts. DP coordinates run from 0 to m and from 0 to n, and cell
			// (i, j) means the first i source units and the first j target units are covered.
			int m = sUnits.Count,
				n = tUnits.Count;
			int j;
			int i;
			int k;
			int l;
			Single a;

			//special case 1
			if (m == 0) {
				// With no source units, each target unit becomes a C0_1 link at zero cost, so
				// ProcessDPResults walks row 0 leftwards one step per target unit; with both lists
				// empty nothing is written and no link is produced.
				for (j = 1; j <= n; j ++) {
					dpm[0, j].CorrespType = CorrespondenceType.C0_1;
					dpm[0, j].Cost = 0;
				}
				// One progress step covers the whole empty-source case, whereas the empty-target
				// case below reports m steps at once and the full algorithm reports one per source
				// row.
				aligner.StepProgressAndCheckCancellation();
				return;
			}

			//special case 2
			if (n == 0) {
				// Mirror of the case above: each source unit becomes a C1_0 link along column 0.
				for (i = 1; i <= m; i ++) {
					dpm[i, 0].CorrespType = CorrespondenceType.C1_0;
					dpm[i, 0].Cost = 0;
				}
				aligner.StepProgressAndCheckCancellation(m);
				return;
			}

			//optimization: we use only a small part of the DP matrix, this is the widht of the stripe
			k = Math.Min(config.MaxDistFromDPMDiagonal, m/10+4);
			l = Math.Min(config.MaxDistFromDPMDiagonal, n/10+4);
			// a is the source-per-target ratio used to map between rows and columns near the
			// diagonal. It is a float division, so m = 30 and n = 20 give 1.5 rather than 1.
			a = (Single)m/n;

			//*** DP algorithm ***
			for (i = 0; i <= m; i ++) {
				FormatVector sourceFmtVector = new FormatVector();

				SegmentCollection scc = new SegmentCollection();
				if (i > 0) scc.Add(aligner.Source[i-1]);

				sourceFmtVector.calculateFromSegment(scc);

				for (j = 0; j <=n; j ++) {

					if (i == 0 && j > 0  && j-1 < aligner.Source.Count)
					{
						
						SegmentCollection sc = new SegmentCollection();
						sc.Add(aligner.Source[j-1]);

						FormatVector fmvTemp = new FormatVector();
						fmvTemp.calculateFromSegment(sc);
						
					}

					// Only cells inside a band around the scaled diagonal are computed. For
					// example, with a = 1.5, k = 7, l = 6 and j = 4, row 13 fails the first test
					// because 13 < (int)6 + 7 is false. Cells outside the band are not written by
					// this loop.
					if ((i < (int)(a*j) + k)  &&  (j < (int)(i/a) + l)) {
						// (0, 0) is the empty start state and is never assigned here, so its
						// stored cost is the base that every path adds to.
						if (i == 0 &&  j == 0)
							//in this case never happen things...
							continue;
						// Candidates are tried in a fixed order with a strict less-than, so on
						// equal totals the earlier type wins: C1_0, C0_1, C1_1, C2_1, C1_2, then
						// C2_2.
						double   cost = double.MaxValue;
						CorrespondenceType ct = CorrespondenceType.None;
						double tempd;
						// Each candidate adds its local cost to the predecessor cell it would
						// extend. Those predecessors lie in earlier rows or further left in this
						// row, so row-by-row, left-to-right filling has already set them.
						if (i != 0) {
							//cost of one-to-zero correspondence
							tempd = dpm[i-1, j].Cost;
							tempd += this.CurrentCost(CorrespondenceType.C1_0, i, j, sUnits, tUnits);
							if (tempd < cost) {
								cost = tempd;
								ct   = CorrespondenceType.C1_0;
							}
						}
						if (j != 0) {
							//cost of zero-to-one correspondence
							tempd = dpm[i, j-1].Cost;
							tempd += this.CurrentCost(CorrespondenceType.C0_1, i, j, sUnits, tUnits);
							if (tempd < cost) {
								cost = tempd;
								ct   = CorrespondenceType.C0_1;
							}
						}
						if (i != 0 && j != 0) {
							//cost of one-to-one correspondence
							tempd = dpm[i-1, j-1].Cost;
							tempd += this.CurrentCost(CorrespondenceType.C1_1, i, j, sUnits, tUnits);
							if (tempd < cost) {
								cost = tempd;
								ct   = CorrespondenceType.C1_1;
							}
						}
						// Two source units may pair with one target only when the later unit does
						// not have NoPrevUnit set and neither segment is flagged NoSplitJoinMQ; i
						// > 1 guarantees that the unit at i-2 exists.
						if (i > 1 && j > 0
							&& !((TextUnit)sUnits[i-1]).NoPrevUnit
							&& !aligner.Source[i-2].NoSplitJoinMQ
							&& !aligner.Source[i-1].NoSplitJoinMQ) {
							//cost of split correspondence
							tempd = dpm[i-2, j-1].Cost;
							tempd += this.CurrentCost(CorrespondenceType.C2_1, i, j, sUnits, tUnits);
							if (tempd < cost) {
								cost = tempd;
								ct   = CorrespondenceType.C2_1;
							}
						}
						// The same guards as above, applied to the two target units at j-2 and
						// j-1.
						if (i > 0 && j > 1
							&& !((TextUnit)tUnits[j-1]).NoPrevUnit
							&& !aligner.Target[j-2].NoSplitJoinMQ
							&& !aligner.Target[j-1].NoSplitJoinMQ) {
							//cost of join correspondence
							tempd = dpm[i-1, j-2].Cost;
							tempd += this.CurrentCost(CorrespondenceType.C1_2, i, j, sUnits, tUnits);
							if (tempd < cost) {
								cost = tempd;
								ct   = CorrespondenceType.C1_2;
							}
						}
						// Requires both the source pair and the target pair to pass the guards
						// used for C2_1 and C1_2.
						if (i > 1 && j > 1
							&& !((TextUnit)sUnits[i-1]).NoPrevUnit
							&& !((TextUnit)tUnits[j-1]).NoPrevUnit
							&& !aligner.Source[i-2].NoSplitJoinMQ
							&& !aligner.Source[i-1].NoSplitJoinMQ
							&& !aligner.Target[j-2].NoSplitJoinMQ
							&& !aligner.Target[j-1].NoSplitJoinMQ) {
							//cost of merge correspondence
							tempd = dpm[i-2, j-2].Cost;
							tempd += this.CurrentCost(CorrespondenceType.C2_2, i, j, sUnits, tUnits);
							if (tempd < cost) {
								cost = tempd;
								ct   = CorrespondenceType.C2_2;
							}
						}
						//optimum correspondence choosen, store dpm results...
						DPMatrixElement temp_dpme = dpm[i, j];
						temp_dpme.Cost = cost;
						temp_dpme.CorrespType = ct;
					}
				}//for j
				// Progress advances once per source row, m steps in total, because row 0 is not
				// counted.
				if (i != 0)
					aligner.StepProgressAndCheckCancellation();
			}//for i
		}

		/// <summary>
		/// Calculate the cost of the correspondence of type 'correspType' that ends
		/// at 'lastSourceUnit' and 'lastTargetUnit'.
		/// </summary>
		private Single CurrentCost(
            CorrespondenceType correspType,
            int     lastSourceUnit,
            int     lastTargetUnit,
			ArrayList sUnits,
			ArrayList tUnits)
		{
			// DP coordinates are one past the unit index, so cell (3, 2) ends at source unit 2 and
			// target unit 1.
			int selIndex   = lastSourceUnit-1;
			int targIndex  = lastTargetUnit-1;
			// Penalties add to the cost and similarity evidence subtracts from it, so a
			// well-supported pairing can end below zero.
			Single localCost = 0;
			#region Do some statistical similarity tests
			switch (correspType) {
				// An unmatched target unit costs the fixed Pen0_1 plus the length test against an
				// empty source, which grows with the unit's length.
				case CorrespondenceType.C0_1 : {
					//target-source correspondence found
					localCost += config.Pen0_1;//penalty term
					//
					//charLengthDiff term
					localCost += CharLengthDiffCost(0, ((TextUnit)tUnits[targIndex]).Length);
					break;
				}
				case CorrespondenceType.C1_0 : {
					//target-source correspondence found
					localCost += config.Pen1_0; //penalty term
					//
					//charLengthDiff term
					localCost += CharLengthDiffCost(((TextUnit)sUnits[selIndex]).Length, 0);

					break;
				}
				// C1_1 has no fixed penalty, so only the length test and the optional evidence
				// terms decide its cost.
				case CorrespondenceType.C1_1 : {
					//target-source correspondence found
					//pure one-to-one correspondence always has zero penalty

					//charLengthDiff term
					localCost += CharLengthDiffCost(((TextUnit)sUnits[selIndex]).Length, ((TextUnit)tUnits[targIndex]).Length);

					if (alignOptions.FmtAnchors) {
						//formatting similarity term
						SegmentCollection tmpSc;
						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ)aligner.Source[selIndex]);
						FormatVector sCandidateFmtVector = new FormatVector();
						sCandidateFmtVector.calculateFromSegment((SegmentCollection)tmpSc);
						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ)aligner.Target[targIndex]);
						FormatVector tCandidateFmtVector = new FormatVector();
						tCandidateFmtVector.calculateFromSegment((SegmentCollection)tmpSc);

						// The returned value is scaled by FormatWeight and subtracted, so a larger
						// result from differenceBasedDistance lowers the cost of this pairing.
						Single fmtdiff = tCandidateFmtVector.differenceBasedDistance(sCandidateFmtVector, config.FormatThreshold);
						localCost    -= config.FormatWeight * fmtdiff;

					}
					//inlinetag correspondence term
					if (alignOptions.ITagAnchors) {
						Dictionary<string, TagStatistics> sTags = new Dictionary<string, TagStatistics>();
						Dictionary<string, TagStatistics> tTags = new Dictionary<string, TagStatistics>();
						SegmentCollection tmpSc;

						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ)aligner.Source[selIndex]);
						// Statistics for the single source segment are gathered into sTags, and
						// the vector is built from the result with the NumberOfInlineTags
						// dimension limit.
						TagStatisticsVector slit = new TagStatisticsVector(aligner.FillInlineTagStatistics(tmpSc, sTags, aligner.config.NumberOfInlineTags), aligner.config.NumberOfInlineTags);

						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ) aligner.Target[targIndex]);
						TagStatisticsVector tlit = new TagStatisticsVector(aligner.FillInlineTagStatistics(tmpSc, tTags, aligner.config.NumberOfInlineTags), aligner.config.NumberOfInlineTags);

						Single itagdiff = slit.differeceBasedDistance(tlit, config.InlineTagWeight);
						localCost    -= config.InlineTagWeight * itagdiff;
					}

					//terminological correspondence term
					if (alignOptions != null && alignOptions.PerformTBBasedAlignment) {
                        SubSegmentLookupInfoStatVector slc = new SubSegmentLookupInfoStatVector(config.NumberOfTBs);
						SubSegmentLookupInfoStatVector tlc = new SubSegmentLookupInfoStatVector(config.NumberOfTBs);
						
                        slc.updateFormSegment2(aligner.Source[selIndex]);
                        tlc.updateFormSegment2(aligner.Target[targIndex]);
				
						// Relative frequencies and sorting are computed only when the lookup
						// produced IDs; with none, the vector stays as constructed.
						if (slc.IDs.Count > 0) 
						{
							slc.calculateRelativeFreqs();
							slc.sortTheList();
						}   
						if (tlc.IDs.Count > 0) 
						{ 
							tlc.calculateRelativeFreqs();
							tlc.sortTheList();
						}
						if ( slc.LookupInfoStatVector.Count > 0  &&  tlc.LookupInfoStatVector.Count > 0 ) 
						{
							Single tbdiff = slc.distance(tlc, config.TBThreshold);
                            localCost -= tbdiff * config.TBWeight;
						}
					}
				
					//additional anchor correspondence term
					int sum_anchors = ((TextUnit)sUnits[selIndex]).Anchors.Count + 
						((TextUnit)tUnits[targIndex]).Anchors.Count;
				

					// Anchor term: the share of anchors on either unit that point at the other
					// unit. For example, if the source has 2 anchors with one at targIndex and the
					// target has 1 anchor at selIndex, then 2 of 3 match and the cost drops by
					// AnchorWeight * 2 / 3. With no anchors at all the term is skipped, which
					// avoids dividing by zero.
					if (sum_anchors != 0) {
						int matching_anchors = 0;
						foreach (Anchor anchor in ((TextUnit)sUnits[selIndex]).Anchors) {
							if (anchor.TTextUnitIndex == targIndex)
								matching_anchors++;
						}
						foreach (Anchor anchor in ((TextUnit)tUnits[targIndex]).Anchors) {
							if (anchor.STextUnitIndex == selIndex)
								matching_anchors++;
						}
						localCost    -= config.AnchorWeight * matching_anchors/sum_anchors;
					}
					break;
				}
				// C1_2 pairs one source unit with target units targIndex-1 and targIndex. It costs
				// Pen1_2 plus the length test on the summed target lengths.
				case CorrespondenceType.C1_2 : {
					//target-source correspondence found
					localCost    += (Single)config.Pen1_2;//penalty term
					//
					//charLengthDiff term
					localCost    += CharLengthDiffCost(((TextUnit)sUnits[selIndex]).Length,      
										(((TextUnit)tUnits[targIndex-1]).Length) + ((TextUnit)tUnits[targIndex]).Length);
					if (alignOptions.FmtAnchors) {
						//formatting similarity term
						SegmentCollection tmpSc;
						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ)aligner.Source[selIndex]);
						FormatVector sCandidateFmtVector = new FormatVector();
						sCandidateFmtVector.calculateFromSegment(tmpSc);

						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ)aligner.Target[targIndex]);
						tmpSc.Add((SegmentContent_MQ)aligner.Target[targIndex-1]);

						FormatVector tCandidateFmtVector = new FormatVector();
						tCandidateFmtVector.calculateFromSegment((SegmentCollection)tmpSc);

						Single fmtdiff = tCandidateFmtVector.differenceBasedDistance(sCandidateFmtVector, config.FormatThreshold);
						localCost    -= config.FormatWeight * fmtdiff;
					}
					//inlinetag correspondence term
					if (alignOptions.ITagAnchors) {
						Dictionary<string, TagStatistics> sTags = new Dictionary<string, TagStatistics>();
						Dictionary<string, TagStatistics> tTags = new Dictionary<string, TagStatistics>();
						SegmentCollection tmpSc;

						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ)aligner.Source[selIndex]);
						TagStatisticsVector slit = new TagStatisticsVector(aligner.FillInlineTagStatistics(tmpSc, sTags, aligner.config.NumberOfInlineTags), aligner.config.NumberOfInlineTags);

						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ) aligner.Target[targIndex]);
						tmpSc.Add((SegmentContent_MQ) aligner.Target[targIndex-1]);
						TagStatisticsVector tlit = new TagStatisticsVector(aligner.FillInlineTagStatistics(tmpSc, tTags, aligner.config.NumberOfInlineTags), aligner.config.NumberOfInlineTags);

						Single itagdiff = slit.differeceBasedDistance(tlit, config.InlineTagWeight);
						localCost    -= config.InlineTagWeight * itagdiff;
					}

					//terminological correspondence term
					if (alignOptions != null && alignOptions.PerformTBBasedAlignment) {
						// Here the terminology vectors are filled from segment collections, so
						// both target segments contribute to tlc.
						SegmentCollection tmpSc;
						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ)aligner.Source[selIndex]);

						SegmentCollection tmpTC;
						tmpTC = new SegmentCollection();
						tmpTC.Add((SegmentContent_MQ)aligner.Target[targIndex]);
						tmpTC.Add((SegmentContent_MQ)aligner.Target[targIndex-1]);
						
						SubSegmentLookupInfoStatVector slc = new SubSegmentLookupInfoStatVector(aligner.config.NumberOfTBs);
						SubSegmentLookupInfoStatVector tlc = new SubSegmentLookupInfoStatVector(aligner.config.NumberOfTBs);

						slc.updateFromSegment(tmpSc);
						tlc.updateFromSegment(tmpTC);

						if (slc.IDs.Count > 0) 
						{
							slc.calculateRelativeFreqs();
							slc.sortTheList();
						}
						if (tlc.IDs.Count > 0) 
						{ 
							tlc.calculateRelativeFreqs();
							tlc.sortTheList();
						}
						if ( slc.LookupInfoStatVector.Count > 0  &&  tlc.LookupInfoStatVector.Count > 0 ) 
						{
							Single tbdiff = slc.distance(tlc, config.TBThreshold);
							localCost   -= tbdiff * config.TBWeight;
						}
					}

					//additional anchor correspondence term
					int sum_anchors = ((TextUnit)sUnits[selIndex]).Anchors.Count + 
						((TextUnit)tUnits[targIndex]).Anchors.Count +	((TextUnit)tUnits[targIndex-1]).Anchors.Count;

					// Anchors count if they point anywhere inside the paired group, and the share
					// is also divided by 1.5. A full match on this pairing therefore lowers the
					// cost by AnchorWeight / 1.5, compared with AnchorWeight for C1_1.
					if (sum_anchors != 0) {
						int matching_anchors = 0;
						foreach (Anchor anchor in ((TextUnit)sUnits[selIndex]).Anchors) {
							if (anchor.TTextUnitIndex == targIndex ||
								anchor.TTextUnitIndex == targIndex-1)
								matching_anchors++;
						}
						foreach (Anchor anchor in ((TextUnit)tUnits[targIndex]).Anchors) {
							if (anchor.STextUnitIndex == selIndex)
								matching_anchors++;
						}
						foreach (Anchor anchor in ((TextUnit)tUnits[targIndex-1]).Anchors) {
							if (anchor.STextUnitIndex == selIndex)
								matching_anchors++;
						}
						localCost    -= config.AnchorWeight * matching_anchors/sum_anchors/1.5f;
					}
					break;
				}
				// C2_1 mirrors C1_2, with source units selIndex-1 and selIndex against the single
				// target unit targIndex.
				case CorrespondenceType.C2_1 : {
					//target-source correspondence found
					localCost    += config.Pen2_1;//penalty term
					//
					//charLengthDiff term
					localCost    += CharLengthDiffCost((((TextUnit)sUnits[selIndex-1]).Length +
                        ((TextUnit)sUnits[selIndex]).Length), ((TextUnit)tUnits[targIndex]).Length);
					if (alignOptions.FmtAnchors) {
						//formatting similarity term
						SegmentCollection tmpSc;
						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ)aligner.Source[selIndex-1]);
						tmpSc.Add((SegmentContent_MQ)aligner.Source[selIndex]);
						FormatVector sCandidateFmtVector = new FormatVector();
						sCandidateFmtVector.calculateFromSegment(tmpSc);

						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ)aligner.Target[targIndex]);
						FormatVector tCandidateFmtVector = new FormatVector();
						tCandidateFmtVector.calculateFromSegment(tmpSc);

						Single fmtdiff = tCandidateFmtVector.differenceBasedDistance(sCandidateFmtVector, config.FormatThreshold);
						localCost    -= config.FormatWeight * fmtdiff;

					}
					//inlinetag correspondence term
					if (alignOptions.ITagAnchors) {
						Dictionary<string, TagStatistics> sTags = new Dictionary<string, TagStatistics>();
						Dictionary<string, TagStatistics> tTags = new Dictionary<string, TagStatistics>();
						SegmentCollection tmpSc;

						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ)aligner.Source[selIndex]);
						TagStatisticsVector slit = new TagStatisticsVector(aligner.FillInlineTagStatistics(tmpSc, sTags, aligner.config.NumberOfInlineTags), aligner.config.NumberOfInlineTags);

						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ) aligner.Target[targIndex]);
						TagStatisticsVector tlit = new TagStatisticsVector(aligner.FillInlineTagStatistics(tmpSc, tTags, aligner.config.NumberOfInlineTags), aligner.config.NumberOfInlineTags);

						Single itagdiff = slit.differeceBasedDistance(tlit, config.InlineTagWeight);
						localCost    -= config.InlineTagWeight * itagdiff;
					}

					//terminological correspondence term
					if (alignOptions != null && alignOptions.PerformTBBasedAlignment) {
						SegmentCollection tmpSc;
						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ)aligner.Source[selIndex-1]);
						tmpSc.Add((SegmentContent_MQ)aligner.Source[selIndex]);

						SegmentCollection tmpTC;
						tmpTC = new SegmentCollection();
						tmpTC.Add((SegmentContent_MQ)aligner.Target[targIndex]);
						SubSegmentLookupInfoStatVector slc = new SubSegmentLookupInfoStatVector(aligner.config.NumberOfTBs);
						SubSegmentLookupInfoStatVector tlc = new SubSegmentLookupInfoStatVector(aligner.config.NumberOfTBs);

						slc.updateFromSegment(tmpSc);
						tlc.updateFromSegment(tmpTC);

						if (slc.IDs.Count > 0) 
						{
							slc.calculateRelativeFreqs();
							slc.sortTheList();
						}
						if (tlc.IDs.Count > 0) 
						{
							tlc.calculateRelativeFreqs();
							tlc.sortTheList();
						}
						if ( slc.LookupInfoStatVector.Count > 0  &&  tlc.LookupInfoStatVector.Count > 0 ) 
						{
							Single tbdiff = slc.distance(tlc, config.TBThreshold);
							localCost   -= tbdiff * config.TBWeight;
						}
					}

					//additional anchor correspondence term
					int sum_anchors = ((TextUnit)sUnits[selIndex]).Anchors.Count + 
						((TextUnit)sUnits[selIndex-1]).Anchors.Count +	((TextUnit)tUnits[targIndex]).Anchors.Count;

					if (sum_anchors != 0) {
						int matching_anchors = 0;
						foreach (Anchor anchor in ((TextUnit)sUnits[selIndex]).Anchors) {
							if (anchor.TTextUnitIndex == targIndex)
								matching_anchors++;
						}
						foreach (Anchor anchor in ((TextUnit)sUnits[selIndex-1]).Anchors) {
							if (anchor.TTextUnitIndex == targIndex)
								matching_anchors++;
						}
						foreach (Anchor anchor in ((TextUnit)tUnits[targIndex]).Anchors) {
							if (anchor.STextUnitIndex == selIndex ||
								anchor.STextUnitIndex == selIndex-1)
								matching_anchors++;
						}
						localCost    -= config.AnchorWeight * matching_anchors/sum_anchors/1.5f;
					}
					break;
				}
				// C2_2 pairs two source units with two target units, and its anchor share is
				// divided by 2 rather than 1.5.
				case CorrespondenceType.C2_2 : {
					//target-source correspondence found
					localCost    += (Single)config.Pen2_2;//penalty term

					//charLengthDiff term
					localCost    += CharLengthDiffCost(((TextUnit)sUnits[selIndex-1]).Length + 
						((TextUnit)sUnits[selIndex]).Length, ((TextUnit)tUnits[targIndex-1]).Length + ((TextUnit)tUnits[targIndex]).Length);
					if (alignOptions.FmtAnchors) {
						//formatting similarity term
						SegmentCollection tmpSc;

						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ)aligner.Source[selIndex-1]);
						tmpSc.Add((SegmentContent_MQ)aligner.Source[selIndex]);

						FormatVector sCandidateFmtVector = new FormatVector();
						sCandidateFmtVector.calculateFromSegment(tmpSc);

						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ)aligner.Target[targIndex-1]);
						tmpSc.Add((SegmentContent_MQ)aligner.Target[targIndex]);

						FormatVector tCandidateFmtVector = new FormatVector();
						tCandidateFmtVector.calculateFromSegment(tmpSc);

						Single fmtdiff = tCandidateFmtVector.differenceBasedDistance(sCandidateFmtVector, config.FormatThreshold);
						localCost    -= config.FormatWeight * fmtdiff;
					}
					//inlinetag correspondence term
					if (alignOptions.ITagAnchors) {
						Dictionary<string, TagStatistics> sTags = new Dictionary<string, TagStatistics>();
						Dictionary<string, TagStatistics> tTags = new Dictionary<string, TagStatistics>();
						SegmentCollection tmpSc;

						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ)aligner.Source[selIndex]);
						TagStatisticsVector slit = new TagStatisticsVector(aligner.FillInlineTagStatistics(tmpSc, sTags, aligner.config.NumberOfInlineTags), aligner.config.NumberOfInlineTags);

						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ) aligner.Target[targIndex]);
						TagStatisticsVector tlit = new TagStatisticsVector(aligner.FillInlineTagStatistics(tmpSc, tTags, aligner.config.NumberOfInlineTags), aligner.config.NumberOfInlineTags);

						Single itagdiff = slit.differeceBasedDistance(tlit, config.InlineTagWeight);
						localCost    -= config.InlineTagWeight * itagdiff;
					}

					//terminological correspondence term
					if (alignOptions != null && alignOptions.PerformTBBasedAlignment) {
						SegmentCollection tmpSc;
						tmpSc = new SegmentCollection();
						tmpSc.Add((SegmentContent_MQ)aligner.Source[selIndex-1]);
						tmpSc.Add((SegmentContent_MQ)aligner.Source[selIndex]);

						SegmentCollection tmpTC;
						tmpTC = new SegmentCollection();
						tmpTC.Add((SegmentContent_MQ)aligner.Target[targIndex-1]);
						tmpTC.Add((SegmentContent_MQ)aligner.Target[targIndex]);

						SubSegmentLookupInfoStatVector slc = new SubSegmentLookupInfoStatVector(aligner.config.NumberOfTBs);
						SubSegmentLookupInfoStatVector tlc = new SubSegmentLookupInfoStatVector(aligner.config.NumberOfTBs);

						slc.updateFromSegment(tmpSc);
						tlc.updateFromSegment(tmpTC);

						if (slc.IDs.Count > 0) 
						{
							slc.calculateRelativeFreqs();
							slc.sortTheList();
						}  
						if (tlc.IDs.Count > 0) 
						{
							tlc.calculateRelativeFreqs();
							tlc.sortTheList();
						}
						if ( slc.LookupInfoStatVector.Count > 0  &&  tlc.LookupInfoStatVector.Count > 0 ) 
						{
							Single tbdiff = slc.distance(tlc, config.TBThreshold);
							localCost   -= tbdiff * config.TBWeight;
						}
					}
					//additional anchor correspondence term
					int sum_anchors = ((TextUnit)sUnits[selIndex]).Anchors.Count + 
						((TextUnit)sUnits[selIndex-1]).Anchors.Count +	((TextUnit)tUnits[targIndex]).Anchors.Count +
						((TextUnit)tUnits[targIndex-1]).Anchors.Count;

					if (sum_anchors != 0) {
						int matching_anchors = 0;
						foreach (Anchor anchor in ((TextUnit)sUnits[selIndex]).Anchors) {
							if (anchor.TTextUnitIndex == targIndex ||
								anchor.TTextUnitIndex == targIndex-1)
								matching_anchors++;
						}
						foreach (Anchor anchor in ((TextUnit)sUnits[selIndex-1]).Anchors) {
							if (anchor.TTextUnitIndex == targIndex ||
								anchor.TTextUnitIndex == targIndex-1)
								matching_anchors++;
						}
						foreach (Anchor anchor in ((TextUnit)tUnits[targIndex]).Anchors) {
							if (anchor.STextUnitIndex == selIndex ||
								anchor.STextUnitIndex == selIndex-1)
								matching_anchors++;
						}
						foreach (Anchor anchor in ((TextUnit)tUnits[targIndex-1]).Anchors) {
							if (anchor.STextUnitIndex == selIndex ||
								anchor.STextUnitIndex == selIndex-1)
								matching_anchors++;
						}
						localCost    -= config.AnchorWeight * matching_anchors/sum_anchors/2f;
					}
					break;
				}
				// None or any other value adds nothing, so the method returns 0.
				default :
					break;
			}
			#endregion

			return localCost;
		}

		/// <summary>
		/// Statistical length diffrence-based test.
		/// This is described in Gale and Church.
		/// </summary>
		private Single CharLengthDiffCost(int len1, int len2)
		{
			// Two empty sides cost nothing; this also keeps mu above zero below, so the square
			// root in the divisor is never of zero.
			if (len1 == 0  &&  len2 == 0)
				return 0;
			Single s,z;
			// mu is the mean of the two lengths; the /1f only forces float arithmetic.
			Single mu = (len1+len2/1f)/2;
			// s is the length difference scaled by sqrt(6.8 * mu), then made absolute, so the test
			// is symmetric in len1 and len2.
			s = (1f*len1-len2)/(Single)Math.Sqrt(6.8f*mu);
			if (s < 0)
				s = -s;
			//approximation of the normal distribution function
			Single Ps;
			// Ps approximates the standard normal distribution function at s, and z = 2*(1-Ps) is
			// the two-sided tail. Equal lengths give s = 0, Ps about 0.5, z about 1 and cost -ln 1
			// = 0. Lengths 50 and 0 give s about 3.83, z about 0.00013 and cost about 9.
			Single t = 1/(1 + 0.2316419f * s);
			Ps = 1 - 0.3989423f * (Single)Math.Exp(-s*s/2f) *((((1.3302745f*t - 1.8212559f)*t + 1.7814779f)*t - 0.35656378f)*t + 0.31938154f)*t;
			z = 2*(1-Ps);
			// When z reaches zero or below for very large s, the cost is capped at 25 instead of
			// taking the log of a non-positive number.
			if (z > 0)
				return -(Single)Math.Log(z); 
			else
				return 25;
		}

		/// <summary>
		/// Process the results of the DP process. It extracts the optimal
		/// path (of AlignmentLinks) from the DPMatrix
		/// </summary>
		/// <param name="sUnits">Systemtext units</param>
		/// <param name="tUnits">Targettext units</param>
		/// <param name="dpm">DP matrix of the alignment</param>
		/// <param name="alignmentLinks">AlignmentLinks of the optimal alignment</param>
		private void ProcessDPResults(ArrayList sUnits, ArrayList tUnits, IDPMatrix dpm, ArrayList alignmentLinks)
		{
			// Links are collected backwards from the final cell and reversed at the end.
			ArrayList rWalk = new ArrayList();

			// i and j are 0-based unit indices, so cell (i+1, j+1) is read. The walk starts at
			// cell (m, n) and ends once both indices reach -1, which is cell (0, 0).
			int i = sUnits.Count-1;
			int j = tUnits.Count-1;
			while (i >= 0 || j >= 0) {
				InternalAlignmentLink ial = new InternalAlignmentLink();
				// The stored type tells how far to step back. For example, with m = 2 and n = 1,
				// cell (2, 1) holding C2_1 records source unit 0 and target unit 0, then jumps to
				// i = j = -1 and stops.
				switch (dpm[i+1,j+1].CorrespType) {
					case CorrespondenceType.C0_1:
						// -1 marks the missing side of a C0_1 or C1_0 link.
						ial.SourceIndex1 = -1;
						ial.TargetIndex1 = ((TextUnit)tUnits[j]).Index;
						ial.CorrespType = CorrespondenceType.C0_1;
						double tmp1 = dpm[i+1,j+1].Cost;
						j--;
						// Score is the predecessor cell's cost minus this cell's cost, which is
						// the negated local cost of the step, so steps that lowered the total get
						// positive scores.
						ial.Score = (Single)(dpm[i+1,j+1].Cost - tmp1);
						break;
					case CorrespondenceType.C1_0: 
						ial.SourceIndex1 = ((TextUnit)sUnits[i]).Index;
						ial.TargetIndex1 = -1;
						ial.CorrespType = CorrespondenceType.C1_0;
						double tmp2 = dpm[i+1,j+1].Cost;
						i--;
						ial.Score = (Single)(dpm[i+1,j+1].Cost - tmp2);
						break;
					case CorrespondenceType.C1_1: 
						ial.SourceIndex1 = ((TextUnit)sUnits[i]).Index;
						ial.TargetIndex1 = ((TextUnit)tUnits[j]).Index;
						ial.CorrespType = CorrespondenceType.C1_1;
						double tmp3 = dpm[i+1,j+1].Cost;
						i--;
						j--;
						ial.Score = (Single)(dpm[i+1,j+1].Cost - tmp3);
						break;
					case CorrespondenceType.C1_2: 
						ial.SourceIndex1 = ((TextUnit)sUnits[i]).Index;
						// For two-unit groups only the first unit's Index is stored, and the
						// correspondence type implies the second unit.
						ial.TargetIndex1 = ((TextUnit)tUnits[j-1]).Index;
						ial.CorrespType = CorrespondenceType.C1_2;
						double tmp4 = dpm[i+1,j+1].Cost;
						i--;
						j = j-2;
						ial.Score = (Single)(dpm[i+1,j+1].Cost - tmp4);
						break;
					case CorrespondenceType.C2_1: 
						ial.SourceIndex1 = ((TextUnit)sUnits[i-1]).Index;
						ial.TargetIndex1 = ((TextUnit)tUnits[j]).Index;
						ial.CorrespType = CorrespondenceType.C2_1;
						double tmp5 = dpm[i+1,j+1].Cost;
						i = i-2;
						j--;
						ial.Score = (Single)(dpm[i+1,j+1].Cost - tmp5);
						break;
					case CorrespondenceType.C2_2: 
						ial.SourceIndex1 = ((TextUnit)sUnits[i-1]).Index;
						ial.TargetIndex1 = ((TextUnit)tUnits[j-1]).Index;
						ial.CorrespType = CorrespondenceType.C2_2;
						double tmp6 = dpm[i+1,j+1].Cost;
						i = i-2;
						j = j-2;
						ial.Score = (Single)(dpm[i+1,j+1].Cost - tmp6);
						break;
				}
				rWalk.Add(ial);
			}
			// Reversal puts the links in document order before they are appended after anything
			// alignmentLinks already holds.
			rWalk.Reverse();
			alignmentLinks.AddRange(rWalk);
		}
	}
}
