/*
 * Holds the options for attaching a termbase to a project. A caller either targets every target
 * language, using one filter GUID and one QA-exclusion flag, or passes a list of ProjectTB entries
 * for individual languages. Each constructor fills the fields for one of these two modes.
 */
using System;
using System.Collections.Generic;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
    public class AddTBToProjectParams
    {
        public TBGlobalInfo TBGlobalInfo;

        // Used only if AddToAllTargetLanguages is false
        public List<ProjectTB> ProjectTBs;

        public bool AddToAllTargetLanguages;

        public Guid FilterGuid;
        public bool ExcludeTBFromQA;

        public AddTBToProjectParams(TBGlobalInfo tbGlobalInfo, bool addToAllTargetLanguages, Guid filterGuid, bool excludeFromQA)
        {
            TBGlobalInfo = tbGlobalInfo;
            AddToAllTargetLanguages = addToAllTargetLanguages;
            FilterGuid = filterGuid;
            ExcludeTBFromQA = excludeFromQA;
        }

        /// <summary>
        /// Leaves FilterGuid as Guid.Empty, so callers of this overload need not supply a filter.
        /// </summary>
        public AddTBToProjectParams( TBGlobalInfo tbGlobalInfo, bool addToAllTargetLanguages, bool excludeFromQA = false )
            : this( tbGlobalInfo, addToAllTargetLanguages, Guid.Empty, excludeFromQA )
        {
        }

        public AddTBToProjectParams( TBGlobalInfo tbGlobalInfo, List<ProjectTB> projectTBs, Guid filterGuid )
        {
            TBGlobalInfo = tbGlobalInfo;
            ProjectTBs = projectTBs;
            // A null list switches to all target languages; ExcludeTBFromQA is not set here, so it
            // keeps its default of false.
            AddToAllTargetLanguages = projectTBs == null;
            FilterGuid = filterGuid;
        }
    }
}
