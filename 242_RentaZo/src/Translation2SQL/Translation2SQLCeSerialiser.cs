/*
 * Keeps one shared SQL Server Compact connection to the TranslationDocData.sdf file inside a
 * project folder, and checks, creates, upgrades, opens and closes that file. OpenProjectDB or
 * CreateProjectDB must run first to set sconn and currentLocalProjectPath. The document methods
 * then reject any path that isSameDBPath does not match, and hand the shared connection and the
 * SqlCeClientFactory instance to Translation2SQLSerialiser. IsFutureProject, DoesDBNeedUpdate and
 * UpdateDB compare the version stored on disk with Translation2SQLSerialiser.currentDBVersion.
 * CloseProjectDB clears the shared state so another project can be opened.
 */
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.ActivationHandler;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using RentaZo.Translation;

namespace RentaZo.Translation2SQL
{
	public static class Translation2SQLCeSerialiser
	{
		private static string dbFileName = "TranslationDocData.sdf";
		/// <summary>
		/// Non-null only between OpenProjectDB and CloseProjectDB, or until the cleanup in
		/// DoesDBNeedUpdate; both open methods throw while it is set.
		/// </summary>
		private static SqlCeConnection sconn;
		private static DbProviderFactory sceprovider = SqlCeClientFactory.Instance;

		#region DB path rules
		public static string currentLocalProjectPath;

		/// <summary>
		/// Plain string equality with no normalisation, so "C:\P" and "C:\P\" do not match here,
		/// while isSameDBPath treats them as equal.
		/// </summary>
		public static bool IsThisTheOpenConnection(string dbPath)
		{
			if (dbPath == currentLocalProjectPath)
				return true;
			return false;
		}

		/// <summary>
		/// Both paths get a trailing separator, so "C:\P" and "C:\P\" compare equal. Only dbPath
		/// goes through Path.GetFullPath, so a match needs currentLocalProjectPath stored in full
		/// form. With no project open, p1 is null and the result is false.
		/// </summary>
		private static bool isSameDBPath(string dbPath)
		{
			string p1 = currentLocalProjectPath;
			if (!String.IsNullOrEmpty(p1) && p1[p1.Length - 1] != Path.DirectorySeparatorChar)
				p1 += Path.DirectorySeparatorChar;
			string p2 = Path.GetFullPath(dbPath);
			if (!String.IsNullOrEmpty(p2) && p2[p2.Length - 1] != Path.DirectorySeparatorChar)
				p2 = p2 + Path.DirectorySeparatorChar;
			return p1 == p2;
		}
		#endregion

		/// <summary>
		/// Returns true only when the database records a version newer than currentDBVersion; a
		/// missing file, or one SQL CE rejects as an invalid format, gives false.
		/// </summary>
		public static bool IsFutureProject(string dbPath)
		{
			// Reuses the open connection when it belongs to this project, and only closes the
			// connection it opened itself.
			SqlCeConnection conn = (IsThisTheOpenConnection(dbPath) || isSameDBPath(dbPath)) ? sconn : null;
			if (conn == null)
			{
				string dbFullPath = Path.Combine(dbPath, dbFileName);
				if (!File.Exists(dbFullPath))
					return false;
				// The size limit in megabytes is 128, or 4091 when the Professional authorisation
				// code is the evaluation one; every connection string built in this class repeats
				// this rule.
				string maxDBSize = "128";
				if (RentaZo.Common.ActivationHandler.Activator.GetAuthCode((int)RentaZoProduct.Professional) == (int)RentaZoAuthCode.ProfessionalEval)
					maxDBSize = "4091";
				string sconnString = "Data Source = " + dbFullPath + "; Max Database Size = " + maxDBSize + "; Mode = Exclusive";
				conn = new SqlCeConnection(sconnString);
				try
				{
					conn.Open();
				}
				catch (SqlCeInvalidDatabaseFormatException)
				{
					return false;
				}
			}

			RentaZoVersion myversion;
			try
			{
				myversion = Translation2SQLSerialiser.GetDiskDBVersion(sceprovider, conn, null);
			}
			finally
			{
				if (conn != sconn)
					conn.Close();
			}
			if (myversion.IsVersionGreaterThan(Translation2SQLSerialiser.currentDBVersion))
				return true;
			return false;
		}

		public static bool DoesDBExist(string dbPath)
		{
			string dbFullPath = Path.Combine(dbPath, dbFileName);
			return File.Exists(dbFullPath);
		}

		/// <summary>
		/// Returns true when the disk version is older or the file format is rejected, and false
		/// when the versions are equal. It throws ProjectVersionException when the disk version is
		/// newer.
		/// </summary>
		public static bool DoesDBNeedUpdate(string dbPath)
		{
			string dbFullPath = Path.Combine(dbPath, dbFileName);
			if (!File.Exists(dbFullPath))
			{
				// create the project DB if it doesn't exists.
				// we need this because we must create the project DB immediately when a
				// project is created. Multiple users can work on a project!
				CreateProjectDB(dbPath);
				// CreateProjectDB leaves the new file open in sconn, so it is closed here and the
				// shared state cleared; a just-created file needs no update. This branch throws if
				// a project is already open.
				sconn.Close();
				sconn = null;
				currentLocalProjectPath = null;
				return false;
			}
			string maxDBSize = "128";
			if (RentaZo.Common.ActivationHandler.Activator.GetAuthCode((int)RentaZoProduct.Professional) == (int)RentaZoAuthCode.ProfessionalEval)
				maxDBSize = "4091";
			string sconnString = "Data Source = " + dbFullPath + "; Max Database Size = " + maxDBSize + "; Mode = Exclusive";
			SqlCeConnection conn = new SqlCeConnection(sconnString);
			try
			{
				conn.Open();
				RentaZoVersion myversion = Translation2SQLSerialiser.GetDiskDBVersion(sceprovider, conn, null);
				conn.Close();
				if (myversion.IsVersionGreaterThan(Translation2SQLSerialiser.currentDBVersion))
					throw new ProjectVersionException("Cannot read newer version than " + Translation2SQLSerialiser.currentDBVersion.ToString(), true);
				if (Translation2SQLSerialiser.currentDBVersion.IsVersionGreaterThan(myversion))
					return true;
			}
			catch (SqlCeInvalidDatabaseFormatException)
			{
				// when update is needed because of this, it indicates that the DB was created long ago
				// with the earlier version of this helper component!
				return true;
			}
			finally
			{
				// Runs on every exit, including the early returns and any exception, so this
				// method's own connection is always closed.
				conn.Close();
				conn.Dispose();
			}

			return false;
		}

		/// <summary>
		/// Works in two stages: an outdated SQL CE file format is upgraded first, then
		/// PerformDBVersionUpdate runs from the stored version when it is older. A newer version
		/// throws ProjectVersionException.
		/// </summary>
		public static void UpdateDB(string dbPath, string targetLangOfOldBilingProj)
		{
			string dbFullPath = Path.Combine(dbPath, dbFileName);
			string maxDBSize = "128";
			if (RentaZo.Common.ActivationHandler.Activator.GetAuthCode((int)RentaZoProduct.Professional) == (int)RentaZoAuthCode.ProfessionalEval)
				maxDBSize = "4091";
			string sconnString = "Data Source = " + dbFullPath + "; Max Database Size = " + maxDBSize + "; Mode = Exclusive";
			SqlCeConnection conn = new SqlCeConnection(sconnString);
			try
			{
				conn.Open();
			}
			catch (SqlCeInvalidDatabaseFormatException)
			{
				// when update is needed because of this, it indicates that the DB was created long ago
				// with the earlier version of this helper component!
				// We just have to update the file format.
				SqlCeEngine engine = new SqlCeEngine(sconnString);
				// Upgrade rewrites the file in the current engine format; the connection is then
				// rebuilt from the same string, and a second open failure is not caught.
				engine.Upgrade();

				// and open the connection again
				conn = new SqlCeConnection(sconnString);
				conn.Open();
			}

			try
			{
				RentaZoVersion myversion = Translation2SQLSerialiser.GetDiskDBVersion(sceprovider, conn, null);
				if (myversion.IsVersionGreaterThan(Translation2SQLSerialiser.currentDBVersion))
					throw new ProjectVersionException("Cannot read newer version than " + Translation2SQLSerialiser.currentDBVersion.ToString(), true);
				if (Translation2SQLSerialiser.currentDBVersion.IsVersionGreaterThan(myversion))
				{
					Translation2SQLSerialiser.PerformDBVersionUpdate(myversion, sceprovider, conn, true, false, targetLangOfOldBilingProj);
				}
			}
			finally
			{
				conn.Close();
			}
		}

		internal class SqlCeClientFactory : DbProviderFactory
		{
			public static readonly SqlCeClientFactory Instance = new SqlCeClientFactory();

			public override DbCommand CreateCommand()
			{
				return new SqlCeCommand();
			}

			public override DbCommandBuilder CreateCommandBuilder()
			{
				return new SqlCeCommandBuilder();
			}

			public override DbConnection CreateConnection()
			{
				return new SqlCeConnection();
			}

			public override DbDataAdapter CreateDataAdapter()
			{
				return new SqlCeDataAdapter();
			}

			public override DbParameter CreateParameter()
			{
				// Every parameter made through this factory starts with the name @data and the
				// Image type.
				return new SqlCeParameter("@data", System.Data.SqlDbType.Image);
			}
		}

		/// <summary>
		/// Copies the database template embedded in this assembly into dbPath, 64 KB at a time. It
		/// then opens the copy as the shared connection and writes the version into it, leaving the
		/// project open. It throws if a project is open or the file exists.
		/// </summary>
		public static void CreateProjectDB(string dbPath)
		{
			if (sconn != null)
				throw new InvalidOperationException("CreateProjectDB called but previous connection is still open");
			string dbFullPath = Path.Combine(dbPath, dbFileName);
			if (File.Exists(dbFullPath))
				throw new InvalidOperationException("Attempting to create project DB but file already exists");

			if (!Directory.Exists(dbPath))
				Directory.CreateDirectory(dbPath);

			Stream srcStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Translation2SQL.TranslationDocData.sdf");
			FileStream stream = File.Create(dbFullPath);
			byte[] buffer = new byte[65536];
			int c;
			// Read returns 0 only at the end of the stream, and only the c bytes actually read are
			// written, so a short last block is copied exactly.
			while ((c = srcStream.Read(buffer, 0, 65536)) > 0)
				stream.Write(buffer, 0, c);
			stream.Close();
			srcStream.Close();

			OpenProjectDB(dbPath);
			Translation2SQLSerialiser.UpdateDBVersion(sceprovider, sconn, null);
		}

		/// <summary>
		/// Records dbPath exactly as given, and the document methods' path checks compare against
		/// this value.
		/// </summary>
		public static void OpenProjectDB(string dbPath)
		{
			if (sconn != null)
				throw new InvalidOperationException("OpenProjectDB called but previous connection is still open");
			string dbFullPath = Path.Combine(dbPath, dbFileName);
			string maxDBSize = "128";
			if (RentaZo.Common.ActivationHandler.Activator.GetAuthCode((int)RentaZoProduct.Professional) == (int)RentaZoAuthCode.ProfessionalEval)
				maxDBSize = "4091";
			string sconnString = "Data Source = " + dbFullPath + "; Max Database Size = " + maxDBSize + "; Mode = Exclusive";
			sconn = new SqlCeConnection(sconnString);
			sconn.Open();
			currentLocalProjectPath = dbPath;
		}

		/// <summary>
		/// Does nothing when no project is open; afterwards every document method throws, because
		/// the path check no longer matches.
		/// </summary>
		public static void CloseProjectDB()
		{
			if (sconn != null)
			{
				sconn.Close();
				sconn = null;
				currentLocalProjectPath = null;
			}
		}

		/// <summary>
		/// Here and in the methods below, a path other than the open project's is rejected, and the
		/// call is delegated with sceprovider and sconn.
		/// </summary>
		public static int GetDocumentID(string DBPath, string docName, string targetLangCode)
		{
			if (!isSameDBPath(DBPath))
				throw new InvalidOperationException("DB path in parameter is not the same as open connection");
			return Translation2SQLSerialiser.GetDocumentID(sceprovider, sconn, docName, Guid.Empty, targetLangCode);
		}

		public static int GetDocumentLength(string DBPath, string docName)
		{
			if (!isSameDBPath(DBPath))
				throw new InvalidOperationException("DB path in parameter is not the same as open connection");
			return Translation2SQLSerialiser.GetDocumentLength(sceprovider, sconn, docName, Guid.Empty);
		}

		public static void RemoveDocument(string DBPath, string docName, string targetLangCode)
		{
			if (!isSameDBPath(DBPath))
				throw new InvalidOperationException("DB path in parameter is not the same as open connection");
			Translation2SQLSerialiser.RemoveDocumentOnClient(sceprovider, sconn, docName, targetLangCode);
		}

		public static RentaZo.Translation.TranslationDocData Load(string dbPath, Guid documentGuid, string docName, string targetLangCode)
		{
			if (!isSameDBPath(dbPath))
				throw new InvalidOperationException("DB path in parameter is not the same as open connection");
			RentaZo.Translation.TranslationDocData data = Translation2SQLSerialiser.LoadOnClient(sceprovider, sconn, documentGuid, docName, targetLangCode);
			return data;
		}

		/// <summary>
		/// Monolingual documents are written row by row over the whole document. Other types go
		/// through Translation2SQLSerialiser.Save with parameters holding the factory, the shared
		/// connection and the path.
		/// </summary>
		public static SaveResult Save(ref RentaZo.Translation.TranslationDocData data, string DBPath, string docName)
		{
			if (!isSameDBPath(DBPath))
				throw new InvalidOperationException("DB path in parameter is not the same as open connection");

			if (data.TranslationDocumentType == DocumentTypes.Monolingual)
			{
				// force dirty on all lines because subsequent saves won't work correctly
				for (int i = 0; i < data.source.Count; i++)
					data.translationStatusCollection[i].dirty = true;
				// For 10 rows this is SaveRows(0, 10, 10, 0), covering every row from index 0.
				return Translation2SQLCeSerialiser.SaveRows(ref data, DBPath, docName, 0, data.source.Count, data.source.Count, 0);
			}
			else
			{
				FunctionDumper.DumpFunction(data, DBPath, docName);
				DBSerialiserParams prms = new DBSerialiserParams();
				prms.factory = sceprovider;
				prms.connection = sconn;
				prms.DBName = DBPath;
				return Translation2SQLSerialiser.Save(ref prms, data, docName, Guid.Empty);
			}
		}

		public static SaveResult SaveRows(ref RentaZo.Translation.TranslationDocData data, string DBPath, string docName, int destFromIdx, int sourceLength, int overwritelength, int sourceFormIdx)
		{
			if (!isSameDBPath(DBPath))
				throw new InvalidOperationException("DB path in parameter is not the same as open connection");
			FunctionDumper.DumpFunction(data, DBPath, docName, destFromIdx, sourceLength, overwritelength, sourceFormIdx);
			DBSerialiserParams prms = new DBSerialiserParams();
			prms.factory = sceprovider;
			prms.connection = sconn;
			prms.DBName = DBPath;
			return Translation2SQLSerialiser.SaveRows(ref prms, data, docName, Guid.Empty, destFromIdx, sourceLength, overwritelength, sourceFormIdx);
		}

		public static List<SQLDocumentTableEntry> GetDocumentList(string DBPath)
		{
			if (!isSameDBPath(DBPath))
				throw new InvalidOperationException("DB path in parameter is not the same as open connection");
			return Translation2SQLSerialiser.GetDocumentList(sceprovider, sconn);
		}

		public static List<SQLDocumentRowTableEntry> GetSegmentList(string DBPath, int DocIdx)
		{
			if (!isSameDBPath(DBPath))
				throw new InvalidOperationException("DB path in parameter is not the same as open connection");
			return Translation2SQLSerialiser.GetSegmentList(sceprovider, sconn, DocIdx);
		}
	}
}
