/*
 * Keeps a count of open instances for each normalized path, guarded by one lock. Several instances
 * of the same file therefore share one entry, and IsOpen stays true until every Register has been
 * matched by an Unregister. Keys compare case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;

namespace RentaZo.NGTB;

/// <summary>
/// 进程内的 TermBase 生命周期协调器。多实例同路径按计数登记。
/// </summary>
internal static class OpenTermBaseRegistry
{
	private static readonly object Gate = new();
	private static readonly Dictionary<string, int> OpenInstanceCounts = new(StringComparer.OrdinalIgnoreCase);

	public static void Register(string path)
	{
		string key = ToKey(path);
		lock (Gate)
		{
			OpenInstanceCounts.TryGetValue(key, out int current);
			OpenInstanceCounts[key] = current + 1;
		}
	}

	public static void Unregister(string path)
	{
		string key = ToKey(path);
		lock (Gate)
		{
			if (!OpenInstanceCounts.TryGetValue(key, out int current))
			{
				// Unregistering a path that was never registered is ignored, so counts never go
				// below one.
				return;
			}
			if (current <= 1)
			{
				OpenInstanceCounts.Remove(key);
				return;
			}
			OpenInstanceCounts[key] = current - 1;
		}
	}

	public static bool IsOpen(string path)
	{
		string key = ToKey(path);
		lock (Gate)
		{
			return OpenInstanceCounts.ContainsKey(key);
		}
	}

	private static string ToKey(string? path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return string.Empty;
		}
		string fullPath;
		try
		{
			fullPath = Path.GetFullPath(path);
		}
		catch (Exception exception) when (exception is ArgumentException or NotSupportedException or PathTooLongException or IOException or SecurityException)
		{
			// 登记表只合并本进程确定可规范化的打开实例；非法路径仍应走正常加载错误返回。
			return path;
		}
		// Trimming trailing separators makes "dir/" and "dir" share a key; a root such as "/"
		// would trim to nothing, so the full path is kept.
		string trimmed = fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
		return trimmed.Length == 0 ? fullPath : trimmed;
	}
}
