/*
 * Stores six boolean options, all true by default, in binary files: one at each given path and a
 * shared one under the common application data folder. Loading a path that has no file copies the
 * shared options, or the defaults, and writes them to that path. Loading an existing file accepts
 * only this type and upgrades files that have no version or an older one. Read and write errors
 * are swallowed, so a load can return null.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
namespace RentaZo.Project
{
    /// <summary>
    /// These instances are serialized and saved between rentaZo sessions.
    /// Change version in every subsequent verision.
    /// </summary>
    [Serializable]
    public class XmlSegmentInfoProviderOptions
    {
        /// <summary>
        /// This is the current format version; a stored version that compares lower, such as "001",
        /// triggers the upgrade in getDeserializedFromPath.
        /// </summary>
        public const string Version="002";
        private bool o02002 = true;
        private bool o02003 = true;
        private bool o02005 = true;
        private bool o02006 = true;
        private bool o02011 = true;
        bool checkDuringTrans = true;
        /// <summary>
        /// This is saved with each instance, so after loading it holds the value read from the
        /// file, and a null there is treated as a file from before versioning.
        /// </summary>
        private string version = "002";
        public XmlSegmentInfoProviderOptions()
        { }

        public bool O02002
        {
            get { return o02002; }
            set { o02002 = value; }
        }
        public bool O02003
        {
            get { return o02003; }
            set { o02003 = value; }
        }
        public bool O02005
        {
            get { return o02005; }
            set { o02005 = value; }
        }
        public bool O02006
        {
            get { return o02006; }
            set { o02006 = value; }
        }
        public bool O02011
        {
            get { return o02011; }
            set { o02011 = value; }            
        }
        public bool CheckDuringTrans
        {
            get { return checkDuringTrans; }
            set { checkDuringTrans = value; }
        }

        public void setDefaults()
        {
            o02002 = true;
            o02003 = true;
            o02005 = true;
            o02006 = true;
            o02011 = true;
            checkDuringTrans = true;
        }
        public static XmlSegmentInfoProviderOptions getDeserializedFromPath(string filepath)
        { 
            XmlSegmentInfoProviderOptions val = null; 
            FileInfo f = new FileInfo(filepath);
            if (!f.Exists)
            {
                // getDeserializedGlobal calls back into this method only when the shared file
                // exists, so this branch does not loop when filepath is the shared path.
                val= getDeserializedGlobal();
                if (val == null)
                {
                    val = new XmlSegmentInfoProviderOptions();
                    val.setDefaults();
                }
                val.serializeBinary(filepath);
                return val;
            }
            FileStream strm = new FileStream(filepath, FileMode.Open, FileAccess.Read);
            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter f1 = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // The binder rejects any type other than the options class; its exception lands in
                // the catch below, val stays null, and null is returned.
                f1.Binder = new OptionsBinder();
                Object obj = f1.Deserialize(strm);
                val = (XmlSegmentInfoProviderOptions)obj;
                // Files from before versioning, or with an older version, only get O02011 reset to
                // its default and are rewritten with the current version; the other flags keep
                // their stored values.
                if (val.version == null)
                {
                    XmlSegmentInfoProviderOptions tu = new XmlSegmentInfoProviderOptions();
                    tu.setDefaults(); val.o02011 = tu.o02011;
                    val.version = Version;
                    strm.Close(); val.serializeBinary(filepath);
                    return val;
                }                
                // This compares the zero-padded version text: "001".CompareTo("002") is negative,
                // so older files are upgraded, while a newer version such as "003" is returned as
                // read.
                if (val.version.CompareTo(Version)<0)
                {
                    XmlSegmentInfoProviderOptions tu = new XmlSegmentInfoProviderOptions();
                    tu.setDefaults(); val.o02011 = tu.o02011;
                    val.version = Version;
                    // Closing the read stream first frees the file so serializeBinary can recreate
                    // it; the second Close in the finally block has no further effect.
                    strm.Close(); val.serializeBinary(filepath);
                    return val;
                }
            }
            catch (System.Exception e) { }
            finally { strm.Close(); }
            return val;
        }

        public static XmlSegmentInfoProviderOptions getDeserializedGlobal()
        {
            string cDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\RentaZo\\Configuration";
            string pth = cDir + "\\XmlSegmentInfoProviderOptions.bin";
            FileInfo f = new FileInfo(pth);
            if (!f.Exists)
            {
                XmlSegmentInfoProviderOptions o = new XmlSegmentInfoProviderOptions();
                o.setDefaults(); 
                Directory.CreateDirectory(cDir);
                o.serializeBinary(pth);
                return o;
            }
            return getDeserializedFromPath(pth);
        }

        public void serializeBinary(String filename)
        {
            // FileMode.Create truncates an existing file, so each save fully replaces the previous
            // options.
            FileStream strm = new FileStream(filename, FileMode.Create);
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter f = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            try
            {
                f.Serialize(strm, this);
            }
            catch (System.Exception e) { }
            finally { strm.Close(); }
        }

        // only the options type may be read back from the settings file
        private sealed class OptionsBinder : SerializationBinder
        {
            /// <summary>
            /// This matches on the full type name alone and ignores assemblyName; every other name
            /// throws, and the catch in getDeserializedFromPath turns that into a null result.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(XmlSegmentInfoProviderOptions).FullName)
                    return typeof(XmlSegmentInfoProviderOptions);
                throw new SerializationException("Unexpected type in options file: " + typeName);
            }
        }
    }


}
