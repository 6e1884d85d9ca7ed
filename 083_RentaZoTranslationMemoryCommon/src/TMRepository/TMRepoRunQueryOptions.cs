using System;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.Common.TMRepository
{
    /// <summary>
    /// Foundation class that holds the information for running a TM Repo query 
    /// </summary>
    [Serializable]
    public class TMRepoRunQueryOptions
    {
        /// <summary>
        /// The query to run. Set either by: 
        /// 1/ API user in case of a fresh TM query
        /// 2/ MainBE if RunQueryAgain is true.
        /// </summary>
        public int QueryId = 0;
        /// <summary>
        /// if true, will run the existing query with Id == QueryID. Otherwise, it will create a new 
        /// query with the given criteria. Used together with QueryId.
        /// </summary>
        public bool RunQueryAgain = false;
        /// <summary>
        /// A friendly name for the query to be stored in the db.
        /// </summary>
        public string QueryName;
        /// <summary>
        /// An optional description for the query.
        /// </summary>
        public string Description;
        /// <summary>
        /// The code of source language to look for.
        /// </summary>
        public string SourceLangCode;
        /// <summary>
        /// The code of target language to look for.
        /// </summary>
        public string TargetLangCode;
        /// <summary>
        /// The criteria to build the query.
        /// </summary>
        public TMRepoQueryCriterium[] Criteria;
        /// <summary>
        /// Has no documentation or use here; it is carried along as an optional string.
        /// </summary>
        public string ExportMappingTemplate;
    }
}
