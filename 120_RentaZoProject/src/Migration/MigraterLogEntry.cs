/*
 * Builds a localized, multi-line report for one translation memory, termbase or reference-document
 * resource. Each constructor maps the source info's resource type to a local, offline or remote
 * kind and picks a directory or path for local resources or a URL otherwise. It then presets
 * MigResult: none for local, UntOffline or UntRemote otherwise, overridden by UntCurrent or
 * UntHigher when the stored version equals or exceeds the current one. MigResult and
 * MigrationException are public fields that code outside the constructors can set. ToString throws
 * while MigResult is still none, so a result must be assigned before printing.
 */
using System.Text;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Termbase.Common;

using System;

using ResFx = RentaZo.Common.ResFx;

namespace RentaZo.Project.Migration
{
	public class MigraterLogEntry
	{
		#region Constructors

		/// <summary>
		/// Example: a remote TM with Version 5 first gets UntRemote, then UntCurrent, because the
		/// version checks run last and win. A local TM with Version 4 stays none until a result is
		/// assigned.
		/// </summary>
		public MigraterLogEntry(TMGlobalInfo info)
		{
			switch (info.Type)
			{
				case ResFx.ResourceType.Local:
					this.restype = ResourceType.Local;
					break;
				case ResFx.ResourceType.RemoteAsLocal:
					this.restype = ResourceType.Offline;
					break;
				case ResFx.ResourceType.Remote:
					this.restype = ResourceType.Remote;
					break;
				default:
					// Any resource type without a mapping aborts construction, so no entry exists
					// for it.
					throw new Exception("Unknown resourcetype!");
			}
			if (this.restype == ResourceType.Local)
			{
				this.location = info.Directory;
			}
			else
			{
				this.location = info.Url;
			}

			this.name     = info.Name;
			this.resource = Resource.TM;
			this.guid     = info.Guid;
			this.MigResult = MigraterLogEntry.MigrationResult.none;
			
			// Order matters: the resource-type results are set before the version checks so that a
			// current or newer version overrides them.
			if (this.restype == ResourceType.Offline)
				this.MigResult = MigrationResult.UntOffline;
			if (this.restype == ResourceType.Remote)
				this.MigResult = MigrationResult.UntRemote;
			// For translation memories, version 5 counts as current and anything above it as
			// newer.
			if (info.Version == 5)
				this.MigResult = MigrationResult.UntCurrent;
			if (info.Version > 5)
				this.MigResult = MigrationResult.UntHigher;
		}
		/// <summary>
		/// Accepts only Local and Remote corpus types; any other type throws, and the location is
		/// the full path for local corpora or the server URL otherwise.
		/// </summary>
		public MigraterLogEntry(CorpusInfo info)
		{
			switch (info.GetResourceType())
			{
				case Common.ResFx.ResourceType.Local:
					this.restype = ResourceType.Local;
					break;
				case Common.ResFx.ResourceType.Remote:
					this.restype = ResourceType.Remote;
					break;
				default:
					throw new Exception("Unknown resourcetype!");
			}
			if (this.restype == ResourceType.Local)
			{
				this.location = info.FullPath;
			}
			else
			{
				this.location = info.ServerURL;
			}
			this.name     = info.Name;
			this.resource = Resource.RD;
			this.guid     = info.Guid;
			this.MigResult = MigraterLogEntry.MigrationResult.none;

			if (this.restype == ResourceType.Offline)
				this.MigResult = MigrationResult.UntOffline;
			if (this.restype == ResourceType.Remote)
				this.MigResult = MigrationResult.UntRemote;
			// For reference documents, data version 3 counts as current and anything above it as
			// newer.
			if (info.DataVersion == 3)
				this.MigResult = MigrationResult.UntCurrent;
			if (info.DataVersion > 3)
				this.MigResult = MigrationResult.UntHigher;
		}

		/// <summary>
		/// Unlike the other constructors, the termbase version is compared against
		/// TBGlobalInfo.CurrentVersion instead of a literal.
		/// </summary>
		public MigraterLogEntry(TBGlobalInfo info)
		{
			switch (info.Type)
			{
				case ResFx.ResourceType.Local:
					this.restype = ResourceType.Local;
					break;
				case ResFx.ResourceType.RemoteAsLocal:
					this.restype = ResourceType.Offline;
					break;
				case ResFx.ResourceType.Remote:
					this.restype = ResourceType.Remote;
					break;
				default:
					throw new Exception("Unknown resourcetype!");
			}
			if (this.restype == ResourceType.Local)
			{
				this.location = info.Directory;
			}
			else
			{
				this.location = info.Url;
			}
			this.name     = info.Name;
			this.resource = Resource.TB;
			this.guid     = info.Guid;

			this.MigResult = MigraterLogEntry.MigrationResult.none;

			if (this.restype == ResourceType.Offline)
				this.MigResult = MigrationResult.UntOffline;
			if (this.restype == ResourceType.Remote)
				this.MigResult = MigrationResult.UntRemote;
			if (info.Version == TBGlobalInfo.CurrentVersion)
				this.MigResult = MigrationResult.UntCurrent;
			if (info.Version > TBGlobalInfo.CurrentVersion)
				this.MigResult = MigrationResult.UntHigher;
		}

		#endregion

		#region ToString

		public override string ToString()
		{
			// none means no result has been assigned yet, so the report refuses to print rather
			// than show an empty result line.
			if (this.MigResult == MigrationResult.none)
			{
				throw new Exception("Something is wrong with the migration result of a resource.");
			}
			
			StringBuilder sb = new StringBuilder();
			// Each line is a localized label, a space and the value, ending with \r\n. The
			// resource kind line comes first, then name, type, location and result.
			sb.Append(RentaZoResourceManager.Instance.GetString("Migrater.Resource") + " ");

			switch (this.resource)
			{
				case Resource.TM:
					sb.Append(RentaZoResourceManager.Instance.GetString("Migrater.TranslationMemory") + "\r\n");
					break;
				case Resource.TB:
					sb.Append(RentaZoResourceManager.Instance.GetString("Migrater.TermBase") + "\r\n");
					break;
				case Resource.RD:
					sb.Append(RentaZoResourceManager.Instance.GetString("Project.Category.ReferenceDocuments") + "\r\n");
					break;
			}
			sb.Append(RentaZoResourceManager.Instance.GetString("Migrater.Name") + " ");
			sb.Append(this.name + "\r\n");
			sb.Append(RentaZoResourceManager.Instance.GetString("Migrater.ResourceType") + " ");
			switch (this.restype)
			{
				case ResourceType.Local:
					sb.Append(RentaZoResourceManager.Instance.GetString("Migrater.Local") + "\r\n");
					break;
				case ResourceType.Offline:
					sb.Append(RentaZoResourceManager.Instance.GetString("Migrater.Offline") + "\r\n");
					break;
				case ResourceType.Remote:
					sb.Append(RentaZoResourceManager.Instance.GetString("Migrater.Remote") + "\r\n");
					break;
			}
			// Offline and remote resources both get the remote URL label, matching the
			// constructors, which store a URL for both.
			if (this.restype == ResourceType.Local)
			{
				sb.Append(RentaZoResourceManager.Instance.GetString("Migrater.LocalPath") + " ");
			}
			else
			{
				sb.Append(RentaZoResourceManager.Instance.GetString("Migrater.RemoteURL") + " ");
			}
			sb.Append(this.location + "\r\n");

			sb.Append(RentaZoResourceManager.Instance.GetString("Migrater.Result") + " ");
			// The localized result already ends with \r\n, so any exception detail starts on its
			// own line.
			sb.Append(GetLocalizedResult(this.MigResult));
			
			if ( this.MigrationException != null )
			{
				string title;
				string detail;
				Exception detailException;

				// Only the detail text from the helper is appended; the title and detail exception
				// are discarded, and nothing is added when the detail is null or empty.
				ExceptionHandlerHelper.GetMessageAndDetailedMessage_DetailOnlyIfSevereError(
					this.MigrationException, null, out title, out detail, out detailException );
				if (!string.IsNullOrEmpty(detail))
				{
					sb.Append(detail);
				}
			}
			return sb.ToString();
		}
		#endregion

		#region Members

		#region Enums

		/// <summary>
		/// none marks an entry whose result has not been set; it is the only value that makes
		/// ToString throw.
		/// </summary>
		public enum MigrationResult
		{
			Success, Failed, NotAvailable, UntRemote, UntOffline, UntCurrent, UntHigher, none, Partial
		}
		private enum Resource
		{
			TM, TB, RD
		}
		private enum ResourceType
		{
			Local, Remote, Offline
		}
		#endregion

		private Resource resource;
		private ResourceType restype;
		public MigrationResult MigResult;
		private string name;
		private string location;
		private Guid guid;
		public Exception MigrationException;
		#endregion

		/// <summary>
		/// Returns a localized result text followed by \r\n. For none, which has no case, it
		/// returns an empty string without a line break.
		/// </summary>
		public static string GetLocalizedResult(MigrationResult res)
		{
			string result = "";
			switch (res)
			{
				case MigrationResult.Failed:
					result = RentaZoResourceManager.Instance.GetString("Migrater.Fail") + "\r\n";
					break;
				case MigrationResult.NotAvailable:
					result = RentaZoResourceManager.Instance.GetString("Migrater.NotAvailable") + "\r\n";
					break;
				case MigrationResult.Success:
					result = RentaZoResourceManager.Instance.GetString("Migrater.Success") + "\r\n";
					break;
				case MigrationResult.UntCurrent:
					result = RentaZoResourceManager.Instance.GetString("Migrater.UntouchedCurrentVersion") + "\r\n";
					break;
				case MigrationResult.UntHigher:
					result = RentaZoResourceManager.Instance.GetString("Migrater.UntouchedHigherVersion") + "\r\n";
					break;
				case MigrationResult.UntOffline:
					result = RentaZoResourceManager.Instance.GetString("Migrater.UntouchedOffline") + "\r\n";
					break;
				case MigrationResult.UntRemote:
					result = RentaZoResourceManager.Instance.GetString("Migrater.UntouchedRemote") + "\r\n";
					break;
				case MigrationResult.Partial:
					result = RentaZoResourceManager.Instance.GetString("Migrater.Partial") + "\r\n";
					break;
			}
			return result;
		}
	}
}
