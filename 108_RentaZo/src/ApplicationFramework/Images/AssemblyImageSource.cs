using System.IO;
using System.Reflection;

namespace RentaZo.ApplicationFramework.Images
{
	/// <summary>
	/// Images embedded in an assembly under &lt;resource namespace&gt;.&lt;folder&gt;.&lt;file&gt;; the source
	/// ImageProvider reads (set by BasicImageProvider.Init).
	/// </summary>
	public class AssemblyImageSource
	{
		private readonly Assembly assembly;
		private readonly string resourcePrefix;

		public AssemblyImageSource(string assemblyName, string resourceNamespace)
			: this(Assembly.Load(assemblyName), resourceNamespace)
		{
		}

		internal AssemblyImageSource(Assembly assembly, string resourceNamespace)
		{
			this.assembly = assembly;
			resourcePrefix = resourceNamespace + ".";
		}

		public bool Exists(string subFolderName, string resourceName)
		{
			return assembly.GetManifestResourceInfo(resourcePrefix + subFolderName + "." + resourceName) != null;
		}

		/// <summary>Null when no such image is embedded.</summary>
		public Stream GetStream(string subFolderName, string resourceName)
		{
			return assembly.GetManifestResourceStream(resourcePrefix + subFolderName + "." + resourceName);
		}
	}
}
