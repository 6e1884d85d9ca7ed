using System;
using RentaZo.Muse.Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Muse.Lifecycle;

namespace RentaZo.Muse.GUI
{
	/// <summary>
	/// Access to the list of muses that are part of a project.
	/// </summary>
	public class MuseProjectCollection
	{
		/// <summary>
		/// Initializes a new instance of the MuseProjectCollection class.
		/// </summary>
		public MuseProjectCollection()
		{
		}

		/// <summary>
		/// Holds the name and URL copied when the muse was added. Later changes to the muse are not
		/// reflected here.
		/// </summary>
		public class MuseInProject
		{
			public Guid MuseGuid;
			public string Name;
			public string Url;

			public MuseInProject(Guid museGuid, string name, string url)
			{
				this.MuseGuid = museGuid;
				this.Name = name;
				this.Url = url;
			}

			public MuseInProject()
			{
			}
		}
		/// <summary>Muses in project.</summary>
		private readonly List<MuseInProject> _muses = new List<MuseInProject>();

		public MuseInProject[] Muses
		{
			// Returns a copy, so changes to the array do not reach the list.
			get { lock (this) return _muses.ToArray(); }
			set
			{
				lock (this)
				{
					// Replaces the whole list. Entries are taken as given, with no duplicate check.
					_muses.Clear();
					_muses.AddRange(value);
				}
			}
		}

		public Guid[] MuseGuids
		{
			get
			{
				lock (this)
				{
					// A snapshot in insertion order, taken under the same lock as Add and Remove.
					return _muses.Select(x => x.MuseGuid).ToArray();
				}
			}
		}

		/// <summary>
		/// Adds a muse to the project.
		/// </summary>
		/// <param name="museInfo">Information about the muse.</param>		
		public void Add(MuseInfo museInfo)
		{
			lock (this)
			{
				// Each guid may appear only once. Remove relies on this, because SingleOrDefault
				// throws on duplicates.
				if (_muses.Any(x => (x.MuseGuid == museInfo.Guid)))
					throw new InvalidOperationException("Muse is already part of the project.");

				_muses.Add(new MuseInProject(museInfo.Guid, museInfo.Name, museInfo.ServerUrl));
			}
		}

		/// <summary>
		/// Checks if an muse is part of the project.
		/// </summary>
		/// <param name="museInfo">Information about the muse.</param>
		/// <returns>True if the muse is part of the project, false otherwise.</returns>
		public bool PartOfProject(MuseInfo museInfo)
		{
			return PartOfProject(museInfo.Guid);
		}

		/// <summary>
		/// Checks if an muse is part of the project.
		/// </summary>
		/// <param name="museGuid">Guid of the Muse to check.</param>
		/// <returns>True if the muse is part of the project, false otherwise.</returns>
		public bool PartOfProject(Guid museGuid)
		{
			lock (this)
				return _muses.Any(x => x.MuseGuid == museGuid);
		}

		/// <summary>
		/// Removes a muse from the project.
		/// </summary>
		/// <param name="museInfo">Information about the muse.</param>
		public void Remove(MuseInfo museInfo)
		{
			Remove(museInfo.Guid);
		}

		/// <summary>
		/// Removes a muse from the project.
		/// </summary>
		/// <param name="museGuid">Guid of the muse.</param>
		public void Remove(Guid museGuid)
		{
			lock (this)
			{

				var item = _muses.SingleOrDefault(x => x.MuseGuid == museGuid);

				// Removing a muse that is absent is an error, not a no-op.
				if (item == null)
					throw new InvalidOperationException("Muse is not part of the project.");

				_muses.Remove(item);
			}
		}
	}
}
