/*
 * Holds the termbase list for a server, together with the inherited published and usedInProject
 * Guid collections, and writes and reads all three in a compact binary form. CompactSave and the
 * ByteBuffer constructor must stay mirror images: flags first, then GlobalInfos and published in
 * that order, then usedInProject inside a skippable region.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Activator;
using System.Xml.Serialization;
using RentaZo.Common.Model;
using System.ServiceModel;
using RentaZo.Common.Job;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using static RentaZo.Security.TermbasePCR;
using RentaZo.Common.ResFx;
using RentaZo.Common.Security;
using RentaZo.TBInterfaces.Taas;
namespace RentaZo.Termbase.Common
{
    public class TBServerInfos:HeavyResourceServerInfos,Bridarix.Utils.Serialization.ICompactSerializable
    {
        public TBServerInfos()
        {
            globalInfos = new TBGlobalInfoCollection();
        }
        /// <exception cref="UserException">Message.AlreadyPublished.AllResources.WithNameAndGuid</exception>
        public TBServerInfos(List<TBGlobalInfo> tbs)
        {
            // Rejects duplicate termbases keyed by Guid plus resource type: a second entry with
            // the same Guid and type throws UserException naming that entry, while the same Guid
            // with a different type is accepted.
            HashSet<Tuple<Guid, ResourceType>> keys = new HashSet<Tuple<Guid, ResourceType>>();
            foreach (TBGlobalInfo tb in tbs)
            {
                Tuple<Guid, ResourceType> key = new Tuple<Guid, ResourceType>(tb.Guid, tb.Type);
                if (keys.Contains(key)) {
                    throw new UserException(ExceptionMessageSources.Default, "Message.AlreadyPublished.AllResources.WithNameAndGuid", new string[] { tb.Name, tb.Guid.ToString()});
                }

                keys.Add(key);
            }
            this.globalInfos = new TBGlobalInfoCollection(tbs);
        }

        public TBGlobalInfoCollection GlobalInfos
        {
            get
            {
                return (TBGlobalInfoCollection)globalInfos;
            }
            set
            {
                globalInfos = value;
            }
        }

        public void CompactSave(Bridarix.Utils.Serialization.ByteBuffer buf)
        {
            Bridarix.Utils.Serialization.CompactSerializationHelper csh = 
                new Bridarix.Utils.Serialization.CompactSerializationHelper(buf, isCollection: true);

            // Flags 1, 2 and 3 record which collections are non-empty; an empty collection writes
            // nothing, and the load constructor uses the same flags to decide what to read.
            if (GlobalInfos.Count > 0)
                csh.SetFlag(1);
            if (published.Count > 0)
                csh.SetFlag(2);
            if (usedInProject.Count > 0)
                csh.SetFlag(3);

            csh.SaveFlags();

            if (GlobalInfos.Count > 0)
            {
                List<TBGlobalInfo> jobRsls = new List<TBGlobalInfo>(GlobalInfos.Cast<TBGlobalInfo>());
                // The false argument must match the one passed to CreateAndCompactLoadArray when
                // loading.
                buf.CompactSaveArray(jobRsls, false);
            }
            if (published.Count > 0)
                buf.CompactSaveArray(published);

            // now work-in-progress flags
            csh.StartSkipBytesRegion();
            // usedInProject is written inside the skip region, so the loader can move past it with
            // SkipToEndOfSkipRegion.
            if (usedInProject.Count > 0)
            {
                buf.CompactSaveArray(usedInProject.ToArray());
            }
            // end of work-in-progress flags

            csh.EndSkipBytesRegion();
        }

        public TBServerInfos(Bridarix.Utils.Serialization.ByteBuffer buf)
        {
            Bridarix.Utils.Serialization.CompactSerializationHelper csh =
                new Bridarix.Utils.Serialization.CompactSerializationHelper(buf);

            if (csh.IsFlagSet(1))
            {
                TBGlobalInfo[] tbResources = buf.CreateAndCompactLoadArray(false, b => new TBGlobalInfo(b));
                // Without flag 1, GlobalInfos becomes an empty collection rather than null.
                GlobalInfos = new TBGlobalInfoCollection(tbResources);
            }
            else
                GlobalInfos = new TBGlobalInfoCollection();

            // Without flag 2, published keeps the value it had before this constructor body ran.
            if (csh.IsFlagSet(2))
                published = new List<Guid>(buf.CreateAndCompactLoadArrayGuid());

            // When GetSkipBytes returns true the region is read, then SkipToEndOfSkipRegion moves
            // past any bytes left in it.
            if (csh.GetSkipBytes())
            {
                if (csh.IsFlagSet(3))
                    usedInProject = new HashSet<Guid>(buf.CreateAndCompactLoadArrayGuid());

                csh.SkipToEndOfSkipRegion();
            }
        }
    }
}
