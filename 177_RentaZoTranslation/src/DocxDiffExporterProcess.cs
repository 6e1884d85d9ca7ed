/*
 * Plain state holder with only public fields and no methods, carrying the export's data provider,
 * target language code, job info, integer ID fields and the lookup tables for rsids, comments and
 * translation rows.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
    class DocxDiffExporterProcess
    {
        public IDocxDiffExporterDataProvider docToExport;
        public Dictionary<int, string> Rsids = new Dictionary<int, string>();
        /// <summary>
        /// Comments indexed by comment IDs.
        /// </summary>
        public Dictionary<int, Comment> _comments = new Dictionary<int, Comment>();
        /// <summary>
        /// Comment IDs indexed by comments.
        /// </summary>
        public Dictionary<Comment, int> _comment2Id = new Dictionary<Comment, int>();
        /// <summary>
        /// Rsids indexed by comment IDs.
        /// </summary>
        public Dictionary<int, string> _commentRsids = new Dictionary<int, string>();
        public DocxDiffExporter.TrackBases currentTrackBase;
        public string TargetLangCode;
        /// <summary>
        /// These int fields get no initializer, so each starts at zero.
        /// </summary>
        public int _defaultRsid;
        public int _changeId;
        public int _commentId;
        public int _lastRsid;

        /// <summary>
        /// Adding a Guid that is already present with Add throws, while the indexer replaces the
        /// existing row.
        /// </summary>
        public Dictionary<Guid, TranslationRowImpl> IDtoRowDictionary = new Dictionary<Guid, TranslationRowImpl>();
        public RentaZo.Common.Job.JobInfo jobInfo;
    }
}
