namespace RentaZo.Networking.Common.Plugins
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Runtime.Serialization;
	using System.Xml.Serialization;

    [Serializable]
	public class Plugin
	{
		private string friendlyName;

		private string pluginId;

		private string copyrightText;

		private byte[] displayIconByteArray;

		private bool supportsStoringTranslation;

		[OptionalField]
		public bool AgtLookupSupported;

		[OptionalField]
		public bool SupportFuzzyForwarding;

		[OptionalField]
		private int maxDegreeOfParllelism;

		public string FriendlyName
		{
			get
			{
				return this.friendlyName;
			}

			set
			{
				this.friendlyName = value;
			}
		}

		public string PluginId
		{
			get
			{
				return this.pluginId;
			}

			set
			{
				this.pluginId = value;
			}
		}

		public string CopyrightText
		{
			get
			{
				return this.copyrightText;
			}

			set
			{
				this.copyrightText = value;
			}
		}

		public byte[] DisplayIconByteArray
		{
			get
			{
				return this.displayIconByteArray;
			}

			set
			{
				this.displayIconByteArray = value;
			}
		}

		public bool SupportsStoringTranslation
		{
			get
			{
				return this.supportsStoringTranslation;
			}

			set
			{
				this.supportsStoringTranslation = value;
			}
		}
		
		//transport has problems with the serialization of the image
		[IgnoreDataMember]
		public Image DisplayIcon
		{
			get
			{
				if (this.DisplayIconByteArray == null)
				{
					return null;
				}
				else
				{
					// The stream is left open, as the Image depends on it for its whole
					// lifetime.
					MemoryStream ms = new MemoryStream(this.DisplayIconByteArray);
					// Each read decodes a new Image from the stored bytes, so callers get separate
					// instances.
					return Image.FromStream(ms);
				}
			}

			set
			{
				using (MemoryStream ms = new MemoryStream())
				{
					// Whatever the source format of the image, it is stored as PNG bytes.
					value.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
					this.DisplayIconByteArray = ms.ToArray();
				}
			}
		}

		public int MaxDegreeOfParallelism
		{
			get
			{
				return maxDegreeOfParllelism;
			}

			set
			{
				maxDegreeOfParllelism = value;
			}
		}
	}
}
