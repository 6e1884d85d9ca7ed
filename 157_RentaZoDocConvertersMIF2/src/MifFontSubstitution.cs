using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Xml.Linq;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// Replaces the font names of the converted MIF XML (FFamily, and the family part of
    /// FPlatformName, e.g. "W.Times New Roman.R.400") with the names supplied for the target
    /// language, when the shared rules say substitution applies to the language pair. The values
    /// still carry their MIF quotes (`name').
    /// </summary>
    internal class MifFontSubstitution
    {
        private readonly FontSubstitutionData fontSubstitutionData;

        public MifFontSubstitution(FontSubstitutionData fontSubstitutionData)
        {
            this.fontSubstitutionData = fontSubstitutionData;
        }

        internal void DoFontSubstitution(LanguagePair languagePair, string xmlFilePath, IFileSystem fileSystem)
        {
            FontSubstitutionCommon fsc = new FontSubstitutionCommon();
            if (!fsc.ShouldFontSubstitutionBeDone(fontSubstitutionData, languagePair, out SubstitutionFontNameProvider provider))
                return;
            XDocument xDoc;
            using (Stream inputStream = fileSystem.File.OpenRead(xmlFilePath))
            {
                xDoc = XDocument.Load(inputStream);
            }
            foreach (XElement element in xDoc.Descendants().Where(e => e.Name.LocalName == MifConstStrings.FFamily || e.Name.LocalName == MifConstStrings.FPlatformName).ToList())
            {
                XAttribute val = element.Attribute(MifConstStrings.Val);
                if (val == null)
                    continue;
                string name = val.Value;
                bool quoted = name.Length >= 2 && name[0] == '`' && name[name.Length - 1] == '\'';
                if (quoted)
                    name = name.Substring(1, name.Length - 2);
                if (element.Name.LocalName == MifConstStrings.FPlatformName)
                {
                    string[] parts = name.Split('.');
                    if (parts.Length < 2)
                        continue;
                    parts[1] = provider.GetSubstitutionFontName(parts[1]);
                    name = string.Join(".", parts);
                }
                else
                {
                    name = provider.GetSubstitutionFontName(name);
                }
                val.Value = quoted ? "`" + name + "'" : name;
            }
            using (Stream outputStream = fileSystem.File.Create(xmlFilePath))
            {
                xDoc.Save(outputStream);
            }
        }
    }
}
