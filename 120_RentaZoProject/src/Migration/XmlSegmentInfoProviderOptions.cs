using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace RentaZo.Project.Migration
{
    /// <summary>
    /// Options of the XML segment info provider, formerly stored as
	/// "RentaZo.Project.XmlSegmentInfoProviderOptions", kept for migration.
    /// </summary>
	[Serializable]
    public class XmlSegmentInfoProviderOptions
    {
		public const string Version = "002";
		#region Fields (7) 

		private bool o02002 = true;
		private bool o02003 = true;
		private bool o02005 = true;
		private bool o02006 = true;
		private bool o02011 = true;
		private bool checkDuringTrans = true;
		private string version = "002";

		#region Constructors (1) 
		public XmlSegmentInfoProviderOptions()
		{
		}

		#endregion Constructors

		#endregion Fields 

		#region Properties (7)
		/// <summary>
		/// Gets or sets whether the O02002 option should be on.
		/// </summary>
		public bool O02002
		{
			get
			{
				return this.o02002;
			}
			set
			{
				this.o02002 = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the O02003 option should be on.
		/// </summary>
		public bool O02003
		{
			get
			{
				return this.o02003;
			}
			set
			{
				this.o02003 = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the O02005 option should be on.
		/// </summary>
		public bool O02005
		{
			get
			{
				return this.o02005;
			}
			set
			{
				this.o02005 = value;
			}
		}
		/// <summary>
		/// Gets or sets whether the O02006 option should be on.
		/// </summary>
		public bool O02006
		{
			get
			{
				return this.o02006;
			}
			set
			{
				this.o02006 = value;
			}
		}
		/// <summary>
		/// Gets or sets whether the O02011 option should be on.
		/// </summary>
		public bool O02011
		{
			get
			{
				return this.o02011;
			}
			set
			{
				this.o02011 = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the CheckDuringTrans option should be on.
		/// </summary>
		public bool CheckDuringTrans
		{
			get
			{
				return this.checkDuringTrans;
			}
			set
			{
				this.checkDuringTrans = value;
			}
		}

		#endregion Properties

		#region Methods (4) 

		public void setDefaults()
		{
			this.o02002 = true;
			this.o02003 = true;
			this.o02005 = true;
			this.o02006 = true;
			this.o02011 = true;
			this.checkDuringTrans = true;
		}

		/// <summary>
		/// Deserializes the options from the given binary file.
		/// </summary>
		/// <param name="filepath">absolute path of the file</param>
		/// <returns>the options, or null if the file could not be read</returns>
		public static XmlSegmentInfoProviderOptions getDeserializedFromPath(string filepath)
		{
			XmlSegmentInfoProviderOptions op = null;
			System.IO.FileInfo info = new FileInfo(filepath);
			if (!info.Exists)
			{
				XmlSegmentInfoProviderOptions opt =
					getDeserializedGlobal();
				if (opt == null)
				{
					opt = new XmlSegmentInfoProviderOptions();
					opt.setDefaults();
				}
				opt.serializeBinary(filepath);
				return opt;
			}

			FileStream stream =
				new FileStream(filepath, FileMode.Open, FileAccess.Read);
			try
			{
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new OptionsBinder();
				object ob = bf.Deserialize(stream);
				op = (XmlSegmentInfoProviderOptions)ob;
				if (op.version == null)	// final defaults
				{
					XmlSegmentInfoProviderOptions def = 
						new XmlSegmentInfoProviderOptions();
					def.setDefaults();
					op.o02011 = def.o02011;
					op.version = XmlSegmentInfoProviderOptions.Version;
					stream.Close();
					op.serializeBinary(filepath);
					return op;
				}

				// older versions get the default of the newer option
				if (op.version.CompareTo(XmlSegmentInfoProviderOptions.Version) < 0)
				{
					XmlSegmentInfoProviderOptions def = 
						new XmlSegmentInfoProviderOptions();
					def.setDefaults();
					op.o02011 = def.o02011;
					op.version = XmlSegmentInfoProviderOptions.Version;
					stream.Close();
					op.serializeBinary(filepath);
					return op;
				}
			}
			catch (Exception ex1)
			{
			}
			finally
			{
				stream.Close();
			}
			return op;
		}
		/// <summary>
		/// Deserializes the global options file.
		/// If it does not exist, it is created with the default settings.
		/// </summary>
		/// <returns>the global options</returns>
		public static XmlSegmentInfoProviderOptions getDeserializedGlobal()
		{
			string hidden =
				System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
				+ "\\RentaZo\\Configuration";
			string filepath =
				hidden
				+ "\\XmlSegmentInfoProviderOptions.bin";
			System.IO.FileInfo info =
				new FileInfo(filepath);
			if (!info.Exists)
			{
				XmlSegmentInfoProviderOptions opt =
					new XmlSegmentInfoProviderOptions();
				opt.setDefaults();
				Directory.CreateDirectory(hidden);
				opt.serializeBinary(filepath);
				return (opt);
			}
			return getDeserializedFromPath(filepath);
		}

		/// <summary>
		///  Binary serialization of the options.
		/// </summary>
		/// <param name="filename">full path of the file</param>
		public void serializeBinary(string filename)
		{
			FileStream stream =
				new FileStream(filename, FileMode.Create);
			BinaryFormatter bf = new BinaryFormatter();
			try
			{
				bf.Serialize(stream, this);
			}
			catch (Exception ex)
			{
			}
			finally
			{
				stream.Close();
			}
		}

		#endregion Methods

		private sealed class OptionsBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(XmlSegmentInfoProviderOptions).FullName)
				{
					return typeof(XmlSegmentInfoProviderOptions);
				}
				throw new SerializationException("Unexpected type in the options file.");
			}
		}
	}
}
