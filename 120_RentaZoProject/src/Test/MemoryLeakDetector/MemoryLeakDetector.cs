using System;
using System.IO;
using System.Xml.Serialization;
using Bridarix.Utils;

namespace RentaZo.Project.Test.MemoryLeakDetector
{
	/// <summary>
	/// The resource leak test (command line "-lt settingsFile"): opens the test project the set number of
	/// times (each open closes the one before), measures the managed memory after each open, and logs
	/// whether it grew by more than the threshold (MB) between the first and the last open.
	/// </summary>
	public static class MemoryLeakDetector
	{
		public static void Start(string settingsFilePath, Action<string> openProject)
		{
			MemoryLeakDetectorSettings settings;
			using (var stream = File.OpenRead(settingsFilePath))
				settings = (MemoryLeakDetectorSettings)new XmlSerializer(typeof(MemoryLeakDetectorSettings)).Deserialize(stream);

			long first = 0, last = 0;
			for (int i = 0; i < settings.OpenCloseCycleCount; i++)
			{
				openProject(settings.TestProjectPath);
				last = GC.GetTotalMemory(true) / (1024 * 1024);
				if (i == 0)
					first = last;
				Log.WriteInfo(string.Format("Leak test cycle {0}: {1} MB", i + 1, last));
			}

			bool leaked = last - first > settings.LeakThreshold;
			string result = string.Format("Leak test of {0}: {1} MB after the first open, {2} MB after the last; {3}.",
				settings.TestProjectPath, first, last, leaked ? "leak" : "no leak");
			Log.WriteInfo(result);
			if (!string.IsNullOrEmpty(settings.LogFolder))
			{
				Directory.CreateDirectory(settings.LogFolder);
				File.AppendAllText(Path.Combine(settings.LogFolder, "LeakTest.log"), DateTime.Now.ToString("s") + " " + result + Environment.NewLine);
			}
		}
	}
}
