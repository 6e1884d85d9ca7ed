/*
 * Collects relative file paths linked from a page's tags and later copies those files from a
 * source folder into a destination folder. HandleLinkedResources passes qualifying attribute
 * values to AddResourcePath, which records them in a dictionary keyed by the raw path.
 * CopyResources must run afterwards: it walks that dictionary and uses IsWithinFolder to skip any
 * path that resolves outside either folder.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace RentaZo.DocConverters.HTML
{
	public class AdditionalPreviewResources
	{
		/// <summary>
		/// Keyed by the path as given; each value holds the decoded form used on disk.
		/// </summary>
		Dictionary<string, ResourcePath> resourcePaths = new Dictionary<string,ResourcePath>();

		private Encoding enc = Encoding.UTF8;
		public Encoding Encoding
		{
			get {return enc;}
			set { enc = value;}
		}



		public class ResourcePath
		{
			private string utf8Encoded;

			public string Path
			{
				get { return utf8Encoded; }
			}

			public ResourcePath(string escaped, AdditionalPreviewResources resources)
			{
				utf8Encoded = Bridarix.Utils.WebTools.URLEncodingHelper.DecodeText(escaped);
			}
		}


		public void AddResourcePath(string path)
		{
			// A query string is cut at the first "?", so "img/a.png?v=2" records both "img/a.png"
			// and the full text; repeats are ignored.
			if (path.Contains("?"))
			{
				string path2 = path.Remove(path.IndexOf("?"));
				if (!resourcePaths.ContainsKey(path2))
				{
					resourcePaths.Add(path2, new ResourcePath(path2, this));
				}
			}
			if (resourcePaths.ContainsKey(path))
				return;
			resourcePaths.Add(path, new ResourcePath(path, this));
		}


		/// <summary>
		/// The page's linked files (a tag's src, href, background or data naming a relative path) noted for the preview's
		/// copy (in no part; written from HTMLConverter's call).
		/// </summary>
		public void HandleLinkedResources(RentaZo.Common.RentaZoXmlITag tag)
		{
			foreach (RentaZo.Common.RentaZoXmlAttr attr in tag.Attributes)
			{
				string name = attr.Name == null ? "" : attr.Name.ToLowerInvariant();
				if ((name == "src" || name == "href" || name == "background" || name == "data") && !string.IsNullOrEmpty(attr.Value)
					&& !attr.Value.StartsWith("#") && !attr.Value.Contains(":"))
				{
					AddResourcePath(attr.Value);
				}
			}
		}

		public void CopyResources(string basepath, string destDirName)
		{
			foreach (KeyValuePair<string, ResourcePath> pair in resourcePaths)
			{
				ResourcePath path = pair.Value;
				try
				{
					if (!IsWithinFolder(basepath, Path.Combine(basepath, path.Path)) ||
						!IsWithinFolder(destDirName, Path.Combine(destDirName, path.Path)))
						continue;
					if (!File.Exists(Path.Combine(basepath, path.Path)))
						continue;
				}
				catch
				{
					continue;
				}
				string destFileName = Path.Combine(destDirName, path.Path);
				try
				{
					Directory.CreateDirectory(
						Path.GetDirectoryName(destFileName));

					// Without overwrite, an existing destination file makes this throw, and the
					// catch leaves that file unchanged.
					File.Copy(

						Path.Combine(
						basepath,
						path.Path),
						destFileName);
				}
				catch (Exception)
				{
					// do nothing
				}
			}
		}

		private static bool IsWithinFolder(string folder, string combinedPath)
		{
			string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
			// The trailing separator keeps "C:\site" from matching "C:\site2\a.png".
			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
				!root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				root += Path.DirectorySeparatorChar;
			return Path.GetFullPath(combinedPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

	}
}
