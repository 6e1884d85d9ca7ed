using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// A project termbase manager, created and maintained by ResourceManager instances.
    /// </summary>
    public interface IProjectTermbaseManager
    {
        /// <summary>
        /// Carry out a segment-based termbase lookup
        /// </summary>
        /// <param name="segment"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        TBHit[] Lookup(Segment segment, TBLookupSettings settings);
        
        /// <summary>
        /// Carry out a manual termbase lookup for the string with the specified language and termbase options.
        /// Only considers termbases manually from the list.
        /// 
        /// The settings include a filterWithSegmentToo flag which tells whether the filter should be ORed with the segment (instead of
        /// being ANDed with it) when the TB filter is given and a segment filter is there too. This flag can also be combined with a filter
        /// query in which case all three are ORed. Filterwithsegmenttoo is not necessary if a segment filter is not present. This is used to implement the following algorithm:
        /// 
        /// <code>
        /// WHERE ({segment filter (if any)} AND {manual filter (if any)}) OR ({manual filter (if any)} AND {query filter (if any)}) OR ({segment filter (if any)} AND {query filter (if any)})
        /// </code>
        /// 
        /// MANUAL TERMBASE LOOKUP DOES NOT SUPPORT:
        /// <list type="bullet">
        /// <item>
        /// <description>segment positions</description>
        /// </item>
        /// </list>
        /// 
        /// </summary>
        /// <param name="term"></param>
        /// <param name="querySettings"></param>
        /// <param name="tbID"></param>
        /// <param name="st"></param>
        /// <returns></returns>
        TBHit[] ManualLookup(string term, ManualTBLookupSettings querySettings, Guid[] tbID, ref ManualTermbaseLookupStatus st);

        /// <summary>
        /// Add the entry to the project. Crashes if there's no primary termbase!
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="info"></param>
        void AddEntry(TBEntry entry, TBProjectInfo info);

        /// <summary>
        /// List the information regarding the project termbases.
        /// </summary>
        /// <returns></returns>
        TBProjectInfoCollection GetProjectInfos();

        /// <summary>
        /// Returns the primary termbase info for one language, which AddEntry needs to exist.
        /// </summary>
        TBProjectInfo GetPrimaryInfo(string langCode);

        /// <summary>
        /// Returns the global infos of the termbases that share the highest rank.
        /// </summary>
        List<TBGlobalInfo> GetHighestRankedGlobalInfos();

        /// <summary>
        /// Takes a language code, so a termbase is removed from the project for that language only.
        /// </summary>
        void RemoveFromProject(RentaZo.Common.ResFx.GlobalInfo globalInfo, string langcode);

        /// <summary>
        /// Entry information exposed by the manager, with no method arguments needed to read it.
        /// </summary>
        TBEntryInfo EntryInfo { get; }

        /* ---------------------------------------
         * helper methods for TEX text exchange
         * --------------------------------------- */

        void OpenTEXTB(Guid texSessionId, string pathToTBDir);		//path to TB
        /// <summary>
        /// Closes the termbase that was opened for the same TEX session ID.
        /// </summary>
        void CloseTEXTTB(Guid texSessionId);
        /// <summary>
        /// Opens a termbase from a directory for TEX, not from a GUID.
        /// </summary>
        ISimpleTermbase OpenGetTermbaseForTEX(string tbDirectory);

        /// <summary>
        /// Returns a build session for the termbase given by its GUID.
        /// </summary>
        /// <param name="tbGuid"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        IBuildSession GetBuildSession(Guid tbGuid, LifecycleManagedResourceTag tag);
    }
}
