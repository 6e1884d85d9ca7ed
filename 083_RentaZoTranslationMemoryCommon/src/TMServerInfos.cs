/*
 * Holds the TM global infos a server offers, together with the inherited published and
 * used-in-project GUID sets, and serializes them compactly. Each of the three collections gets a
 * flag only when non-empty and is written only then. Used-in-project GUIDs go inside a skip
 * region. Loading rebuilds the info collection, which is empty when flag 1 is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.TranslationMemory.Common
{
	public class TMServerInfos : HeavyResourceServerInfos, ICompactSerializable
	{
		public TMServerInfos()
		{
			globalInfos = new TMGlobalInfoCollection();
		}

    public TMServerInfos(List<TMGlobalInfo> tms)
		{
      // Rejects a second TM with the same GUID and resource type before building the collection;
      // the same GUID with a different type is allowed.
      var alreadyAdded = new HashSet<Tuple<Guid, ResourceType>>();
      foreach (var tm in tms)
      {
        var key = new Tuple<Guid, ResourceType>(tm.Guid, tm.Type);
        if (alreadyAdded.Contains(key))
            throw new UserException(ExceptionMessageSources.Server, "Message.AlreadyPublished.AllResources.WithNameAndGuid", tm.Name, tm.Guid.ToString()); 
        alreadyAdded.Add(key);
      }

		  globalInfos = new TMGlobalInfoCollection(tms);
		}

		public TMGlobalInfoCollection GlobalInfos
		{
			get { return (TMGlobalInfoCollection) globalInfos; }
			set { globalInfos = value; }
		}

		#region ICompactSerializable Members

		public void CompactSave(ByteBuffer buf)
		{
			var csh = new CompactSerializationHelper(buf, true, false);
			// An empty collection writes neither flag nor data; on load, published and
			// used-in-project are then not assigned here, while global infos get an empty
			// collection.
			if(GlobalInfos.Count > 0)
				csh.SetFlag(1);
						
			if(published.Count > 0)
				csh.SetFlag(2);
						
			if(usedInProject.Count > 0)
				csh.SetFlag(3);
									
			csh.SaveFlags();
			
			if(GlobalInfos.Count > 0)
			{
				var list = new List<TMGlobalInfo>(GlobalInfos.Cast<TMGlobalInfo>());
				buf.CompactSaveArray(list);
			}
			
			if(published.Count > 0)			
				buf.CompactSaveArray(published);			
			
			csh.StartSkipBytesRegion();

			if(usedInProject.Count > 0)			
				buf.CompactSaveArray(usedInProject.ToArray());

			csh.EndSkipBytesRegion();
		}

		public TMServerInfos(ByteBuffer buf)
		{
			var csh = new CompactSerializationHelper(buf);

			if(csh.IsFlagSet(1))
			{
				TMGlobalInfo[] globalInfos = buf.CreateAndCompactLoadArray(false, b => new TMGlobalInfo(b));
				this.globalInfos = new TMGlobalInfoCollection(globalInfos);
			}
			else
			{
				globalInfos = new TMGlobalInfoCollection();
			}

			if(csh.IsFlagSet(2))			
				published = new List<Guid>(buf.CreateAndCompactLoadArrayGuid());

			if(csh.GetSkipBytes())
			{
				if(csh.IsFlagSet(3))
					usedInProject = new HashSet<Guid>(buf.CreateAndCompactLoadArrayGuid());

				csh.SkipToEndOfSkipRegion();
			}
		}
		#endregion
	}
}
