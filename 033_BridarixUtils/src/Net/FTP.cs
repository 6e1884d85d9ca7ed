// The FTP client that 022's HunspellDictionaryFileManager downloads Hunspell dictionaries with (in no part; written from
// its calls, on the framework's FtpWebRequest): connect, change folder, list the files, then download a file chunk by chunk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Bridarix.Utils.Net
{
	public class FTP
	{
		/// <summary>
		/// Time-out of each request, in milliseconds.
		/// </summary>
		public int timeout = 100000;

		private string host;
		private string currentDir = "/";
		private NetworkCredential credentials;
		private Stream downloadStream;
		private FtpWebResponse downloadResponse;
		private FileStream localStream;
		private readonly byte[] buffer = new byte[8192];

		public bool IsConnected { get; private set; }

		/// <summary>
		/// Size of the file being downloaded (0 when the server does not tell it).
		/// </summary>
		public long FileSize { get; private set; }

		/// <summary>
		/// Bytes of the file received so far.
		/// </summary>
		public long BytesTotal { get; private set; }

		/// <summary>
		/// Signs in to the server by listing its root folder; throws when the server cannot be reached.
		/// </summary>
		public void Connect(string host, string user, string password)
		{
			this.host = host;
			this.credentials = new NetworkCredential(user, password);
			this.currentDir = "/";
			using (WebResponse response = createRequest("", WebRequestMethods.Ftp.ListDirectory).GetResponse())
			{
			}
			IsConnected = true;
		}

		public void ChangeDir(string dir)
		{
			currentDir = string.IsNullOrEmpty(dir) ? "/" : (dir.StartsWith("/") ? dir : currentDir.TrimEnd('/') + "/" + dir);
		}

		public string[] ListFiles()
		{
			List<string> names = new List<string>();
			using (WebResponse response = createRequest("", WebRequestMethods.Ftp.ListDirectory).GetResponse())
			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Length > 0) names.Add(line);
				}
			}
			return names.ToArray();
		}

		/// <summary>
		/// Starts downloading a file of the current folder into the local folder, under the same name; DoDownload then
		/// receives it.
		/// </summary>
		public void OpenDownload(string remoteFile, bool binary, string localDir)
		{
			closeDownload();
			FileSize = 0;
			try
			{
				FtpWebRequest sizeRequest = createRequest(remoteFile, WebRequestMethods.Ftp.GetFileSize);
				using (FtpWebResponse sizeResponse = (FtpWebResponse)sizeRequest.GetResponse())
				{
					FileSize = sizeResponse.ContentLength;
				}
			}
			catch (WebException)
			{
			}
			FtpWebRequest request = createRequest(remoteFile, WebRequestMethods.Ftp.DownloadFile);
			request.UseBinary = binary;
			downloadResponse = (FtpWebResponse)request.GetResponse();
			downloadStream = downloadResponse.GetResponseStream();
			localStream = new FileStream(Path.Combine(localDir, remoteFile), FileMode.Create, FileAccess.Write);
			BytesTotal = 0;
		}

		/// <summary>
		/// Receives the next chunk of the download and returns its length; 0 once the file is complete (it is then closed).
		/// </summary>
		public long DoDownload()
		{
			if (downloadStream == null) return 0;
			int read = downloadStream.Read(buffer, 0, buffer.Length);
			if (read <= 0)
			{
				closeDownload();
				return 0;
			}
			localStream.Write(buffer, 0, read);
			BytesTotal += read;
			if (FileSize < BytesTotal) FileSize = BytesTotal;
			return read;
		}

		public void Disconnect()
		{
			closeDownload();
			IsConnected = false;
		}

		private FtpWebRequest createRequest(string file, string method)
		{
			string path = currentDir.TrimEnd('/') + "/" + file;
			FtpWebRequest request = (FtpWebRequest)WebRequest.Create("ftp://" + host + path);
			request.Method = method;
			request.Credentials = credentials;
			request.Timeout = timeout;
			return request;
		}

		private void closeDownload()
		{
			if (localStream != null) { localStream.Dispose(); localStream = null; }
			if (downloadStream != null) { downloadStream.Dispose(); downloadStream = null; }
			if (downloadResponse != null) { downloadResponse.Close(); downloadResponse = null; }
		}
	}
}
