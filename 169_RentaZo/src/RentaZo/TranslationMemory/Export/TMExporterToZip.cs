/*
 * Exports a TM's entries into a zip through the template methods of ResourceExporterToZip.
 * initResource looks up the TM in the engine, opens a query window with the chosen size, sort and
 * filter, and wraps it in a TMIterator. It also marks the TM as under heavy use and records the
 * total entry count. disposeResource disposes the iterator and clears that mark. Entries are
 * pulled one at a time: hasMoreEntries is checked, then getNextEntry returns the current entry
 * before advancing.
 */
using System;
using System.IO;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Job;

namespace RentaZo.TranslationMemory.Export
{
    /// <summary>
    /// Exports a TM to file in zip format in chunks.
    /// </summary>
    public class TMExporterToZip : ResourceExporterToZip<TMEntry>, IResourceExclusivelyLockedHandler
    {
        private readonly TMGlobalInfo info;
        private TMIterator iterator;
        
        /// <summary>
        /// Window size used by the first constructor, and in initResource whenever the stored size
        /// is below 1.
        /// </summary>
        private const int defaultWindowSize = 10;
        private int preferredWindowSize;
        private QueryWindowSortDimension sortDimension;
        private QueryWindowSortOrder sortOrder;
        private QueryFilter queryFilter;
        /// <summary>
        /// True only when the second constructor receives a positive window size.
        /// </summary>
        private bool tmqSpecified;

        /// <summary>
        /// Raised from onExportFinished with the exported TM's info as the argument.
        /// </summary>
        public EventHandler<TMGlobalInfo> ExportFinished;

        public TMExporterToZip(TMGlobalInfo info, string folderToExportTo, string fileName, IJobInfoProvider masterJobInfo) : base(folderToExportTo, fileName, true, masterJobInfo)
        {
            // A null info and a null or empty folder both raise the same parameterless
            // ArgumentNullException.
            if (info == null || string.IsNullOrEmpty(folderToExportTo)) {
                throw new ArgumentNullException();
            }
            this.info = info;
            this.preferredWindowSize = defaultWindowSize;
            this.tmqSpecified = false;
            JobInfo.Description = string.Format(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.TMExporterToZip"), info.Name);
        }

        public TMExporterToZip(TMGlobalInfo info, string folderToExportTo, string fileName, IJobInfoProvider masterJobInfo, int preferredWindowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder, QueryFilter queryFilter) : base(folderToExportTo, fileName, true, masterJobInfo)
        {
            if (info == null || string.IsNullOrEmpty(folderToExportTo))
            {
                throw new ArgumentNullException();
            }

            this.info = info;
            this.preferredWindowSize = preferredWindowSize;
            this.sortDimension = sortDimension;
            this.sortOrder = sortOrder;
            this.queryFilter = queryFilter;

            this.tmqSpecified = preferredWindowSize > 0;
            JobInfo.Description = string.Format(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.TMExporterToZip"), info.Name);
            JobInfo.JobTypeId = JobTypeIds.ExportTM;
        }

        protected override void initResource()
        {
            // A preferred size below 1 falls back to the default, so 0 or -5 gives a window of 10
            // entries. The cast to uint happens only after that check, so a negative value is
            // never cast.
            TMInfo tmInfo = TMOperationsHelper.GetInfoFromEngine(info.Guid, info.Directory, true);
            (IQuerySession session, IQueryWindow window) = TMOperationsHelper.CreateQueryWindow(tmInfo,
                (uint)(this.preferredWindowSize < 1 ? defaultWindowSize : this.preferredWindowSize),
                this.sortDimension, this.sortOrder, this.queryFilter);
            iterator = new TMIterator(session, window, true);
            HeavyResourceUsageStatus.Instance.ReportResourceUse(info.Guid, true);
            allEntryCount = window.AllCount;
        }

        protected override bool hasMoreEntries()
        {
            return !iterator.IsEof();
        }

        protected override TMEntry getNextEntry()
        {
            TMEntry ret = iterator.GetCurrent();
            iterator.MoveNext();
            return ret;
        }

        protected override void disposeResource()
        {
            // Copes with disposal before initResource ran or a repeated call, and clears the
            // heavy-use mark in every case.
            if (iterator != null)
                iterator.Dispose();
            iterator = null;
            HeavyResourceUsageStatus.Instance.ReportResourceUse(info.Guid, false);
        }

        protected override void onExportFinished()
        {
            ExportFinished?.Invoke(this, info);
        }

        public Guid ResourceGuid => info.Guid;

        /// <summary>
        /// The interface event forwards add and remove to the base ResourceReleased event, so
        /// handlers attached through the interface subscribe to the base event.
        /// </summary>
        event EventHandler IResourceExclusivelyLockedHandler.ResourceReleased
        {
            add => base.ResourceReleased += value;
            remove => base.ResourceReleased -= value;
        }
    }
}
