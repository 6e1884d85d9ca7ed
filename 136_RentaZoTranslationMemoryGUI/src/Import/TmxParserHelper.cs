/*
 * Exposes the TMX header values that the TMTmxParser base fills in as read-only properties.
 * ReadHeader reads only the root tmx element, working from a copy of the file at tempName.
 * ParseLanguages is a public wrapper around the base's parseLanguages.
 */
using System.IO;
using System.Xml;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;

namespace RentaZo.TranslationMemory.GUI.Import;

public class TmxParserHelper : TMTmxParser
{
    public string TmxOrigFormat
    {
        get
        {
            return tmOrigFormat;
        }
    }

    public string TmxCreationTool
    {
        get
        {
            return tmCreationTool;
        }
    }

    public string TmxSourceLang
    {
        get
        {
            return tmxSourceLang;
        }
    }
    public int TmxMajorVersion
    {
        get { return this.tmxMajorVersion; }
    }

    public int TmxMinorVersion
    {
        get { return this.tmxMinorVersion; }
    }
    public string TmxMetaClient
    {
        get
        {
            return tmxMetaClient;
        }
    }
    public string TmxMetaProject
    {
        get
        {
            return tmxMetaProject;
        }
    }
    public string TmxMetaDomain
    {
        get
        {
            return tmxMetaDomain;
        }
    }
    public string TmxMetaSubject
    {
        get
        {
            return tmxMetaSubject;
        }
    }
    public string TmxMetaDescription
    {
        get
        {
            return tmxMetaDescription;
        }
    }
    public string TmxTargetLang
    {
        get
        {
            return tmxTargetLang;
        }
    }

    public TmxParserHelper(TMGlobalInfo info, TMMetaScheme tmScheme, string fileToImport)
        :
        base(info, tmScheme, fileToImport, false)
    {
    }

    public string[] ParseLanguages()
    {
        return base.parseLanguages();
    }

    public void ReadHeader()
    {
        // The copy overwrites any existing file at tempName, and the reader works on the copy
        // rather than the original file.
        File.Copy(fileToImport, tempName, true);
        using (StreamReader sr = new StreamReader(tempName))
        {
            using (this.reader = new XmlTextReader(sr))
            {
                // With no resolver, external resources such as DTDs referenced by the file are not
                // fetched.
                this.reader.XmlResolver = null;
                bool gotTmx = false;
                // Read is evaluated before !gotTmx, so after the root is handled the reader
                // advances one more node before the loop exits.
                while (this.reader.Read() && !gotTmx)
                {
                    switch (this.reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // The first element must be tmx or the assert fails. Declarations,
                            // comments and whitespace before it are skipped because only Element
                            // nodes are handled.
                            base.assert(this.reader.Name == "tmx", "TM.XmlErrorRoot");
                            this.readTMX(true);
                            gotTmx = true;
                            break;
                    }
                    // Cancellation is checked after every node. Returning here still disposes the
                    // reader and stream through the using blocks.
                    if (this.progressContext.IsCancelled)
                    {
                        return;
                    }
                }
            }
        }
    }
}
