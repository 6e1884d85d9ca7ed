/*
 * Serializable holder for a server's resource info collection plus two Guid sets: one of published
 * resources and one of resources used in a project. GlobalInfos stays null until it is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Common.ResFx
{
	[Serializable]
	public class HeavyResourceServerInfos
	{
		protected GlobalInfoCollection globalInfos;
		protected List<Guid> published;
		protected HashSet<Guid> usedInProject;

		public HeavyResourceServerInfos()
		{
			this.published = new List<Guid>();
			this.usedInProject = new HashSet<Guid>();
		}

		public GlobalInfoCollection GlobalInfos
		{
			get { return this.globalInfos; }
			set { this.globalInfos = value; }
		}

		public List<Guid> Published
		{
			get { return this.published; }
			set { this.published = value; }
		}

		/// <summary>
		/// Returns false rather than throwing when Published has been set to null.
		/// </summary>
		public bool IsPublished(Guid guid)
		{
			return this.published != null && this.published.Contains(guid);
		}

		public HashSet<Guid> UsedInProject
		{
			get { return this.usedInProject; }
			set { this.usedInProject = value; }
		}
	}
}
