/*
 * Rewrites font names in OpenXML part files in place. The shared font-substitution logic first
 * decides whether substitution applies to the language pair. If it does, each XML file is loaded,
 * and each element matched by a replacement entity's XPath gets its listed font attributes set to
 * the provider's substitute. The document is then written back to the same path.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;
using RentaZo.DocConverters.OpenXML.Common;
using System.IO.Abstractions;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Generic;
using IO = System.IO;
using FontSubstitutionData = RentaZo.DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData;
using FontSubstitutionCommon = RentaZo.DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionCommon;
using DocConverterFileSystem = RentaZo.DocConverterFramework.Sdk.DocConverterFileSystem;

namespace RentaZo.DocConverters.OpenXML.Framework;

internal class OpenXmlFontSubstitution
{
    private readonly FontSubstitutionData fontSubstitutionData;

    private readonly IFileSystem fileSystem;

    public OpenXmlFontSubstitution(FontSubstitutionData fontSubstitutionData)
    {
        this.fontSubstitutionData = fontSubstitutionData;
        fileSystem = DocConverterFileSystem.Default;
    }

    /// <summary>
    /// sourceFontAttributeName and targetFontAttributeName name a pair of attributes. When an
    /// element lacks the target attribute, it is filled in from the element's source font.
    /// </summary>
    internal void DoFontSubstitution(LanguagePair languagePair, List<string> xmlFilePaths, FontSubstitutionReplacementEntity[] fsReplacementEntities, string sourceFontAttributeName, string targetFontAttributeName)
    {
        FontSubstitutionCommon fsc = new FontSubstitutionCommon();
        if (fsc.ShouldFontSubstitutionBeDone(fontSubstitutionData, languagePair, out SubstitutionFontNameProvider substitutionFontNameProvider))
        {
            foreach (string xmlFile in xmlFilePaths)
            {
                XDocument xDoc;
                using (IO.Stream inputStream = fileSystem.File.OpenRead(xmlFile))
                {
                    xDoc = XDocument.Load(inputStream);
                }
                foreach (FontSubstitutionReplacementEntity fsReplacementEntity in fsReplacementEntities)
                {
                    IEnumerable<XElement> elements = xDoc.Root.XPathSelectElements(fsReplacementEntity.ElementXPath);
                    foreach (XElement element in elements)
                    {
                        // Holds the source attribute's original value for this element. A missing
                        // target attribute that comes later in AttributeNames is created from it.
                        // If the target name comes before the source name in the list, nothing is
                        // created.
                        var fontAttributeName = string.Empty;
                        foreach (var attributeName in fsReplacementEntity.AttributeNames)
                        {
                            if (element.Attribute(attributeName) != null)
                            {
                                if (attributeName == sourceFontAttributeName)
                                    fontAttributeName = element.Attribute(attributeName).Value;
                                var currentFontName = element.Attribute(attributeName).Value;
                                var substitutionFontName = substitutionFontNameProvider.GetSubstitutionFontName(currentFontName);
                                element.SetAttributeValue(attributeName, substitutionFontName);
                            }
                            else if (!string.IsNullOrEmpty(fontAttributeName) && attributeName == targetFontAttributeName)
                            {
                                // Example: if the source attribute holds Arial and the target
                                // attribute is absent, the target is added with the substitute for
                                // Arial.
                                element.SetAttributeValue(attributeName, substitutionFontNameProvider.GetSubstitutionFontName(fontAttributeName));
                            }
                        }
                    }
                    // The file is saved after each replacement entity, so with several entities it
                    // is rewritten several times. Each save includes all changes made so far in
                    // xDoc.
                    using (System.IO.Stream outputStream = fileSystem.File.Create(xmlFile))
                    {
                        xDoc.Save(outputStream);
                    }
                }
            }
        }
    }
}
