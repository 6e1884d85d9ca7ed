/*
 * Holds an import path that overrides the source file path, plus a flag, true by default, for
 * preferring it over a bilingual file's import path. Both readonly fields are written under fixed
 * names and read back by the serialization constructor. Clone returns a member-wise copy.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.DocConverterFramework.Sdk
{
    [Serializable]
    public class SourceFilePathOverrideAspect : ICloneable, ISerializable
    {
        public readonly string ImportPath;
        public readonly bool PreferOverBilingualFileImportPath;

        public SourceFilePathOverrideAspect(string importPath, bool preferOverBilingualFileImportPath = true)
        {
            ImportPath = importPath;
            PreferOverBilingualFileImportPath = preferOverBilingualFileImportPath;
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// These key names must match the ones read in the serialization constructor below.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ImportPath", ImportPath);
            info.AddValue("PreferOverBilingualFileImportPath", PreferOverBilingualFileImportPath);
        }

        public SourceFilePathOverrideAspect(SerializationInfo info, StreamingContext context)
        {
            ImportPath = (string)info.GetValue("ImportPath", typeof(string));
            PreferOverBilingualFileImportPath = (bool)info.GetValue("PreferOverBilingualFileImportPath", typeof(bool));
        }
    }
}
