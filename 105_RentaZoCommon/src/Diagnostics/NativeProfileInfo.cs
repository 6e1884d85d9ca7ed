/*
 * Holds a recorded profile as a flat per-function log plus a call-graph tree, and derives totals
 * and a per-function breakdown from them. CalculateAfterInit, run after the lists are filled, sums
 * pure times into TotalRecordedTime, finds the largest top-level node time, sorts every tree level
 * by descending node time and copies both totals onto each function and node. GetDetailedFunInfo
 * walks the tree for nodes of one function, gathers their callers and children, adds the
 * function's named sections from the log and appends the remainder as a "*pure*" row.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;

namespace RentaZo.Common.Diagnostics
{
	[Serializable]
	public class NativeProfileInfo
	{
		public ulong TotalRecordedTime = 0;
		public ulong MaxTopLevelNodeTime = 0;

		public string Notes = "";
			
		public List<FunctionCallInfo>	FunctionCallLog = new List<FunctionCallInfo>();
		
		public List<CallGraphNode>   CallGraphStarts = new List<CallGraphNode>();

		/// <summary>
		/// The reversed arguments sort nodes from the largest NodeTimeUnits down.
		/// </summary>
		private	int callGraphNodeCompare(CallGraphNode a, CallGraphNode b)
		{
			return b.NodeTimeUnits.CompareTo(a.NodeTimeUnits);
		}

		/// <summary>
		/// Sorts each level in place, depth first, and stamps every node with the profile-wide
		/// totals, so those totals have to be set before this call, as CalculateAfterInit does.
		/// </summary>
		private void recursiveSortCallGraph(List<CallGraphNode> list)
		{
			list.Sort(callGraphNodeCompare);
			foreach (CallGraphNode cgn in list)
			{
				recursiveSortCallGraph(cgn.Children);
				cgn.TotalRecordedTime = this.TotalRecordedTime;
				cgn.MaxTopNodeTime = this.MaxTopLevelNodeTime;
			}
		}

		public void CalculateAfterInit()
		{
			ulong tr = 0;
			foreach (FunctionCallInfo fci in FunctionCallLog)
			{
				tr += fci.GetPureTime();
			}
			foreach (FunctionCallInfo fci in FunctionCallLog)
			{
				fci.TotalRecordedTime = tr;
			}
			this.TotalRecordedTime = tr;

			// Only top-level nodes are scanned for this maximum.
			ulong mnt = 0;
			foreach (CallGraphNode cgn in CallGraphStarts)
			{
				if (cgn.NodeTimeUnits > mnt)
					mnt = cgn.NodeTimeUnits;
			}
			this.MaxTopLevelNodeTime = mnt;
			this.recursiveSortCallGraph(CallGraphStarts);
		}

		/// <summary>
		/// Visits cgn and its whole subtree, with parentCGN as the caller of cgn and null at a
		/// root. Matches from different places in the tree merge into one caller row per distinct
		/// caller and one row per distinct child, summing hit counts and child time.
		/// </summary>
		private void walkForDetails(CallGraphNode parentCGN, CallGraphNode cgn, string funName, string file, int line, DetailedFunInfo dfi)
		{
			if (cgn.FunName == funName)
			{
				// && binds tighter than ||, so for names containing "..ctor" the file and line are
				// not compared.
				if (funName.Contains("..ctor") || cgn.File == file && cgn.Line == line)
				{
					DetailedFunInfo.CallerInfo caller = null;
					string callerName = (parentCGN == null) ? "<root>" : parentCGN.FunName;
					string callerFile = (parentCGN == null) ? "" : parentCGN.File;
					int callerLine = (parentCGN == null) ? 0 : parentCGN.Line;

					foreach (DetailedFunInfo.CallerInfo ci in dfi.CallerInfos)
					{
						if (ci.CallerName == callerName && ci.CallerFile == callerFile && ci.CallerLine == callerLine)
						{
							caller = ci;
							break;
						}
					}
					if (caller == null)
					{
						caller = new DetailedFunInfo.CallerInfo();
						caller.CallerName = callerName;
						caller.CallerFile = callerFile;
						caller.CallerLine = callerLine;
						dfi.CallerInfos.Add(caller);
					}

					caller.HitCount += cgn.HitCount;

					foreach (CallGraphNode cgc in cgn.Children)
					{
						DetailedFunInfo.SectionInfo si = null;
						foreach (DetailedFunInfo.SectionInfo tsi in dfi.SectionInfos)
						{
							if (tsi.SectionOrChildName == cgc.FunName && tsi.SectionOrChildFile == cgc.File && tsi.SectionOrChildLine == cgc.Line)
							{
								si = tsi;
								break;
							}
						}
						if (si == null)
						{
							si = new DetailedFunInfo.SectionInfo();
							si.SectionOrChildName = cgc.FunName;
							si.SectionOrChildFile = cgc.File;
							si.SectionOrChildLine = cgc.Line;
							dfi.SectionInfos.Add(si);
						}

						si.SectionOrChildHitCount += cgc.HitCount;
						// For a child seen under several matching nodes, both time and hit
						// counts accumulate.
						si.SectionOrChildTime += cgc.NodeTimeUnits;
					}
				}
			}


			// Recursion continues below a matching node too, so nested or recursive calls of the
			// same function also count.
			foreach (CallGraphNode cgc in cgn.Children)
			{
				walkForDetails(cgn, cgc, funName, file, line, dfi);
			}
		}

		/// <summary>
		/// Result of GetDetailedFunInfo: callers with summed hit counts, and sections or child
		/// calls with summed hit counts and time.
		/// </summary>
		public class DetailedFunInfo
		{
			public class CallerInfo
			{
				public string CallerName;
				public string CallerFile;
				public int CallerLine;

				public int HitCount;
			}
			
			public class SectionInfo
			{
				public string SectionOrChildName;
				public string SectionOrChildFile;
				public int SectionOrChildLine;

				public ulong SectionOrChildTime;
				public int SectionOrChildHitCount;
			}

			public List<CallerInfo>		CallerInfos		= new List<CallerInfo>();
			public List<SectionInfo>	SectionInfos	= new List<SectionInfo>();

		}

		private static int cmpCallerInfo(DetailedFunInfo.CallerInfo a, DetailedFunInfo.CallerInfo b)
		{
			return b.HitCount.CompareTo(a.HitCount);
		}

		private static int cmpSectionInfo(DetailedFunInfo.SectionInfo a, DetailedFunInfo.SectionInfo b)
		{
			return b.SectionOrChildTime.CompareTo(a.SectionOrChildTime);
		}

		/// <summary>
		/// A FunctionCallLog entry with the same name, file and line is required, since found is
		/// read without a null check.
		/// </summary>
		public DetailedFunInfo GetDetailedFunInfo(string funName, string file, int line)
		{
			DetailedFunInfo dfi = new DetailedFunInfo();

			foreach (CallGraphNode cgn in CallGraphStarts)
			{
				this.walkForDetails(null, cgn, funName, file, line, dfi);
			}
			
			FunctionCallInfo found = null;
			foreach (FunctionCallInfo fci in FunctionCallLog)
			{
				if (fci.FunName == funName && fci.File == file && fci.Line == line)
				{
					found = fci;
					break;
				}
			}
			foreach (FunctionTimes ft in found.CallDurations)
			{
				foreach (string secName in ft.SectionTimes.Keys)
				{
					string fn = "<" + secName + ">";
					DetailedFunInfo.SectionInfo si = null;
					foreach (DetailedFunInfo.SectionInfo tsi in dfi.SectionInfos)
					{
						if (tsi.SectionOrChildName == fn && tsi.SectionOrChildFile == "" && tsi.SectionOrChildLine == 0)
						{
							si = tsi;
							break;
						}
					}
					if (si == null)
					{
						si = new DetailedFunInfo.SectionInfo();
						si.SectionOrChildName = fn;
						si.SectionOrChildFile = "";
						si.SectionOrChildLine = 0;
						dfi.SectionInfos.Add(si);
					}

					FunctionSectionInfo curfsi = ft.SectionTimes[secName];
					si.SectionOrChildHitCount += curfsi.HitCount;
					si.SectionOrChildTime += curfsi.SectionTime;
				}
			}

			// The "*pure*" row is the function's total time minus all child and section time
			// collected above. Example: total 100, children 60 and sections 15 give pure 25.
			ulong tsumtime = 0;
			foreach (DetailedFunInfo.SectionInfo si in dfi.SectionInfos)
			{
				tsumtime += si.SectionOrChildTime;
			}
			DetailedFunInfo.SectionInfo sin = new DetailedFunInfo.SectionInfo();
			sin.SectionOrChildName = "*pure*";
			sin.SectionOrChildFile = "";
			sin.SectionOrChildLine = 0;
			sin.SectionOrChildHitCount = found.HitCount;
			sin.SectionOrChildTime = found.GetTotalTime() - tsumtime;
			dfi.SectionInfos.Add(sin);


			// Callers are ordered by descending hit count, and all section rows, "*pure*"
			// included, by descending time.
			dfi.CallerInfos.Sort(cmpCallerInfo);
			dfi.SectionInfos.Sort(cmpSectionInfo);

			return dfi;
		}
	}
}
