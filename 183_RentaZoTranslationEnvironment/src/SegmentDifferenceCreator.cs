using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment
{
	/// <summary>
	/// Builds a word-level diff between two analyzed segments as a list of insert, delete and move
	/// operations, where positions are zero-based word indexes.
	/// </summary>
	public static class SegmentDifferenceCreator
	{
		/// <summary>
		/// Two segments passed in where the first one is the base one. The list of operations are
		/// meant to  the second to be identical with the first.
		/// </summary>
		/// <param name="s1">The base segment.</param>
		/// <param name="s2">The rhs segment where the operations should be meant to transform.</param>
		/// <returns></returns>
		public static List<SegmentDiffOperation> CompareSegments(AnalyzedSegment s1, AnalyzedSegment s2)
		{
			List<SegmentDiffOperation> ret = new List<SegmentDiffOperation>();
			// A null segment on either side, or an empty base segment, yields an empty list rather
			// than an error.
			if (s1 == null || s2 == null ||
				s1.Words.Length == 0)
				return ret;
			int[,] matchMatrix = null;
			// The matrix has one extra row and column so that index 0 stays as a zero border and
			// word i sits at index i+1.
			fillMatrix(ref matchMatrix, s1, s2);
			// This must run before both extraction passes, because they treat any positive cell as
			// a matched pair.
			matrixDeleteRepetitions(matchMatrix);
			List<SegmentDiffOperation> deleteInserts = getDeleteInsertsFromMatrix(matchMatrix);
			List<SegmentDiffOperation> moves = getMovesFromMatrix(matchMatrix);
			// Delete and insert pairs that a move already covers are dropped, so the same word is
			// not reported twice.
			deleteMoves(deleteInserts, moves);
			ret.AddRange(deleteInserts);
			ret.AddRange(moves);
			return ret;
		}

		private static void fillMatrix(ref int[,] matchMatrix, AnalyzedSegment s1, AnalyzedSegment s2)
		{
			string[] sw = s1.GetWordsAsStrings();
			string[] tw = s2.GetWordsAsStrings();
			// Row and column 0 are never written, so they stay 0.
			matchMatrix = new int[s1.Words.Length + 1, s2.Words.Length + 1];
			int row, col, valueOfPartial;
			int rowsMax = matchMatrix.GetUpperBound(0);
			int colMax = matchMatrix.GetUpperBound(1);
			for (row = 1; row <= rowsMax; row++)
			{
				for (col = 1; col <= colMax; col++)
				{
					// Only exact case-insensitive matches score here, so every cell is either 1000
					// or 0.
					valueOfPartial = partialMatch(sw[row - 1], tw[col - 1], true);
					if (valueOfPartial > 0)
						matchMatrix[row, col] = valueOfPartial;
					else
						matchMatrix[row, col] = 0;
				}
			}
		}

		/// <summary>
		/// Returns 1000 for a case-insensitive exact match; otherwise it returns the longest common
		/// substring length, or 0 when the similarity is too weak.
		/// </summary>
		private static int partialMatch(string sWord, string tWord, bool onlyFullMatch)
		{
			int x = 0, tLength, sLength, longCor = 3, tcor = 0;
			bool similar = false;
			if (string.Compare(sWord, tWord, true) == 0)
				return 1000;
			if (!onlyFullMatch)
			{
				sLength = sWord.Length;
				tLength = tWord.Length;
				// Grows the window while a substring of tWord of length longCor is found in sWord;
				// x steps back so the longer window is tried from the same start.
				while (x < tLength - longCor && longCor <= sLength)
				{
					similar = sWord.ToLower().Contains(tWord.ToLower().Substring(x, longCor));
					++x;
					if (similar)
					{
						tcor = longCor;
						++longCor;
						--x;
						similar = false;
					}
				}
				if (tcor != 0)
				{
					// Words whose lengths differ by more than 5 characters are never treated as
					// similar.
					if (Math.Abs(sLength - tLength) > 5)
						tcor = 0;
					else
					{
						float corr;
						// The ratio uses the longer word. For example, a common run of 4 in words
						// of length 6 and 9 gives 4/9, about 0.44, which is below 0.50 and
						// rejected.
						if ((float)tcor / (float)tLength < (float)tcor / (float)sLength)
							corr = (float)tcor / (float)tLength;
						else
							corr = (float)tcor / (float)sLength;
						if (corr < 0.50)
							tcor = 0;
					}
				}
			}
			else
				tcor = 0;
			return tcor;
		}

		/// <summary>
		/// Identifying the single best match on a row with two criterias. It also deletes non-single best matches.
		/// </summary>
		/// <param name="matrix"></param>
		private static void matrixDeleteRepetitions(int[,] matrix)
		{
			int row = 1, col = 1, tempCell;
			int rows = matrix.GetUpperBound(0);
			int cols = matrix.GetUpperBound(1);
			int[] columnMaxes = new int[cols + 1];
			int[] rowMaxes = new int[rows + 1];
			for (int i = 0; i < columnMaxes.Length; i++)
				columnMaxes[i] = -1;
			for (int i = 0; i < rowMaxes.Length; i++)
				rowMaxes[i] = -1;
			for (row = 1; row <= rows; row++)
			{
				for (col = 1; col <= cols; col++)
				{
					if ((tempCell = matrix[row, col]) > 0)
					{
						if (rowMaxes[row] == -1)
							rowMaxes[row] = col;
						else if (tempCell > matrix[row, rowMaxes[row]])
							rowMaxes[row] = col;
						else if (tempCell == matrix[row, rowMaxes[row]])
							if (rowMaxes.Count(x => x == rowMaxes[row]) > 1 && !rowMaxes.Contains(col))
								rowMaxes[row] = col;
							else if (Math.Abs(row - rowMaxes[row]) > Math.Abs(col - row))
								rowMaxes[row] = col;
					}
				}
			}
			// Each row that has a match is reduced to a single cell set to 1 at its chosen column.
			for (int j = 1; j < rowMaxes.Length; j++)
				if (rowMaxes[j] != -1)
				{
					for (int i = 0; i <= cols; i++)
						matrix[j, i] = 0;
					matrix[j, rowMaxes[j]] = 1;
				}
			// The second pass keeps, for each column, the row nearest to the diagonal, so each
			// target word keeps at most one source match.
			for (row = 1; row <= rows; row++)
			{
				if (rowMaxes[row] != -1)
				{
					for (col = 1; col <= cols; col++)
					{
						if (matrix[row, col] > 0)
						{
							if (columnMaxes[col] == -1)
								columnMaxes[col] = row;
							else if (Math.Abs(col - columnMaxes[col]) > Math.Abs(col - row))
								columnMaxes[col] = row;
						}
					}
				}
			}
			for (int i = 1; i < columnMaxes.Length; i++)
				if (columnMaxes[i] != -1)
				{
					for (int j = 0; j <= rows; j++)
						matrix[j, i] = 0;
					matrix[columnMaxes[i], i] = 1;
				}
		}

		/// <summary>
		/// This algorithm looks for the deletes it will formulate insert operations from them in the same loop order
		/// so the ordering should be right. At the time of the delete each word after to delete is deleted.
		/// It also executes a greedy removal of the non-committed deletes and inserts.
		/// </summary>
		private static List<SegmentDiffOperation> getDeleteInsertsFromMatrix(int[,] matrix)
		{
			List<SegmentDiffOperation> ret = new List<SegmentDiffOperation>();
			// i marks where the operations of the current row start in ret, so they can be rolled
			// back when the row finds no match.
			int row = 1, col = 1, rowMax = matrix.GetUpperBound(0), colMax = matrix.GetUpperBound(1), pos = 0, i = 0, newS = 1;
			int retc = 0, retci = 0;
			bool match;
			while (row <= rowMax && col <= colMax)
			{
				match = false;
				while (col <= colMax)
				{
					if (matrix[row, col] > 0)
					{
						match = true;
						newS = col + 1;
					}
					else
					{
						ret.Add(new SegmentDiffOperation(DiffOperationTypes.Insert, -1, col - 1));
						++pos;
					}
					++col;
					if (match)
						break;
				}
				// An unmatched source word undoes the inserts queued for this row, records a
				// delete, and rescans the same columns for the next row.
				if (!match)
				{
					retc = ret.Count - 1;
					for (retci = retc; retci >= i; retci--)
						ret.RemoveAt(retci);
					pos = i;
					ret.Add(new SegmentDiffOperation(DiffOperationTypes.Delete, row - 1, -1));
					++pos;
					col = newS;
				}
				i = pos;
				++row;
				if (row > rowMax)
					break;
			}
			// Source words left after the scan become deletes, and target words left over become
			// inserts.
			while (row <= rowMax)
			{
				ret.Add(new SegmentDiffOperation(DiffOperationTypes.Delete, row - 1, -1));
				++pos; ++row;
			}
			while (col <= colMax)
			{
				ret.Add(new SegmentDiffOperation(DiffOperationTypes.Insert, -1, col - 1));
				++pos; ++col;
			}
			return ret;
		}

		/// <summary>
		/// Move searching algorithm in the matrix. It is separated from
		/// delete and insert searching because of the way the deletes are defined
		/// and the inserts in the UI. Assumed that both are deletes and inserts they
		/// can give us the same results therefore the application should direct the cases
		/// to be better by default.
		/// </summary>
		/// <param name="matchMatrix"></param>
		/// <returns></returns>
		private static List<SegmentDiffOperation> getMovesFromMatrix(int[,] matchMatrix)
		{
			int r, c;
			int rows = matchMatrix.GetUpperBound(0), cols = matchMatrix.GetUpperBound(1);
			// temp is a copy in which cells that the in-order walk can reach are set to -1; any
			// positive cell left over counts as a move.
			int[,] temp = new int[rows + 1, cols + 1];
			int fl = 1, fw = 1, lw = 0, lr = 0, row = 1, col = 1, newS = 1;
			bool match;
			int diag, diag1;
			List<SegmentDiffOperation> ret = new List<SegmentDiffOperation>();
			for (r = 1; r <= rows; r++)
				for (c = 1; c <= cols; c++)
					temp[r, c] = matchMatrix[r, c];
			while (row <= rows && col <= cols)
			{
				match = false;
				while (true)
				{
					while (col <= cols)
					{
						if (matchMatrix[row, col] > 0)
						{
							match = true;
							newS = col + 1;
						}
						++col;
						if (match)
							break;
					}
					if (!match)
						col = newS;
					++row;
					if (row > rows || match)
						break;
				}
				diag = col - 1;
				diag1 = row - 1;
				if (diag1 >= 1 && diag >= 1)
				{
					lw = diag - 1; lr = diag1 - 1;
				}
				else lw = lr = 0;
				for (r = fw; r <= lr; r++)
					for (c = fl; c <= lw; c++)
						temp[r, c] = -1;
				temp[diag1, diag] = -1;
				if (row <= rows && col <= cols)
				{
					fw = row; fl = col;
				}
			}
			r = 0;
			for (row = 1; row <= rows; row++)
			{
				// The last column is not scanned by this loop.
				for (col = 1; col < cols; col++)
				{
					if (temp[row, col] > 0)
					{
						ret.Add(new SegmentDiffOperation(DiffOperationTypes.Move, row - 1, col - 1));
						++r;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Deletes the corresponding element pairs (better subsets) of delete and inserts
		/// if  it is apparent that there are moves registered in the move list.
		/// </summary>
		/// <param name="deleteInserts"></param>
		/// <param name="moves"></param>
		private static void deleteMoves(List<SegmentDiffOperation> deleteInserts, List<SegmentDiffOperation> moves)
		{
			int i = 0, ddelIndex, ddelInsert;
			i = 0;
			while (i < moves.Count)
			{
				ddelIndex = deleteInserts.FindIndex(ed => ed.OriginalPosition == moves[i].OriginalPosition &&
					ed.Type == DiffOperationTypes.Delete);
				if (ddelIndex != -1)
				{
					ddelInsert = deleteInserts.FindIndex(ed => ed.DestinationPosition == moves[i].DestinationPosition &&
						ed.Type == DiffOperationTypes.Insert);
					if (ddelInsert != -1)
					{
						// The higher index is removed first so that the lower index still points
						// at the same element.
						deleteInserts.RemoveAt(Math.Max(ddelIndex, ddelInsert));
						deleteInserts.RemoveAt(Math.Min(ddelIndex, ddelInsert));
					}
				}
				++i;
			}
		}
	}
}
