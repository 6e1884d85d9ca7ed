using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.QA;
using RentaZo.Translation.GUI.QA;

namespace RentaZo.Project.Legacy
{
	/// <summary>
	/// The QA checker as an ISegmentInfoProvider, the form the older ResolveErrorWarningDocument (RentaZo.Project.Legacy)
	/// hands to SegmentInfoProviderService.CheckTMEntry: it runs 222's QASegmentInfoProvider over the unit and writes
	/// its findings as 105's SegmentInfo notices. Written from that document's calls (RecheckTMEntry).
	/// </summary>
	public class QASegmentInfoProvider : ISegmentInfoProvider
	{
		private readonly RentaZo.QA.QASegmentInfoProvider checker = new RentaZo.QA.QASegmentInfoProvider();

		// The older caller gives the project folder and UI language; the QA checks read their settings from the environment.
		public QASegmentInfoProvider(string projectDirectory, string uiLanguage) { }

		public bool TurnedOn => true;
		public bool FastProvider => false;
		public IEnumerable<int> ProviderIDs => new int[] { (int)ErrorWarningProviderID.QAProviderID };
		public bool Enabled => true;

		/// <summary>
		/// ie must be a QAEnvironment (SegmentInfoProviderService makes one). A TM unit's row id holds the entry index in
		/// its first Guid field; every notice gets the unit's row id as segment id and documentId as document.
		/// </summary>
		public void ProcessSegment(ISegmentInfoCheckableUnit unit, string trDocName, Guid documentId, IInfoProviderEnvironment ie,
			SegmentInfoCollection errors, SegmentInfoCollection warnings, bool onlyFastProviders, bool onlyErrors)
		{
			QAEnvironment qaEnv = (QAEnvironment)ie;
			int rowIndex = BitConverter.ToInt32(unit.RowId.ToByteArray(), 0);
			CheckableUnit checkableUnit = new CheckableUnit(unit.Source, unit.Target, null, unit.MaxLength, unit.RowId, null,
				TagDefinition.CreateEmpty(), rowIndex, CheckableUnit.UnitSources.TM, null, null, null);
			List<SegmentCheckInfo> found = new List<SegmentCheckInfo>(), foundWarnings = new List<SegmentCheckInfo>();
			checker.ProcessSegment(checkableUnit, qaEnv, ref found, ref foundWarnings, onlyFastProviders);

			foreach (SegmentCheckInfo info in found)
			{
				errors.Add(ToSegmentInfo(info, unit.RowId, documentId));
			}
			if (!onlyErrors)
			{
				foreach (SegmentCheckInfo info in foundWarnings)
				{
					warnings.Add(ToSegmentInfo(info, unit.RowId, documentId));
				}
			}
		}

		private static SegmentInfo ToSegmentInfo(SegmentCheckInfo info, Guid segmentId, Guid documentId)
		{
			SegmentInfo si = new SegmentInfo();
			si.GeneratorId = (int)info.GeneratorId;
			si.Code = info.Code;
			si.ProblemName = info.ProblemName_NotLocalized;
			si.SegmentId = segmentId;
			si.TranslationDocId = documentId;
			return si;
		}
	}
}
