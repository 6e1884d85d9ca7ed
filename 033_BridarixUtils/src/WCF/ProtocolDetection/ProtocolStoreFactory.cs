using System;
using System.Collections.Generic;
using System.IO;

namespace Bridarix.Utils.WCF.ProtocolDetection
{
	/// <summary>
	/// Makes the stores of detected protocols: in memory, or kept in a file across runs.
	/// </summary>
	public static class ProtocolStoreFactory
	{
		public static IProtocolStore CreateSimple()
		{
			return new SimpleProtocolCache();
		}

		public static IProtocolStore CreatePersistent(string filePath)
		{
			return new PersistentProtocolStore(filePath);
		}

		/// <summary>
		/// Lines of "url TAB protocol TAB useReliableSession"; read once, rewritten on every change.
		/// An unreadable file starts an empty store.
		/// </summary>
		private class PersistentProtocolStore : IProtocolStore
		{
			private readonly string filePath;
			private readonly Dictionary<string, ProtocolInfo> cache = new Dictionary<string, ProtocolInfo>();

			public PersistentProtocolStore(string filePath)
			{
				this.filePath = filePath;
				try
				{
					if (File.Exists(filePath))
						foreach (string line in File.ReadAllLines(filePath))
						{
							string[] parts = line.Split('\t');
							BindingProtocol protocol;
							if (parts.Length == 3 && Enum.TryParse(parts[1], out protocol))
								cache[parts[0]] = new ProtocolInfo(protocol, parts[2] == bool.TrueString);
						}
				}
				catch (Exception e)
				{
					Log.WriteWarning("The protocol cache " + filePath + " could not be read.", e);
				}
			}

			public ProtocolInfo GetProtocolInfo(string serverUrl)
			{
				lock (cache)
				{
					cache.TryGetValue(serverUrl, out ProtocolInfo info);
					return info;
				}
			}

			public void SetProtocolInfo(string serverUrl, ProtocolInfo protocolInfo)
			{
				lock (cache)
				{
					cache[serverUrl] = protocolInfo;
					var lines = new List<string>();
					foreach (var entry in cache)
						lines.Add(entry.Key + "\t" + entry.Value.Protocol + "\t" + entry.Value.UseReliableSession);
					try
					{
						Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
						File.WriteAllLines(filePath, lines);
					}
					catch (Exception e)
					{
						Log.WriteWarning("The protocol cache " + filePath + " could not be written.", e);
					}
				}
			}
		}
	}
}
