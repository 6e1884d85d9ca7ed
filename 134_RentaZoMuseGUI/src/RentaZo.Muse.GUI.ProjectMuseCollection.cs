/*
 * Keeps the list of resources attached to a project, serialized to XML through the Muses array.
 * Add rejects a GUID already present, Remove rejects one that is absent, and every read or change
 * of the list takes the same lock, so callers on different threads see consistent snapshots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using RentaZo.Common;
using RentaZo.Muse.Common;
using RentaZo.Muse.Common.ResourceConsole;

namespace RentaZo.Muse.GUI
{
	/// <summary>
	/// The resources attached to a project, kept unique by GUID; all member access is locked.
	/// </summary>
	public class ProjectMuseCollection
	{
		public class MuseProjectInfo
		{
			public Guid MuseGuid;
			public string Name;
			public string Url;

			/// <summary>
			/// Remote means any URL that the shared check does not treat as this computer,
			/// including a null URL.
			/// </summary>
			public bool IsRemote => !Defines.IsMyComputerUrl(Url);

			/// <summary>
			/// Public ctor.
			/// </summary>
			public MuseProjectInfo(Guid museGuid, string name, string url)
			{
				MuseGuid = museGuid;
				Name = name;
				Url = url;
			}

			/// <summary>
			/// Parameterless ctor for the Serializer.
			/// </summary>
			public MuseProjectInfo() { }
		}

		/// <summary>
		/// Lets XML whose items use the MuseInProject element name still load, as this subclass
		/// adds no members.
		/// </summary>
		public class _MuseInProject : MuseProjectInfo { }

		private readonly object syncRoot = new object();
		private readonly List<MuseProjectInfo> _muses = new List<MuseProjectInfo>();

		[XmlArray(ElementName = "Muses")]
		[XmlArrayItem(ElementName = "MuseProjectInfo", Type = typeof(MuseProjectInfo), IsNullable = false)]
		[XmlArrayItem(ElementName = "MuseInProject", Type = typeof(_MuseInProject), IsNullable = false)]
		public MuseProjectInfo[] Muses
		{
			// Returns a copy, so callers can enumerate it while other threads change the list.
			get { lock (syncRoot) return _muses.ToArray(); }
			set
			{
				lock (syncRoot)
				{
					// Replaces all entries without duplicate checks.
					_muses.Clear();
					_muses.AddRange(value);
				}
			}
		}

		public Guid[] MuseGuids
		{
			get
			{
				lock (syncRoot)
				{
					return (from x in _muses select x.MuseGuid).ToArray();
				}
			}
		}

		public void Add(MuseInfo museInfo)
		{
			lock (syncRoot)
			{
				// Same GUID means same resource, whatever its name or URL, so a second add throws.
				if (_muses.Any(x => x.MuseGuid == museInfo.Guid))
				{
					throw new InvalidOperationException("Muse is already part of the project.");
				}
				// Only a snapshot of name and URL is stored; later changes to the MuseInfo are not
				// reflected.
				_muses.Add(new MuseProjectInfo(museInfo.Guid, museInfo.Name, museInfo.ServerUrl));
			}
		}

		public void Add(MuseGlobalInfo museInfo)
		{
			lock (syncRoot)
			{
				if (_muses.Any(x => x.MuseGuid == museInfo.Guid))
				{
					throw new InvalidOperationException("Muse is already part of the project.");
				}
				_muses.Add(new MuseProjectInfo(museInfo.Guid, museInfo.Name, museInfo.Url));
			}
		}

		public bool PartOfProject(MuseInfo museInfo)
		{
			return PartOfProject(museInfo.Guid);
		}

		public bool PartOfProject(Guid museGuid)
		{
			lock (syncRoot)
			{
				return _muses.Any(x => x.MuseGuid == museGuid);
			}
		}

		public void Remove(MuseInfo museInfo)
		{
			Remove(museInfo.Guid);
		}

		public void Remove(Guid museGuid)
		{
			lock (syncRoot)
			{
				// SingleOrDefault throws if the setter loaded two entries with this GUID, since
				// Add alone never allows that.
				MuseProjectInfo tmProjectInfo = _muses.SingleOrDefault(x => x.MuseGuid == museGuid);
				if (tmProjectInfo == null)
				{
					throw new InvalidOperationException("Muse is not part of the project.");
				}
				_muses.Remove(tmProjectInfo);
			}
		}

		public MuseProjectInfo FindByUrl(string url)
		{
			lock (syncRoot)
			{
				// Exact, case-sensitive match; returns the first entry with that URL, or null when
				// none matches.
				return _muses.FirstOrDefault(m => m.Url == url);
			}
		}
	}
}
