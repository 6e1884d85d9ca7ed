using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.IO.Abstractions;
using Bridarix.Utils.WebTools;
using RentaZo.Common;
using RentaZo.CoreStructures;
using System.Globalization;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Struct for preview resource paths that are required to view the original document and assets alongside it.
	/// </summary>
	public class AdditionalPreviewResources
	{
		/// <summary>
		/// If a tag has an attribute with value that references a file containging additional resources and its name is
		/// this, then the resource files are collected when generating the preview.
		/// </summary>
		public class ResourcePath
		{
			/// <summary>
			/// The actual path.
			/// </summary>
			private string utf8Encoded;


			/// <summary>
			/// Gets a path to the additional resource.
			/// </summary>
			public string Path
			{
				get { return utf8Encoded; }
			}

			/// <summary>
			/// Creates a new instance and initialize it with the provided path.
			/// </summary>
			/// <param name="escaped">File path to the additional resource.</param>
			/// <param name="resources">Container of additional preview resoruces, current string belongs too.</param>
			public ResourcePath(string escaped, AdditionalPreviewResources resources)
			{
				this.utf8Encoded = Bridarix.Utils.WebTools.URLEncodingHelper.DecodeText(escaped);
			}
		}

		/// <summary>
		/// Contains all the child resource paths in a dictionary.
		/// </summary>
		private Dictionary<string, ResourcePath> resourcePaths;
		/// <summary>
		/// The encoding.
		/// </summary>
		private Encoding enc = Encoding.UTF8;

		/// <summary>
		/// Gets and sets the <see cref="Encoding"/> of the additional resources, currently not in use.
		/// </summary>
		public Encoding Encoding
		{
			get
			{
				return enc;
			}
			set
			{
				enc = value;
			}
		}

		/// <summary>
		/// Creates a new instance of the <see cref="AdditionalPreviewResources"/>.
		/// </summary>
		public AdditionalPreviewResources()
		{
			resourcePaths = new Dictionary<string, ResourcePath>();
		}

		/// <summary>
		/// Creates a ResourcePath object and puts the given path with string index to the collection.
		/// <remarks>If the path has parameters, the path without them is added too.</remarks>
		/// </summary>
		/// <param name="path">Path to add. Can be <see langword="null"/> or <see cref="String.Empty"/>, then no path is created.</param>
		private void addResourcePath(string path)
		{
			if (String.IsNullOrEmpty(path))
			{
				return; // no path given, we have nothing to add
			}
			if (path.Contains("?"))
			{ // remove questionmark (urls)
				string pathWithoutParameters = path.Remove(path.IndexOf("?"));
				if (!resourcePaths.ContainsKey(pathWithoutParameters))
				{
					resourcePaths.Add(pathWithoutParameters, new ResourcePath(pathWithoutParameters, this));
				}
			}
			if (resourcePaths.ContainsKey(path))
			{ // Check if this path already exists with parameters.
				return;
			}
			resourcePaths.Add(path, new ResourcePath(path, this));
		}

		/// <summary>
		/// Copies all the additional preview resources from basepath into destDirName directory (destDirName + resourcepath).
		/// </summary>
		/// <param name="basepath">Directory where the additional resources are.</param>
		/// <param name="destDirName">Directory where the resources should be copied.</param>
		public void CopyResources(string basepath, string destDirName)
		{
			IFileSystem fs = DocConverterFileSystem.Default;
			foreach (KeyValuePair<string, ResourcePath> res in resourcePaths)
			{
				ResourcePath resPath = res.Value;
				string sourceFile;
				string destFile;
				try
				{
					sourceFile = fs.Path.GetFullPath(Path.Combine(basepath, resPath.Path));
					destFile = fs.Path.GetFullPath(Path.Combine(destDirName, resPath.Path));
					if (!isWithinDirectory(fs, basepath, sourceFile) || !isWithinDirectory(fs, destDirName, destFile))
					{ // only resources below the given directories are copied
						continue;
					}
					if (!fs.File.Exists(sourceFile))
					{ // check if file exists
						continue; // for now, ignore files that do not exist
					}
				}
				catch
				{
					continue;
				}
				try
				{
					fs.Directory.CreateDirectory(Path.GetDirectoryName(destFile));
					fs.File.Copy(sourceFile, destFile);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Returns whether the given full path lies inside the given directory.
		/// </summary>
		/// <param name="fs">The file system in use.</param>
		/// <param name="baseDir">The directory; empty means the current directory.</param>
		/// <param name="fullPath">The full path to check.</param>
		/// <returns><see langword="true"/> if the path is inside the directory.</returns>
		private static bool isWithinDirectory(IFileSystem fs, string baseDir, string fullPath)
		{
			string root = fs.Path.GetFullPath(String.IsNullOrEmpty(baseDir) ? "." : baseDir);
			if (!root.EndsWith(fs.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
			{
				root += fs.Path.DirectorySeparatorChar;
			}
			return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Looks for attributes in the given tag which are preview resource containers. These resources are
		/// required to make a complete preview of the document file.
		/// </summary>
		/// <param name="tag">Tag to check for.</param>
		public void HandleLinkedResources(RentaZoXmlITag tag)
		{
			if (MemoQITagReplacementHelper.PreviewResourceContainerHtmlTags.Contains(tag.Name.ToLower(CultureInfo.InvariantCulture)))
			{
				handleLinkedResources(tag, MemoQITagReplacementHelper.GetPreviewResourceAttributeForHtmlTag(tag.Name.ToLower(CultureInfo.InvariantCulture)));
			}
		}

		/// <summary>
		/// Goes through the attributes of the tag and checks if there is an attribute with the given name.
		/// If the attribute is found and have a value, it will be added to the collection.
		/// </summary>
		/// <param name="tag">Tag to check.</param>
		/// <param name="attname">The name of the attribute to find.</param>
		private void handleLinkedResources(RentaZoXmlITag tag, string attname)
		{
			foreach (RentaZoXmlAttr att in tag.Attributes)
			{
				if (att.Name.ToLower(CultureInfo.InvariantCulture) == attname)
				{ // check href
					this.addResourcePath(att.Value);
				}
			}
		}
	}
}
