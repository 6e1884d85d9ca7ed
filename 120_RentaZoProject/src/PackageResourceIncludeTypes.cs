/*
 * Holds one include choice for each resource kind (TM, TB, LiveDocs, QTerm) and maps these choices
 * to the boolean flags of the server package content options. The static helpers go the other way
 * and turn a set of flags into a single choice by precedence. Because each flag compares its field
 * with one choice, each resource sets at most one of its flags.
 */
using RentaZo.Networking.Common.PackageHub;

namespace RentaZo.Project
{
	public class PackageResourceIncludeTypes
	{
		public readonly PackageResourceIncludeType TM;
		public readonly PackageResourceIncludeType TB;
		public readonly PackageResourceIncludeType LiveDocs;
		public readonly PackageResourceIncludeType QTerm;

		public PackageResourceIncludeTypes(PackageResourceIncludeType tm, PackageResourceIncludeType tb, PackageResourceIncludeType liveDocs, PackageResourceIncludeType qTerm)
		{
			TM = tm;
			TB = tb;
			LiveDocs = liveDocs;
			QTerm = qTerm;
		}

		/// <summary>
		/// A flag is true only when its field equals the matching choice, so any other value leaves
		/// all of that resource's flags false. LiveDocs has no filtered flag, so
		/// IncludeFilteredForProject sets none of its flags.
		/// </summary>
		public ServerPackageContentOptions ConvertToServerPackageContentOptions()
		{
			return new ServerPackageContentOptions()
			{
				IncludeProjectTM = TM == PackageResourceIncludeType.IncludeFilteredForProject,
				IncludeCopyOfTM = TM == PackageResourceIncludeType.IncludeEntire,
				LinkRemoteTM = TM == PackageResourceIncludeType.LinkRemote,

				IncludeProjectTB = TB == PackageResourceIncludeType.IncludeFilteredForProject,
				IncludeCopyOfTB = TB == PackageResourceIncludeType.IncludeEntire,
				LinkRemoteTB = TB == PackageResourceIncludeType.LinkRemote,

				IncludeCopyOfLiveDocs = LiveDocs == PackageResourceIncludeType.IncludeEntire,
				LinkRemoteLiveDocs = LiveDocs == PackageResourceIncludeType.LinkRemote,

				IncludeProjectQTerm = QTerm == PackageResourceIncludeType.IncludeFilteredForProject,
				IncludeCopyOfQTerm = QTerm == PackageResourceIncludeType.IncludeEntire,
				LinkRemoteQTerm = QTerm == PackageResourceIncludeType.LinkRemote
			};
		}

		/// <summary>
		/// Precedence is filtered, then copy, then remote, and with all three false the result
		/// falls back to filtered. Example: includeCopy and linkRemote both true gives
		/// IncludeEntire.
		/// </summary>
		public static PackageResourceIncludeType GetTMIncludeType(bool includeFilteredForProject = false, bool includeCopy = false, bool linkRemote = false)
		{
			if (includeFilteredForProject)
				return PackageResourceIncludeType.IncludeFilteredForProject;
			else if (includeCopy)
				return PackageResourceIncludeType.IncludeEntire;
			else if (linkRemote)
				return PackageResourceIncludeType.LinkRemote;
			else
				return PackageResourceIncludeType.IncludeFilteredForProject;
		}

		/// <summary>
		/// Same precedence and same filtered fallback as the TM helper.
		/// </summary>
		public static PackageResourceIncludeType GetTBIncludeType(bool includeFilteredForProject = false, bool includeCopy = false, bool linkRemote = false)
		{
			if (includeFilteredForProject)
				return PackageResourceIncludeType.IncludeFilteredForProject;
			else if (includeCopy)
				return PackageResourceIncludeType.IncludeEntire;
			else if (linkRemote)
				return PackageResourceIncludeType.LinkRemote;
			else
				return PackageResourceIncludeType.IncludeFilteredForProject;
		}

		/// <summary>
		/// Copy wins over remote, and with neither set the result is IncludeEntire.
		/// </summary>
		public static PackageResourceIncludeType GetLiveDocsIncludeType(bool includeCopy = false, bool linkRemote = false)
		{
			if (includeCopy)
				return PackageResourceIncludeType.IncludeEntire;
			else if (linkRemote)
				return PackageResourceIncludeType.LinkRemote;
			else
				return PackageResourceIncludeType.IncludeEntire;
		}

		/// <summary>
		/// Same precedence as the TM helper, but when all three flags are false the result is
		/// LinkRemote.
		/// </summary>
		public static PackageResourceIncludeType GetQTermIncludeType(bool includeFilteredForProject = false, bool includeCopy = false, bool linkRemote = false)
		{
			PackageResourceIncludeType type = PackageResourceIncludeType.LinkRemote;
			
			if (includeFilteredForProject)
				return PackageResourceIncludeType.IncludeFilteredForProject;
			else if (includeCopy)
				return PackageResourceIncludeType.IncludeEntire;
			else if (linkRemote)
				return PackageResourceIncludeType.LinkRemote;
			else
				return type;
		}
	}
}
