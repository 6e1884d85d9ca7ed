/*
 * Collects resource references from tag attributes and copies the referenced files into a
 * destination folder. HandleLinkedResources checks the lowercased tag name against
 * CoreStructures.ITagPreviewInformationProvider and passes matching attribute values to
 * addResourcePath, which stores each path once in a dictionary. CopyResources later walks that
 * dictionary, resolves each decoded path against a base directory and copies it beneath the
 * destination. It skips anything that resolves outside either folder or fails.
 */
namespace RentaZo.DocConverters.XML {
	using System;
	using System.IO;
	using System.Text;
	using System.Globalization;
	using System.Collections.Generic;
	using RentaZo.DocConverterFramework;
	using Bridarix.Utils.WebTools;

	/// <summary>
	/// Parses and stores the paths of referenced resource files
	/// </summary>
	public class AdditionalPreviewResources {
		public class ResourcePath {
			private string utf8Encoded;

			public string Path {
				get {
					return this.utf8Encoded;
				}
			}

			public ResourcePath(string escaped, AdditionalPreviewResources resources) {
				this.utf8Encoded = URLEncodingHelper.DecodeText(escaped);
			}
		}

		private Dictionary<string, ResourcePath> resourcePaths = new Dictionary<string, ResourcePath>();
		private Encoding enc = Encoding.UTF8;

		public Encoding Encoding { // when setting texts encoded differently
			get {
				return enc;
			}
			set {
				enc = value;
			}
		}

		private void addResourcePath(string path) {
			int queryPos = path.IndexOf("?");
			// For "img/a.png?v=3", both "img/a.png" and the full "img/a.png?v=3" are stored, and
			// the ContainsKey checks keep each key once.
			if (queryPos >= 0) { // remove anything having to do with caching
				string partBeforeQueryString = path.Remove(queryPos);
				if (!resourcePaths.ContainsKey(partBeforeQueryString))
					resourcePaths.Add(partBeforeQueryString, new ResourcePath(partBeforeQueryString, this));
			}
			if (resourcePaths.ContainsKey(path))
				return;
			resourcePaths.Add(path, new ResourcePath(path, this));
		}

		public void CopyResources(string basepath, string destDirName) {
			foreach (KeyValuePair<string, ResourcePath> rpath in this.resourcePaths) {
				ResourcePath resource = rpath.Value;
				try {
					string sourcePath = Path.GetFullPath(Path.Combine(basepath, resource.Path));
					// A path is skipped silently if it resolves outside basepath, does not exist,
					// or throws while being combined.
					if (!isInsideDirectory(basepath, sourcePath))
						continue;
					if (!File.Exists(sourcePath))
						continue;
				} catch {
					continue;
				}

				string copyToPath = Path.Combine(destDirName, resource.Path);
				try {
					if (!isInsideDirectory(destDirName, Path.GetFullPath(copyToPath)))
						continue;
					Directory.CreateDirectory(Path.GetDirectoryName(copyToPath));
					// File.Copy does not overwrite, so an existing target throws and the catch
					// leaves it unchanged; errors are swallowed for each resource separately.
					File.Copy(Path.Combine(basepath, resource.Path), copyToPath);
				} catch (Exception) {
					// Do nothing
				}
			}
		}

		private static bool isInsideDirectory(string directory, string fullPath) {
			string root = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
			// The trailing separator stops a sibling such as "C:\docs2\x" from matching the root
			// "C:\docs"; the prefix comparison ignores case.
			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				root += Path.DirectorySeparatorChar;
			return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		public void HandleLinkedResources(ExITag tag) {
			if (CoreStructures.ITagPreviewInformationProvider.PreviewResourceContainerHtmlTags.Contains(tag.Name.ToLower(CultureInfo.InvariantCulture)))
				handleLinkedResources(tag, CoreStructures.ITagPreviewInformationProvider.GetPreviewResourceAttributeForHtmlTag(tag.Name.ToLower(CultureInfo.InvariantCulture)));
		}

		private void handleLinkedResources(ExITag tag, string attname) {
			foreach (ExAttr attr in tag.Attributes) {
				if (attr.Name.ToLower(CultureInfo.InvariantCulture) == attname)
					this.addResourcePath(attr.Value);
			}
		}
	}
}
